// Stand-in for Unity's Object: identity, name, Unity's == null for destroyed objects, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int lastId;
        int id = System.Threading.Interlocked.Increment(ref lastId);
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return id; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static Object Instantiate(Object original) { return Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

        static Object Clone(Object original)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.id = System.Threading.Interlocked.Increment(ref lastId);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            clone.name = source.name + "(Clone)";
            Transform st = source.transform;
            if (st.parent != null)
            {
                clone.transform.SetPositionAndRotation(st.position, st.rotation);
            }
            PlayerLoop.Activate(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform.GetType(), false);
            map[src] = go;
            go.layer = src.layer;
            go.tag = src.tag;
            go.activeSelfRaw = src.activeSelf;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            CopyFields(st, t, null);
            foreach (Component c in src.components)
            {
                if (c != st && !c.destroyed)
                {
                    Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    map[c] = nc;
                    go.AttachRaw(nc);
                }
            }
            foreach (Transform child in st)
            {
                CopyTree(child.gameObject, map).transform.SetParentRaw(t, false);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            FieldInfo[] fields;
            lock (fieldCache)
            {
                if (!fieldCache.TryGetValue(src.GetType(), out fields))
                {
                    var list = new List<FieldInfo>();
                    for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
                    {
                        // Every instance field is copied here, private ones included, unless it is
                        // [NonSerialized], readonly or a delegate, while Unity's Instantiate
                        // copies only the fields its serializer handles, which are public or
                        // [SerializeField] ones.
                        list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
                    }
                    fieldCache[src.GetType()] = fields = list.ToArray();
                }
            }
            foreach (FieldInfo f in fields)
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
            if (src is Behaviour b)
            {
                ((Behaviour)dst).enabledRaw = b.enabled;
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map != null && map.TryGetValue(o, out Object m) ? m : o;
                case Events.UnityEventBase e:
                    return e.CloneWithoutListeners();
                case Array a:
                    var na = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                    {
                        for (int i = 0; i < na.Length; i++)
                        {
                            na.SetValue(CopyValue(na.GetValue(i), map), i);
                        }
                    }
                    return na;
                case IList l when l.GetType().IsGenericType && l.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object item in l)
                    {
                        nl.Add(CopyValue(item, map));
                    }
                    return nl;
                // Any other reference, such as an instance of a [Serializable] class, is shared
                // between the original and the clone here, while Unity gives the clone its own
                // copy of such a serialized field.
                default:
                    return value;
            }
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                PlayerLoop.QueueDestroy(obj, t);
            }
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored here, while Unity refuses to destroy an asset unless it
        /// is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyTree();
            }
            else if (obj is Component c)
            {
                c.gameObject.RemoveComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.dontDestroy = true;
            }
        }

        public static Object[] FindObjectsOfType(Type type) { return FindAll(type).ToArray(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindAll(typeof(T)).Cast<T>().ToArray(); }

        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }
    }
}
