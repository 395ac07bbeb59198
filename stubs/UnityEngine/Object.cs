// Stand-in for Unity's UnityEngine.Object, GameObject, Component and Behaviour (the scene object model).
using System;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string _name;

        public string name
        {
            get => this is Component c && c.go != null ? c.go._name : _name;
            set { if (this is Component c && c.go != null) c.go._name = value; else _name = value; }
        }

        public static Object Instantiate(Object original) => StandIn.Instantiate(original, null);
        public static T Instantiate<T>(T original) where T : Object => (T)StandIn.Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)StandIn.Instantiate(original, parent);
        public static void Destroy(Object obj) => StandIn.QueueDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => StandIn.QueueDestroy(obj, t);
        /// <summary>
        /// Does nothing here; Unity moves the object to a scene that survives scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var g in StandIn.SceneObjects())
                if (g.activeInHierarchy)
                    foreach (var c in g.components) if (c is T t) return t;
            return null;
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(b, null)) return IsNull(a);
            if (ReferenceEquals(a, null)) return IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        // A prefab template, or a clone still being built: its hierarchy is not in the scene.
        internal bool template;
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool template)
        {
            _name = name;
            this.template = template;
            // Every object, UI or not, gets a RectTransform here; Unity gives plain objects a
            // Transform.
            transform = new RectTransform { go = this };
            components.Add(transform);
            if (!template) StandIn.roots.Add(this);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var r in StandIn.roots)
                    if (r._name == parts[0] && !r.destroyed)
                    {
                        var t = r.transform.Find(parts[1]);
                        if (t != null && t.go.activeInHierarchy) return t.go;
                    }
                return null;
            }
            foreach (var g in StandIn.SceneObjects()) if (g._name == name && g.activeInHierarchy) return g;
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in StandIn.SceneObjects()) if (g.tag == tag && g.activeInHierarchy) return g;
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        internal GameObject Root { get { var t = transform; while (t._parent != null) t = t._parent; return t.go; } }
        internal bool InScene => !destroyed && !Root.template;
        // Active by its own and its parents' flags (used for prefab templates too).
        internal bool ActiveChain { get { for (var t = transform; t != null; t = t._parent) if (!t.go.active) return false; return true; } }

        public bool activeSelf => active;
        public bool activeInHierarchy => ActiveChain && InScene;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was != now) StandIn.ActiveChanged(this, now);
        }

        internal IEnumerable<GameObject> Subtree()
        {
            var list = new List<GameObject>();
            void Walk(GameObject g) { list.Add(g); foreach (var c in g.transform.children) Walk(c.go); }
            Walk(this);
            return list;
        }

        internal Component GetComponentOf(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in components) if (c is T t) r.Add(t);
            return r.ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            foreach (var g in Subtree())
                if (g.ActiveChain) foreach (var c in g.components) if (c is T t) return t;
            return default;
        }
        public T[] GetComponentsInChildren<T>()
        {
            var r = new List<T>();
            foreach (var g in Subtree())
                if (g.ActiveChain) foreach (var c in g.components) if (c is T t) r.Add(t);
            return r.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var tr = transform; tr != null; tr = tr._parent)
                foreach (var c in tr.go.components) if (c is T t) return t;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return transform;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && GetComponentOf(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var comp = (Component)Activator.CreateInstance(componentType, true);
            comp.go = this;
            components.Add(comp);
            if (comp is MonoBehaviour mb && activeInHierarchy) StandIn.Wake(mb);
            return comp;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour mb) StandIn.EnabledChanged(mb); }
        }
        public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
