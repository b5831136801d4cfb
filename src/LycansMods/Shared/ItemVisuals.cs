/*
 * Builds item visuals without asset files. Build makes an inactive, scene-persistent root and
 * calls AddPart for each Part, which places a collider-less primitive with its own material from
 * Material, glowing if asked. Icon paints a 64×64 sprite from a function of pixel-centre UVs, with
 * Segment as a distance helper for such painters. ModelIcon renders any built object into a
 * transparent sprite through a temporary camera and light that see only layer 31. MakeTargetable
 * then gives a built root a trigger sphere and the Interactable layer.
 */
using System;
using TMPro;
using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>
    /// Fabrique les visuels des items custom à partir de formes primitives.
    /// Partagé entre mods.
    /// </summary>
    public static class ItemVisuals
    {
        /// <summary>
        /// One primitive in the root's local space. Euler is in degrees. Glow's rgb is the emission
        /// color and its alpha the intensity; the default, transparent black, means no glow.
        /// </summary>
        public sealed class Part
        {
            public Part(PrimitiveType shape, Vector3 position, Vector3 scale, Color color, Vector3 euler = default, Color glow = default)
            {
                Shape = shape;
                Position = position;
                Scale = scale;
                Color = color;
                Euler = euler;
                Glow = glow;
            }

            public PrimitiveType Shape;

            public Vector3 Position;

            public Vector3 Scale;

            public Vector3 Euler;

            public Color Color;

            public Color Glow;
        }

        /// <summary>
        /// Crée l'objet maître commun (désactivé, persistant, sans physique) où
        /// ajouter ensuite ses propres composants.
        /// </summary>
        public static GameObject Build(string name, params Part[] parts)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(go);
            // Parts are added in array order; with no parts the root has no children.
            foreach (Part part in parts)
            {
                AddPart(go.transform, part);
            }
            return go;
        }

        public static GameObject AddPart(Transform parent, Part part)
        {
            // CreatePrimitive adds a collider to the shape, which is destroyed so the visual has
            // no physics. Object.Destroy takes effect at the end of the frame, not at once.
            GameObject go = GameObject.CreatePrimitive(part.Shape);
            UnityEngine.Object.Destroy(go.GetComponent<Collider>());
            // false keeps Position, Scale and Euler as values relative to the parent.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = part.Position;
            go.transform.localScale = part.Scale;
            go.transform.localRotation = Quaternion.Euler(part.Euler);
            Material mat = Material(part.Color);
            // Emission is set only when Glow's alpha is positive and the shader has the property.
            // Intensity is max(1, alpha): alpha 0.5 gives the plain rgb, alpha 3 triples it.
            if (part.Glow.a > 0f && mat.HasProperty("_EmissionColor"))
            {
                mat.EnableKeyword("_EMISSION");
                mat.SetColor("_EmissionColor", new Color(part.Glow.r, part.Glow.g, part.Glow.b) * Mathf.Max(1f, part.Glow.a));
            }
            // Assigning material, not sharedMaterial, gives each part its own instance.
            go.GetComponent<Renderer>().material = mat;
            return go;
        }

        /// <summary>
        /// Uses the first shader found among URP Lit, URP Simple Lit and Standard, and sets the
        /// tint on whichever of _BaseColor or _Color the shader has, so one call works under both
        /// pipelines.
        /// </summary>
        public static Material Material(Color color)
        {
            Material mat = new Material(
                Shader.Find("Universal Render Pipeline/Lit")
                ?? Shader.Find("Universal Render Pipeline/Simple Lit")
                ?? Shader.Find("Standard"));
            if (mat.HasProperty("_BaseColor"))
            {
                mat.SetColor("_BaseColor", color);
            }
            if (mat.HasProperty("_Color"))
            {
                mat.SetColor("_Color", color);
            }
            return mat;
        }
        
        /// <summary>
        /// Build a 64×64 icon from a paint function
        /// </summary>
        public static Sprite Icon(Func<float, float, Color> paint)
        {
            // Point filtering keeps the painted pixels sharp when the sprite is drawn larger.
            Texture2D tex = new Texture2D(64, 64, TextureFormat.RGBA32, false) { filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp };
            Color[] pixels = new Color[64 * 64];
            for (int y = 0; y < 64; y++)
            {
                for (int x = 0; x < 64; x++)
                {
                    // paint gets pixel centres as 0–1 UV with y up: x = 0 gives 0.0078125 and x =
                    // 63 gives 0.9921875, never exactly 0 or 1.
                    pixels[y * 64 + x] = paint((x + 0.5f) / 64f, (y + 0.5f) / 64f);
                }
            }
            tex.SetPixels(pixels);
            tex.Apply();
            // 64 pixels per unit makes the sprite one unit wide, pivoted at its centre.
            return Sprite.Create(tex, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f), 64f);
        }

        /// <summary>
        /// Rend le modèle en icône : vue de trois quarts haut, éclairée, sur fond
        /// transparent. build doit rendre une racine désactivée (les prefabs
        /// conviennent). size règle le carré de l'icône, yaw et pitch sa
        /// direction de vue.
        /// </summary>
        public static Sprite ModelIcon(Func<GameObject> build, int size = 128, float yaw = 35f, float pitch = 22f)
        {
            // Declared outside the try so the finally block can remove whatever was created before
            // a failure or an early return.
            GameObject item = null;
            GameObject camObj = null;
            GameObject lightObj = null;
            RenderTexture rt = null;
            try
            {
                item = build();
                if (item == null)
                {
                    return null;
                }
                item.SetActive(true);
                // Loin de la scène.
                item.transform.position = new Vector3(0f, -4000f, 0f);
                item.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
                // Inactive children count too; a model without any renderer has nothing to frame
                // and gives null.
                Renderer[] renderers = item.GetComponentsInChildren<Renderer>(true);
                if (renderers.Length == 0)
                {
                    return null;
                }
                // Layer 31, le seul que voient la caméra et la lumière de l'icône.
                foreach (Transform t in item.GetComponentsInChildren<Transform>(true))
                {
                    t.gameObject.layer = 31;
                }
                // Bounds start from the first renderer, because a default Bounds would also take
                // in the world origin, thousands of units above the model.
                Bounds bounds = renderers[0].bounds;
                foreach (Renderer r in renderers)
                {
                    bounds.Encapsulate(r.bounds);
                }
                camObj = new GameObject("LycansIconCamera");
                Camera cam = camObj.AddComponent<Camera>();
                // Disabled so it draws only on the explicit Render call below, not every frame.
                cam.enabled = false;
                cam.clearFlags = CameraClearFlags.SolidColor;
                // Clearing to alpha 0 is what leaves the icon's background transparent.
                cam.backgroundColor = new Color(0f, 0f, 0f, 0f);
                // int.MinValue is bit 31 alone, so the camera sees only layer 31, the layer the
                // model was just moved to.
                cam.cullingMask = int.MinValue;
                cam.orthographic = true;
                cam.allowHDR = false;
                cam.allowMSAA = true;
                Quaternion view = Quaternion.Euler(pitch, 0f, 0f);
                // radius is half the box diagonal, so the view holds the model from any angle with
                // a 5% margin. For extents (0.3, 0.4, 0): radius 0.5, half-height 0.525, camera 2
                // units back along the view, far plane at 4, past the model's far side at about
                // 2.5.
                float radius = bounds.extents.magnitude;
                cam.orthographicSize = radius * 1.05f;
                cam.nearClipPlane = 0.01f;
                cam.farClipPlane = radius * 6f + 1f;
                camObj.transform.rotation = view;
                camObj.transform.position = bounds.center - (view * Vector3.forward) * (radius * 3f + 0.5f);
                lightObj = new GameObject("LycansIconLight");
                Light sun = lightObj.AddComponent<Light>();
                sun.type = LightType.Directional;
                sun.intensity = 1.3f;
                sun.cullingMask = int.MinValue;
                // The light keeps a fixed direction while yaw turns the model itself, so a
                // different yaw lights a different side.
                lightObj.transform.rotation = Quaternion.Euler(40f, -35f, 0f);
                // Temporary target with a 24-bit depth buffer and 4× MSAA to match allowMSAA; it
                // is released in finally.
                rt = RenderTexture.GetTemporary(size, size, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default, 4);
                cam.targetTexture = rt;
                cam.Render();
                // ReadPixels copies from the active render texture, so rt becomes active for the
                // copy and the previous one is put back afterwards.
                RenderTexture previous = RenderTexture.active;
                RenderTexture.active = rt;
                Texture2D icon = new Texture2D(size, size, TextureFormat.RGBA32, false)
                {
                    wrapMode = TextureWrapMode.Clamp,
                    filterMode = FilterMode.Bilinear
                };
                icon.ReadPixels(new Rect(0f, 0f, size, size), 0, 0);
                icon.Apply();
                RenderTexture.active = previous;
                cam.targetTexture = null;
                // Pixels per unit equal to size makes the sprite one unit wide whatever its
                // resolution.
                return Sprite.Create(icon, new Rect(0f, 0f, size, size), new Vector2(0.5f, 0.5f), size);
            }
            catch (Exception e)
            {
                // Any failure is logged and gives null; the finally block still runs.
                Log.Warning("[ItemVisuals] Icône du modèle impossible : " + e.Message);
                return null;
            }
            finally
            {
                if (rt != null)
                {
                    RenderTexture.ReleaseTemporary(rt);
                }
                if (item != null)
                {
                    // Destroy is deferred to the end of the frame, so the model stays until then,
                    // far below the scene on layer 31.
                    UnityEngine.Object.Destroy(item);
                }
                if (camObj != null)
                {
                    UnityEngine.Object.Destroy(camObj);
                }
                if (lightObj != null)
                {
                    UnityEngine.Object.Destroy(lightObj);
                }
            }
        }

        /// <summary>
        /// Ajoute un trigger sphérique et place l'objet sur le layer Interactable.
        /// </summary>
        public static void MakeTargetable(GameObject go, float radius)
        {
            SphereCollider sphere = go.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = radius;
            // The sphere's centre sits 0.6 × radius above the origin: radius 0.5 puts it at y =
            // 0.3.
            sphere.center = Vector3.up * radius * 0.6f;
            // NameToLayer returns -1 when no such layer exists; the collider is then kept and the
            // layers are left as they were. Every child is moved along with the root.
            int layer = LayerMask.NameToLayer("Interactable");
            if (layer >= 0)
            {
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                {
                    t.gameObject.layer = layer;
                }
            }
        }

        /// <summary>
        /// Distance, en UV de l'icône, du point (x,y) au segment a-b.
        /// </summary>
        public static float Segment(float x, float y, Vector2 a, Vector2 b)
        {
            Vector2 p = new Vector2(x, y);
            Vector2 ab = b - a;
            // Projects p onto the line through a and b and clamps t to the segment. With a =
            // (0,0), b = (1,0), p = (2,1): t = 2 clamps to 1, the nearest point is b, and the
            // distance is √2 ≈ 1.414.
            float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
            return Vector2.Distance(p, a + ab * t);
        }
    }
}
