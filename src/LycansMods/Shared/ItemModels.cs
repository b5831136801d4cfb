/*
 * Turns embedded resources of a given assembly into item models: Build asks LoadMesh for the mesh
 * and LoadMaterial for a lit material, then hangs both on a scaled child under an inactive,
 * scene-persistent root. Both loaders cache by model name in static dictionaries, so each resource
 * is parsed once per process and every later Build of that name shares the same Mesh and Material
 * objects. A model whose mesh can't be read makes Build return null.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>
    /// Modèles 3D des items : une ressource « LycansModel.&lt;nom&gt;.bin » plus une
    /// texture optionnelle « LycansModel.&lt;nom&gt;_albedo.png ».
    ///
    /// Le .bin contient : l'en-tête texte « LBAT » (4 c.), le nombre de
    /// sommets (Int32), le nombre d'indices (Int32), puis les positions sommet
    /// par sommet (Vector3 = 3 × Single), les normales (Vector3), les uv
    /// (Vector2) et enfin les indices des triangles (Int32).
    /// </summary>
    public static class ItemModels
    {
        /// <summary>
        /// Parsed meshes by model name. A null entry is stored too when reading failed, so an
        /// unreadable model is logged once and afterwards returns null without another read.
        /// </summary>
        private static readonly Dictionary<string, Mesh> Meshes = new Dictionary<string, Mesh>();

        /// <summary>
        /// Materials by model name; an entry Unity has destroyed compares equal to null and is
        /// rebuilt on the next call.
        /// </summary>
        private static readonly Dictionary<string, Material> Materials = new Dictionary<string, Material>();

        /// <summary>
        /// Fabrique le modèle désigné, racine désactivée, ou null si le maillage
        /// est illisible. scale ramène la mesure du fichier à celle d'un item.
        /// </summary>
        public static GameObject Build(
            Assembly assembly,
            string model,
            string name,
            float scale,
            float smoothness,
            float metallic)
        {
            Mesh mesh = LoadMesh(assembly, model);
            if (mesh == null)
            {
                return null;
            }
            // The root stays inactive so the caller can add components before any of them run, and
            // DontDestroyOnLoad keeps it across scene loads.
            GameObject go = new GameObject(name);
            go.SetActive(false);
            Object.DontDestroyOnLoad(go);
            GameObject shape = new GameObject("Model");
            shape.transform.SetParent(go.transform, false);
            // Scale goes on the child only, so the root keeps unit scale for the caller's
            // components; with scale 0.5 a mesh 2 units tall renders 1 unit tall.
            shape.transform.localScale = Vector3.one * scale;
            shape.AddComponent<MeshFilter>().sharedMesh = mesh;
            shape.AddComponent<MeshRenderer>().sharedMaterial = LoadMaterial(assembly, model, smoothness, metallic);
            return go;
        }

        /// <summary>
        /// Reads the blocks strictly in the order described above, because nothing in the file
        /// marks where one block ends and the next starts.
        /// </summary>
        private static Mesh LoadMesh(Assembly assembly, string name)
        {
            if (Meshes.TryGetValue(name, out Mesh cached))
            {
                return cached;
            }
            Mesh mesh = null;
            try
            {
                // A missing resource gives a null stream; BinaryReader then throws, which lands in
                // the catch below like any other unreadable file.
                using (Stream stream = assembly.GetManifestResourceStream("LycansModel." + name + ".bin"))
                using (BinaryReader r = new BinaryReader(stream))
                {
                    if (new string(r.ReadChars(4)) != "LBAT")
                    {
                        throw new InvalidDataException("format inconnu");
                    }
                    int vertices = r.ReadInt32();
                    int indices = r.ReadInt32();
                    Vector3[] position = new Vector3[vertices];
                    Vector3[] normal = new Vector3[vertices];
                    Vector2[] uv = new Vector2[vertices];
                    for (int i = 0; i < vertices; ++i)
                    {
                        position[i] = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                    }
                    for (int i = 0; i < vertices; ++i)
                    {
                        normal[i] = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                    }
                    for (int i = 0; i < vertices; ++i)
                    {
                        uv[i] = new Vector2(r.ReadSingle(), r.ReadSingle());
                    }
                    int[] triangles = new int[indices];
                    for (int i = 0; i < indices; ++i)
                    {
                        triangles[i] = r.ReadInt32();
                    }
                    // 16-bit indices reach only 65535 vertices, so bigger meshes switch to 32-bit:
                    // 70000 vertices gives UInt32, 3000 gives UInt16. The format is set before the
                    // triangles are assigned, since those indices must fit it.
                    mesh = new Mesh { name = name, indexFormat = vertices > 65000 ? UnityEngine.Rendering.IndexFormat.UInt32 : UnityEngine.Rendering.IndexFormat.UInt16 };
                    mesh.vertices = position;
                    mesh.normals = normal;
                    mesh.uv = uv;
                    mesh.triangles = triangles;
                    // Bounds are recomputed from the positions; the normals come from the file and
                    // are kept as read.
                    mesh.RecalculateBounds();
                }
            }
            catch (System.Exception e)
            {
                Log.Error("[ItemModels] Modèle « " + name + " » illisible : " + e.Message);
            }
            Meshes[name] = mesh;
            return mesh;
        }

        /// <summary>
        /// Builds a material on URP Lit, or on Standard when URP Lit isn't found, textured by the
        /// matching _albedo.png resource when there is one.
        /// </summary>
        private static Material LoadMaterial(
            Assembly assembly,
            string name,
            float smoothness,
            float metallic)
        {
            if (Materials.TryGetValue(name, out Material cached) && cached != null)
            {
                return cached;
            }
            // Lit de l'URP d'abord, Standard à défaut.
            Material material = new Material(
                Shader.Find("Universal Render Pipeline/Lit") ?? Shader.Find("Standard"))
            {
                name = name
            };
            Object.DontDestroyOnLoad(material);
            using (Stream stream = assembly.GetManifestResourceStream("LycansModel." + name + "_albedo.png"))
            {
                // Without that resource the stream is null and the material keeps the shader's
                // default base color.
                if (stream != null)
                {
                    byte[] png = new byte[stream.Length];
                    stream.Read(png, 0, png.Length);
                    // The 2×2 size is only a start: LoadImage resizes the texture to the PNG's own
                    // dimensions.
                    Texture2D tex = new Texture2D(2, 2, TextureFormat.RGBA32, true) { name = name, wrapMode = TextureWrapMode.Clamp };
                    ImageConversion.LoadImage(tex, png);
                    Object.DontDestroyOnLoad(tex);
                    // _BaseMap pour l'URP, _MainTex pour Standard.
                    material.SetTexture("_BaseMap", tex);
                    material.SetTexture("_MainTex", tex);
                }
            }
            material.SetFloat("_Smoothness", smoothness);
            material.SetFloat("_Metallic", metallic);
            Materials[name] = material;
            return material;
        }
    }
}
