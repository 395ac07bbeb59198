// Stand-in for Unity's UnityEngine.Resources: text files as TextAsset, .prefab JSON files as GameObject templates,
// blank placeholders for missing art and audio. Paths are looked up case-insensitively under <base>/Resources/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
namespace UnityEngine
{
    public class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Clear()
        {
            foreach (var o in cache.Values) if (o is GameObject g) g.destroyed = true;
            cache.Clear();
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            var file = FindFile(path);
            Object asset = null;
            if (file != null)
            {
                var key = file.ToLowerInvariant();
                if (!cache.TryGetValue(key, out asset))
                    cache[key] = asset = file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)
                        ? PrefabLoader.Load(file)
                        : new TextAsset(File.ReadAllText(file)) { _name = Path.GetFileNameWithoutExtension(file) };
                if (asset is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance)) return g.GetComponentOf(systemTypeInstance);
                // A file whose asset is not of the asked type also falls through to the
                // placeholder below, so a text file asked for as a Sprite gives a blank Sprite
                // where Unity gives null.
                if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            }
            // A missing Sprite, Texture or AudioClip is a blank placeholder; anything else is null.
            Type blank = systemTypeInstance == typeof(Sprite) ? typeof(Sprite)
                : systemTypeInstance == typeof(AudioClip) ? typeof(AudioClip)
                : typeof(Texture).IsAssignableFrom(systemTypeInstance) ? typeof(Texture2D) : null;
            if (blank == null) return null;
            var bkey = "blank:" + blank.Name + ":" + path.ToLowerInvariant();
            if (!cache.TryGetValue(bkey, out var b))
            {
                b = blank == typeof(Texture2D) ? new Texture2D(2, 2) : (Object)Activator.CreateInstance(blank);
                b._name = path.Substring(path.LastIndexOf('/') + 1);
                cache[bkey] = b;
            }
            return b;
        }

        static string FindFile(string path)
        {
            var dir = Root;
            var parts = path.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || !Directory.Exists(dir)) return null;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = Directory.GetDirectories(dir).Where(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
                    .OrderBy(d => Path.GetFileName(d) == parts[i] ? 0 : 1).FirstOrDefault();
                if (dir == null) return null;
            }
            var last = parts[parts.Length - 1];
            return Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => Path.GetFileNameWithoutExtension(f) == last ? 0 : 1).FirstOrDefault();
        }
    }

    // Builds a prefab template from JSON: {"name","active","tag","pos":[x,y,z],"components":[{"type","fields":{}}],"children":[]}.
    // Field values: numbers/bools/strings converted to the field type (enums by name or number); arrays as JSON arrays
    // (also for Vector2/Vector3/Color/Rect); objects for [Serializable] classes; for a GameObject/Component field a string
    // is a path inside the prefab ("" = root); "res:PATH" loads PATH with Resources.Load. A component of type Transform or
    // RectTransform sets the object's own transform (e.g. sizeDelta, localScale).
    internal static class PrefabLoader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Load(string file)
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            var pending = new List<(Component comp, JsonElement fields)>();
            var root = Build(doc.RootElement, null, pending);
            foreach (var (comp, fields) in pending)
                foreach (var p in fields.EnumerateObject())
                    SetMember(comp, p.Name, p.Value, root, file);
            return root;
        }

        static GameObject Build(JsonElement e, Transform parent, List<(Component, JsonElement)> pending)
        {
            var g = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : "GameObject", true);
            if (parent != null) { g.template = false; g.transform._parent = parent; parent.children.Add(g.transform); }
            if (e.TryGetProperty("active", out var a)) g.active = a.GetBoolean();
            if (e.TryGetProperty("tag", out var t)) g.tag = t.GetString();
            if (e.TryGetProperty("pos", out var p)) g.transform.lp = (Vector3)Convert(p, typeof(Vector3), null);
            if (e.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateArray())
                {
                    var typeName = c.GetProperty("type").GetString();
                    var type = FindType(typeName) ?? throw new Exception("Prefab component type not found: " + typeName);
                    Component comp = g.transform;
                    if (!typeof(Transform).IsAssignableFrom(type))
                    {
                        comp = (Component)Activator.CreateInstance(type, true);
                        comp.go = g;
                        g.components.Add(comp);
                    }
                    if (c.TryGetProperty("fields", out var f)) pending.Add((comp, f));
                }
            if (e.TryGetProperty("children", out var ch))
                foreach (var c in ch.EnumerateArray()) Build(c, g.transform, pending);
            return g;
        }

        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { all = ex.Types.Where(x => x != null).ToArray(); }
                foreach (var x in all)
                    if (typeof(Component).IsAssignableFrom(x) && (x.FullName == name || x.Name == name)) { t = x; if (x.FullName == name) break; }
                if (t != null && t.FullName == name) break;
            }
            if (t != null) types[name] = t;
            return t;
        }

        static void SetMember(object target, string member, JsonElement value, GameObject root, string file)
        {
            for (var ty = target.GetType(); ty != null; ty = ty.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var f = ty.GetField(member, flags);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root)); return; }
                var p = ty.GetProperty(member, flags);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, root)); return; }
            }
            throw new Exception("Prefab " + file + ": no member '" + member + "' on " + target.GetType().Name);
        }

        static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt64());
            if (typeof(Object).IsAssignableFrom(type) && v.ValueKind == JsonValueKind.String)
            {
                var s = v.GetString();
                if (s.StartsWith("res:")) return Resources.Load(s.Substring(4), type);
                var tr = s.Length == 0 ? root.transform : root.transform.Find(s) ?? throw new Exception("Prefab path not found: " + s);
                if (type == typeof(GameObject)) return tr.go;
                if (typeof(Transform).IsAssignableFrom(type)) return tr;
                return tr.go.GetComponentOf(type) ?? throw new Exception("Prefab: no " + type.Name + " at " + s);
            }
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsPrimitive || type == typeof(decimal))
                return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? v.GetString() : (object)v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            if (v.ValueKind == JsonValueKind.Array)
            {
                var items = v.EnumerateArray().ToList();
                float F(int i) => i < items.Count ? items[i].GetSingle() : 0f;
                if (type == typeof(Vector3)) return new Vector3(F(0), F(1), F(2));
                if (type == typeof(Vector2)) return new Vector2(F(0), F(1));
                if (type == typeof(Color)) return new Color(F(0), F(1), F(2), items.Count > 3 ? F(3) : 1f);
                if (type == typeof(Rect)) return new Rect(F(0), F(1), F(2), F(3));
                if (type.IsArray)
                {
                    var arr = Array.CreateInstance(type.GetElementType(), items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(Convert(items[i], type.GetElementType(), root), i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(type);
                var et = type.GetGenericArguments()[0];
                foreach (var it in items) list.Add(Convert(it, et, root));
                return list;
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                var o = Activator.CreateInstance(type, true);
                foreach (var p in v.EnumerateObject()) SetMember(o, p.Name, p.Value, root, "object");
                return o;
            }
            throw new Exception("Prefab: cannot convert " + v.GetRawText() + " to " + type.Name);
        }
    }
}
