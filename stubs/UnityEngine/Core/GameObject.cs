// Stand-in for Unity's GameObject: components, active state, layer, tag, lookups and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfRaw = true;
        internal bool dontDestroy;
        Transform trans;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform), true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform), true)
        {
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        internal GameObject(string name, Type transformType, bool unused)
        {
            this.name = name;
            all.Add(this);
            AttachRaw((Transform)Activator.CreateInstance(transformType, true));
        }

        public Transform transform { get { return trans; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any integer is stored as layer here, while Unity accepts only layers 0 to 31 and logs an
        /// error for others.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return activeSelfRaw; } }
        public bool activeInHierarchy { get { return activeSelfRaw && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (value == activeSelfRaw)
            {
                return;
            }
            bool was = activeInHierarchy;
            if (was)
            {
                PlayerLoop.Deactivate(this);
            }
            activeSelfRaw = value;
            if (!was && activeInHierarchy)
            {
                PlayerLoop.Activate(this);
            }
        }

        internal void AttachRaw(Component c)
        {
            c.go = this;
            if (c is Transform t)
            {
                trans = t;
                components.Insert(0, t);
            }
            else
            {
                components.Add(c);
                PlayerLoop.Register(c);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (trans.GetType() != type)
                {
                    var t = (Transform)Activator.CreateInstance(type, true);
                    t.go = this;
                    trans.ReplaceWith(t);
                    components[0] = t;
                    trans.destroyed = true;
                    trans = t;
                }
                return trans;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            AttachRaw(c);
            foreach (var req in type.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>())
            {
                // Only the first type named by each RequireComponent is added here, while Unity
                // also adds its second and third types.
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            if (activeInHierarchy)
            {
                PlayerLoop.Awaken(c);
            }
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
                return;
            }
            if (activeInHierarchy)
            {
                PlayerLoop.Disable(c);
            }
            PlayerLoop.Destroyed(c);
            components.Remove(c);
            PlayerLoop.Unregister(c);
            c.destroyed = true;
        }

        internal void DestroyTree(bool top = true)
        {
            if (top && activeInHierarchy)
            {
                PlayerLoop.Deactivate(this);
            }
            foreach (Transform child in trans.children.ToArray())
            {
                child.gameObject.DestroyTree(false);
            }
            foreach (Component c in components.ToArray())
            {
                PlayerLoop.Destroyed(c);
                PlayerLoop.Unregister(c);
                c.destroyed = true;
            }
            trans.DetachRaw();
            all.Remove(this);
            destroyed = true;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            yield return this;
            foreach (Transform child in trans.children.ToArray())
            {
                foreach (GameObject go in child.gameObject.Tree(includeInactive))
                {
                    yield return go;
                }
            }
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Tree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return Tree(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        IEnumerable<GameObject> Ancestors(bool includeInactive)
        {
            for (Transform t = trans; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    yield return t.gameObject;
                }
            }
        }

        public Component GetComponentInParent(Type type) { return Ancestors(false).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null); }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Send(new[] { this }, methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        static void Send(IEnumerable<GameObject> targets, string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in targets.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed)
                    {
                        received |= PlayerLoop.Call(c, methodName, value);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in all)
            {
                if (go.activeInHierarchy && (name.Contains('/') ? PathMatches(go.trans, name) : go.name == name))
                {
                    return go;
                }
            }
            return null;
        }

        static bool PathMatches(Transform t, string path)
        {
            bool rooted = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.name != parts[i])
                {
                    return false;
                }
            }
            return !rooted || t == null;
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// An undefined tag just gives an empty result here, while Unity throws for a tag that is
        /// not defined in the Tag Manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // No mesh or material is assigned here, while Unity gives a primitive its built-in
            // mesh and the default material, and a Cylinder falls to the default case and gets a
            // BoxCollider, where Unity gives it a CapsuleCollider.
            var go = new GameObject(type.ToString(), typeof(MeshFilter), typeof(MeshRenderer));
            switch (type)
            {
                case PrimitiveType.Sphere:
                    go.AddComponent<SphereCollider>();
                    break;
                case PrimitiveType.Capsule:
                    go.AddComponent<CapsuleCollider>();
                    break;
                case PrimitiveType.Plane:
                case PrimitiveType.Quad:
                    go.AddComponent<MeshCollider>();
                    break;
                default:
                    go.AddComponent<BoxCollider>();
                    break;
            }
            return go;
        }
    }
}
