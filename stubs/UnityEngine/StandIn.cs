// Stand-in for the Unity player loop: the frame driver that the Host and the tests call (UnityEngine.StandIn).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
namespace UnityEngine
{
    public static class StandIn
    {
        public const float Step = 1f / 30f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        internal static readonly HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
        internal static int frame;

        public static bool LogToConsole;
        public static event Action OnFrame;
        // Raised by Reset after the scene is gone, so other stand-ins can clear their statics.
        public static event Action OnReset;
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<string> AudioLog = new List<string>();
        public static List<GameObject> Roots => roots.Where(r => !r.destroyed).ToList();

        class Invocation { public MonoBehaviour mb; public string method; public float at, rate; }

        public static void Reset(string persistentDataPath, int seed)
        {
            foreach (var r in roots.ToArray()) DestroyNow(r);
            roots.Clear(); live.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            keysNow.Clear(); keysNext.Clear();
            frame = 0;
            Application.persistentDataPath = persistentDataPath;
            Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Load();
            Random.InitState(seed);
            Resources.Clear();
            Exceptions.Clear(); OpenedUrls.Clear(); AudioLog.Clear();
            OnReset?.Invoke();
        }

        public static void KeyDown(KeyCode key) => keysNext.Add(key);

        public static void Wait(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / Step - 1e-3);
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>
        /// One call is one frame with a fixed step. Unlike Unity's loop, there is no FixedUpdate,
        /// physics or rendering. After Update come Invoke, yield-null coroutines, OnFrame handlers,
        /// LateUpdate, end-of-frame coroutines and the due destroys.
        /// </summary>
        public static void Frame()
        {
            frame++;
            keysNow.Clear(); keysNow.UnionWith(keysNext); keysNext.Clear();
            foreach (var mb in live.ToArray())
                if (!mb.started && Runs(mb)) { mb.started = true; Send(mb, "Start"); }
            foreach (var mb in live.ToArray())
                if (mb.started && Runs(mb)) Send(mb, "Update");
            RunInvokes();
            RunCoroutines(false);
            if (OnFrame != null)
                foreach (Action h in OnFrame.GetInvocationList())
                    try { h(); } catch (Exception e) { Report(e, "OnFrame"); }
            foreach (var mb in live.ToArray())
                if (mb.started && Runs(mb)) Send(mb, "LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            live.RemoveAll(m => m.destroyed);
            keysNow.Clear();
        }

        /// <summary>
        /// This only sends OnApplicationQuit and leaves the scene alive. When Unity's player quits,
        /// it goes on to disable and destroy every object.
        /// </summary>
        public static void Quit() { foreach (var mb in live.ToArray()) if (!mb.destroyed) Send(mb, "OnApplicationQuit"); }
        public static void Focus(bool focus)
        {
            foreach (var mb in live.ToArray()) if (!mb.destroyed) Send(mb, "OnApplicationFocus", focus);
            foreach (var mb in live.ToArray()) if (!mb.destroyed) Send(mb, "OnApplicationPause", !focus);
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb._enabled && mb.go.activeInHierarchy;

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var r in roots.ToArray())
                if (!r.destroyed) foreach (var g in r.Subtree()) yield return g;
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == argc) { m = mi; break; }
            return methods[(type, name, argc)] = m;
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            var m = FindMethod(mb.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e, mb.GetType().Name + "." + message); }
        }

        public static void Report(Exception e, string where)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine("[Exception in " + where + "] " + e);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; live.Add(mb); Send(mb, "Awake"); }
            if (mb._enabled && !mb.onEnableSent && !mb.destroyed && mb.go.activeInHierarchy) { mb.onEnableSent = true; Send(mb, "OnEnable"); }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (mb.onEnableSent) { mb.onEnableSent = false; Send(mb, "OnDisable"); }
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            foreach (var x in g.Subtree())
                foreach (var c in x.components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        if (nowActive) Wake(mb);
                        else if (!x.activeInHierarchy)
                        {
                            Sleep(mb);
                            foreach (var co in coroutines) if (co.owner == mb) co.done = true;
                        }
                    }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || mb.go == null || !mb.go.activeInHierarchy) return;
            if (mb._enabled) Wake(mb); else Sleep(mb);
        }

        // ---- coroutines and Invoke ----
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.endOfFrame != endOfFrame || co.steppedFrame == frame && !endOfFrame) continue;
                if (co.owner == null || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (co.Ready) co.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            if (FindMethod(mb.GetType(), method, 0) == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called."); return; }
            invokes.Add(new Invocation { mb = mb, method = method, at = Time.time + time, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.mb == null) { invokes.Remove(inv); continue; }
                if (Time.time + 1e-4f < inv.at) continue;
                if (inv.rate > 0) inv.at += inv.rate; else invokes.Remove(inv);
                Send(inv.mb, inv.method);
            }
        }

        // ---- Destroy ----
        internal static void QueueDestroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            destroyQueue.Add((obj, t <= 0 ? -1f : Time.time + t));
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = destroyQueue.Where(d => d.at < 0 || Time.time + 1e-4f >= d.at).ToList();
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(d => due.Contains(d));
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                var all = g.Subtree().ToList();
                foreach (var x in all) foreach (var c in x.components.ToArray()) if (c is MonoBehaviour mb) Sleep(mb);
                foreach (var x in all) foreach (var c in x.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                var tr = g.transform;
                if (tr._parent != null) tr._parent.children.Remove(tr); else roots.Remove(g);
                foreach (var x in all) { x.destroyed = true; foreach (var c in x.components) c.destroyed = true; }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb) { Sleep(mb); if (mb.awoken) Send(mb, "OnDestroy"); }
                c.go?.components.Remove(c);
                c.destroyed = true;
            }
            else if (!(obj is Transform)) obj.destroyed = true;
        }

        // ---- Instantiate: deep clone of a hierarchy, references inside it remapped ----
        internal static Object Instantiate(Object original, Transform parent)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            if (src == null) return CloneAsset(original);
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(src, map);
            root._name = src._name + "(Clone)";
            foreach (var kv in map.ToList())
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
            root.template = false;
            if (parent != null) { root.transform._parent = parent; parent.children.Add(root.transform); }
            else { roots.Add(root); root.transform.lp = src.transform.position; root.transform.le = src.transform.eulerAngles; }
            if (root.activeInHierarchy) ActiveChanged(root, true);
            return map[original];
        }

        static Object CloneAsset(Object o)
        {
            var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
            copy.destroyed = false;
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src._name, true) { active = src.active, tag = src.tag };
            map[src] = g; map[src.transform] = g.transform;
            Transform s = src.transform, d = g.transform;
            d.lp = s.lp; d.le = s.le; d.ls = s.ls;
            if (s is RectTransform sr && d is RectTransform dr)
            { dr.sizeDelta = sr.sizeDelta; dr.pivot = sr.pivot; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; }
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = g;
                g.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
            {
                var cg = CloneTree(child.go, map);
                cg.template = false;
                cg.transform._parent = d;
                d.children.Add(cg.transform);
            }
            return g;
        }

        static bool IsCore(Type t) => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);

        static IEnumerable<FieldInfo> Fields(Type type, Type stop)
        {
            for (var t = type; t != null && t != stop && !IsCore(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        // Engine stand-in types (UnityEngine.*) keep all their state; other components only what Unity serializes.
        static bool EngineType(Type t) => t.Assembly == typeof(Object).Assembly && (t.Namespace ?? "").StartsWith("UnityEngine");

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst)._enabled = sb._enabled;
            foreach (var f in Fields(src.GetType(), null))
            {
                if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                if (!EngineType(f.DeclaringType) && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType && (t.Namespace ?? "").StartsWith("UnityEngine")) return true;
            if (t.GetMethod("CloneForInstantiate", Type.EmptyTypes) != null) return true;
            return UserSerializable(t);
        }

        static bool UserSerializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType
            && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = v.GetType();
            if (type.IsValueType || v is string) return v;
            var clone = type.GetMethod("CloneForInstantiate", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (clone != null) return clone.Invoke(v, null);
            if (depth > 8) return v;
            if (v is Array a)
            {
                var r = (Array)a.Clone();
                for (int i = 0; i < r.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) r.Add(CopyValue(e, map, depth + 1));
                return r;
            }
            if (UserSerializable(type))
            {
                var r = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                foreach (var f in Fields(type, null)) f.SetValue(r, CopyValue(f.GetValue(v), map, depth + 1));
                return r;
            }
            return v;
        }
    }
}
