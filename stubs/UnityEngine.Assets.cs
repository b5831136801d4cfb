// Stand-in for the Unity engine (UnityEngine): meshes, materials, textures, cameras and lights.
// They keep what is set on them; nothing is rendered, so a render target stays transparent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum TextureFormat { RGBA32 }
    public enum RenderTextureFormat { ARGB32 }
    public enum RenderTextureReadWrite { Default }
    public enum FilterMode { Point, Bilinear }
    public enum TextureWrapMode { Clamp }
    public enum CameraClearFlags { SolidColor }
    public enum LightType { Directional }

    public sealed class Mesh : Object
    {
        public Rendering.IndexFormat indexFormat;
        /// <summary>
        /// These are public arrays here, so changing an element changes the mesh, while Unity's
        /// getters return copies that must be assigned back.
        /// </summary>
        public Vector3[] vertices = new Vector3[0], normals;
        public Vector2[] uv;
        public int[] triangles;
        public Bounds bounds;

        public void RecalculateBounds()
        {
            Bounds b = new Bounds(vertices.FirstOrDefault(), Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        private Material _material;
        private bool _own;

        public Material sharedMaterial { get => _material; set { _material = value; _own = false; } }

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!_own && _material != null) _material = new Material(_material);
                _own = true;
                return _material;
            }
            set { _material = value; _own = true; }
        }

        /// <summary>World bounds: the mesh's bounds with their eight corners moved by the transform.</summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : default;
                Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f);
                    world.Encapsulate(transform.TransformPoint(local.center + Vector3.Scale(local.extents, corner)));
                }
                return world;
            }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public sealed class SphereCollider : Collider
    {
        public float radius;
        public Vector3 center;
    }

    /// <summary>
    /// Each Find builds a new Shader in this stub, so two lookups give different objects, while
    /// Unity returns the one loaded shader.
    /// </summary>
    public sealed class Shader : Object
    {
        internal string[] Properties;

        /// <summary>Only the built-in pipeline's Standard shader is loaded here.</summary>
        public static Shader Find(string name) => name != "Standard" ? null : new Shader
        {
            name = name,
            Properties = new[] { "_Color", "_MainTex", "_Glossiness", "_Metallic", "_EmissionColor" }
        };
    }

    public sealed class Material : Object
    {
        private readonly Dictionary<string, object> _values;
        private readonly HashSet<string> _keywords;

        public Material(Shader shader)
        {
            this.shader = shader ?? throw new ArgumentNullException(nameof(shader));
            _values = new Dictionary<string, object>();
            _keywords = new HashSet<string>();
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _values = new Dictionary<string, object>(source._values);
            _keywords = new HashSet<string>(source._keywords);
        }

        public Shader shader { get; }

        /// <summary>
        /// Only the five names set in Find count here, while Unity's Standard shader has more, such
        /// as _BumpMap.
        /// </summary>
        public bool HasProperty(string name) => Array.IndexOf(shader.Properties, name) >= 0;
        public void SetColor(string name, Color value) => _values[name] = value;
        public void SetFloat(string name, float value) => _values[name] = value;
        public void SetTexture(string name, Texture value) => _values[name] = value;
        public void EnableKeyword(string keyword) => _keywords.Add(keyword);
    }

    public class Texture : Object
    {
        public int width, height;
        public TextureWrapMode wrapMode;
        public FilterMode filterMode;
    }

    public sealed class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { Resize(width, height); }

        internal void Resize(int newWidth, int newHeight)
        {
            width = newWidth;
            height = newHeight;
            _pixels = new Color[newWidth * newHeight];
        }

        public void SetPixels(Color[] colors) => colors.CopyTo(_pixels, 0);

        /// <summary>
        /// Empty in this stub, while Unity uploads the set pixels to the GPU here.
        /// </summary>
        public void Apply() { }

        /// <summary>Copies the active render target, which nothing ever draws into: the pixels read are transparent.</summary>
        public void ReadPixels(Rect source, int destX, int destY) => Array.Clear(_pixels, 0, _pixels.Length);
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active;

        /// <summary>
        /// Always a new texture with its depth, format and antialiasing ignored, and release
        /// destroys it, while Unity pools temporary textures for reuse.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing) =>
            new RenderTexture { width = width, height = height };

        public static void ReleaseTemporary(RenderTexture temp) => Destroy(temp);
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        /// <summary>
        /// Pivot and pixels per unit are ignored in this stub.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect };
    }

    public static class ImageConversion
    {
        /// <summary>Reads the PNG's size from its header (IHDR: width and height as big-endian Int32 at bytes 16 to 23); the pixels are not decoded.</summary>
        public static bool LoadImage(Texture2D tex, byte[] data)
        {
            // JPEG data, which Unity also loads, gives false here.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            tex.Resize(BigEndian(data, 16), BigEndian(data, 20));
            return true;
        }

        private static int BigEndian(byte[] data, int at) => data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
    }

    public sealed class Camera : Behaviour
    {
        public CameraClearFlags clearFlags;
        public Color backgroundColor;
        public int cullingMask;
        public bool orthographic, allowHDR, allowMSAA;
        public float orthographicSize, nearClipPlane, farClipPlane;
        public RenderTexture targetTexture;

        /// <summary>No renderer is rebuilt here: nothing is drawn.</summary>
        public void Render() { }
    }

    public sealed class Light : Behaviour
    {
        public LightType type;
        public float intensity;
        public int cullingMask;
    }

    public static class LayerMask
    {
        /// <summary>Unity's built-in layers, and the game's Interactable.</summary>
        private static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Interactable" };

        public static int NameToLayer(string layerName) => Array.IndexOf(Names, layerName);
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Live.OfType<T>().ToArray();
    }
}
