// Stand-in for the Unity engine (UnityEngine): objects, components and the messages Unity sends them.
// It draws nothing; StandIn runs the frames that Unity's player loop would.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>Every object not yet destroyed, assets included.</summary>
        internal static readonly List<Object> Live = new List<Object>();
        private bool _destroyed;

        public Object() { Live.Add(this); }

        public string name { get; set; }

        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null ? b._destroyed : b is null && a._destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destroys at once, with children and components, inside this call, while Unity defers
        /// destruction until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            obj._destroyed = true;
            Live.Remove(obj);
            if (obj is GameObject go)
            {
                go.transform.SetParent(null);
                foreach (Transform child in go.transform.Children.ToArray()) Destroy(child.gameObject);
                foreach (Component c in go.Components.ToArray()) Destroy(c);
            }
            else if (obj is Component component)
            {
                component.gameObject.Components.Remove(component);
                if (component is MonoBehaviour b && b.Awoken) b.Send("OnDestroy");
            }
        }

        /// <summary>No scene is ever loaded here, so every object already lasts.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>Clones a GameObject, the one kind of original cloned here.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // A component passed here throws an invalid cast, unlike Unity, which clones the
            // component's whole GameObject.
            GameObject source = (GameObject)(Object)original;
            GameObject copy = Copy(source);
            copy.SetActive(source.activeSelf);
            return (T)(Object)copy;
        }

        /// <summary>Clones a GameObject with its children and components; the clone's root is left inactive.</summary>
        internal static GameObject Copy(GameObject source, Transform parent = null)
        {
            GameObject copy = new GameObject(source.name) { layer = source.layer };
            copy.activeSelf = parent != null && source.activeSelf;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.Components.Where(c => !(c is Transform)))
            {
                // A shallow copy, so fields still point at the source's objects, lists included,
                // while Unity rewires references inside the cloned hierarchy to the clones and
                // copies serialized lists.
                Component clone = (Component)c.MemberwiseClone();
                Live.Add(clone);
                if (clone is MonoBehaviour b) b.Awoken = false;
                copy.Attach(clone);
            }
            foreach (Transform child in source.transform.Children) Copy(child.gameObject, copy.transform);
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => Live.OfType<T>().Where(o => o is Component c && c.gameObject.activeInHierarchy).ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public int layer { get; set; }

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Only Awake is sent, once per behaviour, while Unity also sends OnEnable on
            // activation and OnDisable on deactivation.
            if (activeInHierarchy) foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>()) b.Wake();
        }

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
            if (component is MonoBehaviour b && activeInHierarchy) b.Wake();
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(Components.OfType<T>());
            foreach (Transform child in transform.Children) child.gameObject.Collect(found, includeInactive);
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            // Every primitive gets an empty mesh with unit bounds and, except the sphere, a plain
            // Collider, while Unity gives real geometry and box, capsule or mesh colliders.
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString(), bounds = new Bounds(Vector3.zero, Vector3.one) };
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            go.Attach(type == PrimitiveType.Sphere ? new SphereCollider { radius = 0.5f } : new Collider());
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<string, MethodInfo> Messages = new Dictionary<string, MethodInfo>();
        internal bool Awoken;

        internal void Wake()
        {
            if (Awoken) return;
            Awoken = true;
            Send("Awake");
        }

        /// <summary>Calls the message's method, private or not; an exception is printed and the frame goes on.</summary>
        internal void Send(string message)
        {
            string id = GetType().FullName + "." + message;
            if (!Messages.TryGetValue(id, out MethodInfo method))
            {
                for (System.Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                Messages[id] = method;
            }
            try
            {
                method?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                System.Console.WriteLine(e.InnerException);
            }
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; private set; }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 scale = lossyScale, p = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(p.x / scale.x, p.y / scale.y, p.z / scale.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parent?.Children.Remove(this);
            parent = newParent;
            newParent?.Children.Add(this);
            if (!worldPositionStays) return;
            // Only position and rotation are kept, while Unity also adjusts localScale so the
            // world scale stays.
            position = p;
            rotation = r;
        }
    }
}
