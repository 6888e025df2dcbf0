// Stand-in for the Unity engine (UnityEngine): its object model. Not Unity's code: a small model of
// what the plug-ins call, written from their call sites. Instantiate copies as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Models Unity's objects in memory: each constructed Object joins one list until it is
    /// destroyed, destruction only flags it and drops it from that list, and Instantiate rebuilds a
    /// GameObject's whole hierarchy before copying fields, with references into it mapped to the
    /// copies.
    /// </summary>
    [Flags] public enum HideFlags { None = 0, DontSave = 52, HideAndDontSave = 61 }
    public enum Space { World }

    public class Object
    {
        internal static readonly List<Object> all = new List<Object>();
        internal bool destroyed;
        string m_name = "";
        public virtual string name { get => m_name; set => m_name = value; }
        public HideFlags hideFlags;
        public Object() { all.Add(this); }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) && Alive(b) ? ReferenceEquals(a, b) : Alive(a) == Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => (T)Copy(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Copy(original, parent, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = Copy(original, parent, false);
            var t = copy is GameObject g ? g.transform : ((Component)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return (T)copy;
        }

        /// <summary>Copies an object; a GameObject or Component brings its whole hierarchy. An asset copy
        /// (a prefab, as a pool keeps) gets no Awake, Start or Update.</summary>
        internal static Object Copy(Object original, Transform parent, bool asset)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                var o = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = o;
                CopyFields(original, o, map);
                o.name = original.name + "(Clone)";
                o.hideFlags = original.hideFlags;
                return o;
            }
            var root = original as GameObject ?? ((Component)original).gameObject;
            var pairs = new List<(Component, Component)>();
            var copy = Clone(root, parent, map, pairs, asset);
            copy.name = root.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            if (!asset) foreach (var (_, to) in pairs) Engine.Awaken(to);
            return (Object)map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs, bool asset)
        {
            var go = new GameObject(source.name) { hideFlags = source.hideFlags, asset = asset };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.SetParent(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.comps.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.hideFlags = c.hideFlags;
                go.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in source.transform.children.ToArray()) Clone(child.gameObject, go.transform, map, pairs, asset);
            return go;
        }

        static readonly Type[] engineOwned = { typeof(Object), typeof(Component), typeof(Transform), typeof(GameObject), typeof(object) };

        /// <summary>
        /// Copies private fields too, unlike Unity, which copies only public fields and those
        /// marked SerializeField.
        /// </summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); Array.IndexOf(engineOwned, t) < 0; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        /// <summary>References into the copied hierarchy point to the copies, other Unity objects stay
        /// shared, and serializable data, arrays and lists are copied by value.</summary>
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Object) return v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                map[v] = n;
                foreach (var e in l) n.Add(CopyValue(e, map));
                return n;
            }
            // An object of a type not marked Serializable stays shared between original and copy,
            // where Unity does not copy such a field.
            if (!v.GetType().IsDefined(typeof(SerializableAttribute), false)) return v;
            var c = RuntimeHelpers.GetUninitializedObject(v.GetType());
            map[v] = c;
            CopyFields(v, c, map);
            return c;
        }

        /// <summary>
        /// Destroys at once, unlike Unity, which waits until the end of the frame; a Transform is
        /// skipped silently here, where Unity logs an error.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (!o || o is Transform) return;
            if (o is Component c) c.gameObject.comps.Remove(c);
            if (o is GameObject g)
            {
                g.transform.SetParent(null);
                foreach (var t in g.transform.Walk().ToArray())
                {
                    foreach (var x in t.gameObject.comps) Gone(x);
                    Gone(t.gameObject);
                }
            }
            else Gone(o);
        }

        static void Gone(Object o)
        {
            o.destroyed = true;
            all.Remove(o);
        }

        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).transform.root.gameObject.dontDestroy = true;
        /// <summary>
        /// Returns any live Object of the type, prefabs and pooled copies included, unlike Unity,
        /// which finds only active objects in loaded scenes.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object => all.OfType<T>().FirstOrDefault();
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool asset, dontDestroy;
        public Transform transform { get; }
        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Attach(transform = new Transform());
        }
        public GameObject gameObject => this;
        internal void Attach(Component c)
        {
            c.m_go = this;
            comps.Add(c);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>Adds first the components that [RequireComponent] names, then runs the constructor and Awake.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1 })
                    if (t != null && !comps.Any(t.IsInstanceOfType)) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (!asset) Engine.Awaken(c);
            return c;
        }
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => transform.Walk().SelectMany(t => t.gameObject.comps.OfType<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.comps.OfType<T>()) return c;
            return default;
        }
    }

    public class Component : Object
    {
        internal GameObject m_go;
        public GameObject gameObject => m_go;
        public Transform transform => m_go.transform;
        public override string name { get => m_go.name; set => m_go.name = value; }
        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_go.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so changing it calls no OnEnable or OnDisable, as Unity's property
        /// does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Finds the method by name, private ones too, as Unity does.</summary>
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        /// <summary>
        /// Takes at most two types, where Unity's attribute takes up to three.
        /// </summary>
        public RequireComponent(Type requiredComponent, Type requiredComponent2 = null)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }
    }

    public class Transform : Component
    {
        Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get => m_parent; set => SetParent(value); }
        public Transform root => m_parent == null ? this : m_parent.root;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Keeps localPosition, so the world position moves with the new parent, whereas Unity's
        /// SetParent keeps the world position by default.
        /// </summary>
        public void SetParent(Transform p)
        {
            m_parent?.children.Remove(this);
            m_parent = p;
            p?.children.Add(this);
        }
        public Vector3 position
        {
            // Leaves out the parents' scale, which Unity applies to localPosition.
            get => m_parent == null ? localPosition : m_parent.position + m_parent.rotation * localPosition;
            set => localPosition = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
        }
        public Quaternion rotation
        {
            get => m_parent == null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 right => rotation * new Vector3(1, 0, 0);
        public void Rotate(Vector3 eulers, Space relativeTo) => rotation = Quaternion.Euler(eulers) * rotation;
        internal IEnumerable<Transform> Walk() => new[] { this }.Concat(children.ToArray().SelectMany(c => c.Walk()));
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.all.OfType<T>().ToArray();
    }
}
