// Stands in for the Unity engine: UnityEngine.Object, GameObject, Component, Behaviour and
// MonoBehaviour (cloning Instantiate, end-of-frame Destroy, Unity's "== null" after destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        /// <summary>
        /// This stub gives just the name. Unity's ToString adds the type in parentheses after the
        /// name.
        /// </summary>
        public override string ToString() { return name; }
        public override bool Equals(object other) { return other == null ? destroyed : ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        static bool dead(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return dead(a) || dead(b) ? dead(a) && dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !dead(o); }

        public static Object Instantiate(Object original) { return Clone(original, null, true); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, true); }

        public static void Destroy(Object obj) { if (!dead(obj)) Host.DestroyLater(obj); }
        public static void DestroyImmediate(Object obj) { if (!dead(obj)) Host.DestroyNow(obj); }

        // Clones the whole tree of a GameObject (or of a component's GameObject); references that
        // point inside the tree are remapped to the clones. A live clone gets Awake at once.
        internal static Object Clone(Object original, Transform parent, bool live)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                var m = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                CopyFields(original, copy, m);
                copy.name = original.name;
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<Component>();
            Host.building++;
            GameObject root;
            try { root = CloneGO(src, map, pairs); }
            finally { Host.building--; }
            foreach (Component c in pairs) CopyFields(c, (Component)map[c], map);
            if (live) root.name = src.name + "(Clone)";
            Vector3 pos = src.transform.position;
            if (parent != null) root.transform.SetParent(parent, false);
            else root.transform.localPosition = pos;
            if (live) Host.MakeLive(root);
            return (Object)map[original];
        }

        static GameObject CloneGO(GameObject src, Dictionary<object, object> map, List<Component> pairs)
        {
            var go = new GameObject(src.name);
            go.layer = src.layer;
            go.active = src.active;
            go.transform.CopyFrom(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = go.Attach(c.GetType());
                map[c] = n;
                pairs.Add(c);
            }
            foreach (Transform child in src.transform.children)
                CloneGO(child.gameObject, map, pairs).transform.SetParent(go.transform, false);
            return go;
        }

        // Unity copies serialized state: public fields (not delegates, not [NonSerialized]).
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            // This stub copies only public fields, and it follows arrays and lists to any depth.
            // Unity also copies private fields marked SerializeField. Unity does not serialize
            // nested arrays or lists such as a GameObject[][], so a Unity clone gets no copy of
            // them.
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Copyable(f.FieldType))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static bool Copyable(Type t)
        {
            if (t.IsArray) return Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l)
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) n.Add(CopyValue(e, map));
                return n;
            }
            object copy = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, copy, map);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, live;
        public int layer;
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject gets a RectTransform in this stub. Unity gives a new GameObject a
            // plain Transform.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            if (Host.building == 0) Host.MakeLive(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            active = value;
            if (value && live) Host.AwakeTree(this);
        }

        internal Component Attach(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is ParticleSystem && GetComponent<ParticleSystemRenderer>() == null) Attach(typeof(ParticleSystemRenderer));
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            int n = components.Count;
            Component c = Attach(type);
            if (live)
                for (int i = n; i < components.Count; i++) Host.MakeLive(components[i]);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T t = GetComponent<T>();
            if (t != null) return t;
            foreach (Transform child in transform.children)
            {
                t = child.gameObject.GetComponentInChildren<T>();
                if (t != null) return t;
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform tr = transform; tr != null; tr = tr.parent)
            {
                if (!tr.gameObject.activeInHierarchy) continue;
                T t = tr.GetComponent<T>();
                if (t != null) return t;
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get { return gameObject?.name; } set { gameObject.name = value; } }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Host.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Host.coroutines) if (co.owner == (object)this) co.done = true;
        }
    }

    // A running coroutine: null or a number waits one frame, WaitForSeconds waits scaled time,
    // a nested IEnumerator runs inside it, a Coroutine is waited for.
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int frame;
        internal double until;
        internal Coroutine waitFor;

        internal bool Ready()
        {
            if (waitFor != null) return waitFor.done;
            return frame < Host.frame && Time.now >= until - 1e-6;
        }

        internal void Advance()
        {
            waitFor = null;
            while (!done && stack.Count > 0)
            {
                IEnumerator e = stack.Peek();
                try { if (!e.MoveNext()) { stack.Pop(); continue; } }
                catch (Exception x) { done = true; Host.Report(x); return; }
                object y = e.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                frame = Host.frame;
                // Here, any yielded value other than WaitForSeconds, a Coroutine or an IEnumerator
                // waits exactly one frame. In Unity, WaitForEndOfFrame waits for the end of the
                // frame, WaitForFixedUpdate waits for the next physics step, and an AsyncOperation
                // waits until the operation finishes.
                until = y is WaitForSeconds w ? Time.now + w.seconds : 0;
                waitFor = y as Coroutine;
                return;
            }
            done = true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
