// Stand-in for the Unity engine: Resources.Load (prefab table templates, data assets from JSON, blank named assets).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// This is the limit on how deeply blank children are nested for unset fields, so that
        /// prefabs that refer to each other cannot recurse forever. Unity never makes such
        /// children.
        /// </summary>
        const int Depth = 3;
        static Dictionary<string, string[]> table;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        /// <summary>
        /// Unity loads the assets that were built into Resources folders. Here an asset is put
        /// together from prefabs.txt, a JSON file, or a blank instance. The result is cached per
        /// type and path, and is rebuilt once the cached object is destroyed.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (cache.TryGetValue(key, out Object found) && found) return found;
            return cache[key] = Make(path, type);
        }

        internal static void Clear() { cache.Clear(); templates.Clear(); table = null; }

        static Object Make(string path, Type type)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            // A path gives a prefab only when prefabs.txt lists it. Its object is a built template
            // with the named scripts, not an object read from saved prefab data as in Unity.
            if (Table.TryGetValue(path, out string[] scripts) && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
            {
                if (!templates.TryGetValue(path, out GameObject t) || !t) templates[path] = t = Template(last, scripts);
                return type == typeof(Object) || type == typeof(GameObject) ? t : t.GetComponent(type);
            }
            string json = Path.Combine(Folder, path + ".json");
            Type so = typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject) ? type
                : type == typeof(Object) ? Find(last, typeof(ScriptableObject)) : null;
            if (so != null && File.Exists(json))
            {
                var asset = ScriptableObject.CreateInstance(so);
                asset.name = last;
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(json), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                    Read(asset, doc.RootElement);
                return asset;
            }
            // Other engine types, such as textures, become a blank instance that carries only the
            // last path segment as its name. Unity would load the asset's real content.
            if (type.Assembly == typeof(Object).Assembly && type != typeof(Object) && type != typeof(GameObject)
                && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var blank = (Object)Activator.CreateInstance(type, true);
                blank.name = last;
                return blank;
            }
            return null;
        }

        // ---- prefab table: "path = Script [Script...]" and "ClassName.fieldName = Script [Script...]"
        static Dictionary<string, string[]> Table
        {
            get
            {
                if (table != null) return table;
                table = new Dictionary<string, string[]>();
                string file = Path.Combine(Folder, "prefabs.txt");
                if (File.Exists(file))
                    foreach (string raw in File.ReadAllLines(file))
                    {
                        string line = raw.Split('#')[0];
                        int eq = line.IndexOf('=');
                        if (eq < 0) continue;
                        table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    }
                return table;
            }
        }

        internal static Type Find(string name, Type baseType)
        {
            string key = baseType.Name + ":" + name;
            if (types.TryGetValue(key, out Type t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .FirstOrDefault(x => (x.Name == name || x.FullName == name) && baseType.IsAssignableFrom(x) && !x.IsAbstract);
            return types[key] = t;
        }

        static GameObject Template(string name, string[] scripts)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.asset = true;
            AddScripts(go, scripts, 0);
            Host.Forget(go);
            return go;
        }

        static void AddScripts(GameObject go, string[] scripts, int depth)
        {
            foreach (string s in scripts)
            {
                Type t = Find(s, typeof(Component));
                if (t == null) { Debug.LogError("prefabs.txt: no component type named " + s); continue; }
                Component c = go.GetComponent(t) ?? go.AddComponent(t);
                Fill(c, depth);
            }
        }

        /// <summary>
        /// Gives each null serialized field of GameObject/Transform/Component type a blank child (carrying the scripts of the field's line),
        /// or, for a component type found on the object or a parent, that component; lists and arrays become empty; curves and
        /// gradients get a default one.
        /// </summary>
        static void Fill(Component c, int depth)
        {
            // Unity restores the field values saved in the prefab. This stub instead invents them
            // for serialized fields that are still unset: blank children, empty collections, or
            // components from the object and its parents.
            if (!(c is MonoBehaviour)) return;
            for (Type bt = c.GetType(); bt != typeof(MonoBehaviour); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.Serialized(f) || f.IsDefined(typeof(HideInInspector), false)) continue;
                    Type ft = f.FieldType;
                    object v = f.GetValue(c);
                    if (v is Object o ? o : v != null) continue;
                    if (FieldScripts(c.GetType(), f.Name)?.Length == 0) continue; // "Class.field =" with nothing after: left empty, as in the prefab
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, Blanks(c, f, ft.GetElementType(), depth));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft == typeof(AnimationCurve) || ft == typeof(Gradient)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (typeof(Component).IsAssignableFrom(ft) && !typeof(Transform).IsAssignableFrom(ft) && Up(c.transform, ft) != null) f.SetValue(c, Up(c.transform, ft));
                    else if (depth < Depth && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) && !ft.IsAbstract)
                    {
                        var child = new GameObject(f.Name);
                        child.transform.SetParent(c.transform, false);
                        if (ft == typeof(GameObject))
                        {
                            string[] scripts = FieldScripts(c.GetType(), f.Name);
                            if (scripts != null) { child.SetActive(false); child.asset = true; AddScripts(child, scripts, 0); } // a prefab of its own: filled afresh
                            f.SetValue(c, child);
                        }
                        else if (typeof(Transform).IsAssignableFrom(ft)) f.SetValue(c, child.AddComponent(ft));
                        else
                        {
                            AddScripts(child, FieldScripts(c.GetType(), f.Name) ?? new string[0], depth + 1);
                            Component added = child.GetComponent(ft);
                            if (added == null) { added = child.AddComponent(ft); Fill(added, depth + 1); }
                            f.SetValue(c, added);
                        }
                    }
                }
        }

        /// <summary>"Class.arrayField = Script Script…": one blank child per listed script, as the prefab's slots; otherwise empty.</summary>
        static Array Blanks(Component c, FieldInfo f, Type et, int depth)
        {
            string[] scripts = depth < Depth ? FieldScripts(c.GetType(), f.Name) ?? new string[0] : new string[0];
            Array a = Array.CreateInstance(et, scripts.Length);
            for (int i = 0; i < scripts.Length; i++)
            {
                var child = new GameObject(f.Name + i);
                child.transform.SetParent(c.transform, false);
                if (et == typeof(GameObject)) { child.SetActive(false); child.asset = true; } // prefabs, as a GameObject field's
                AddScripts(child, new[] { scripts[i] }, et == typeof(GameObject) ? 0 : depth + 1);
                a.SetValue(et == typeof(GameObject) ? child : (object)child.GetComponent(et), i);
            }
            return a;
        }

        static Component Up(Transform t, Type type)
        {
            for (; t != null; t = t.parent)
                if (t.gameObject.GetComponent(type) is Component found) return found;
            return null;
        }

        static string[] FieldScripts(Type type, string field)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (Table.TryGetValue(t.Name + "." + field, out string[] s)) return s;
            return null;
        }

        // ---- data assets: JSON objects read into public and [SerializeField] fields
        static void Read(object target, JsonElement e)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    if (Cloner.Serialized(f) && !typeof(IDictionary).IsAssignableFrom(f.FieldType) && e.TryGetProperty(f.Name, out JsonElement v))
                        f.SetValue(target, Convert(v, f.FieldType, f.GetValue(target)));
        }

        static object Convert(JsonElement v, Type t, object old)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0;
            if (t.IsPrimitive) return v.ValueKind == JsonValueKind.String ? System.Convert.ChangeType(v.GetString(), t, System.Globalization.CultureInfo.InvariantCulture)
                : t == typeof(long) ? v.GetInt64() : System.Convert.ChangeType(v.GetDouble(), t);
            // Here a reference to another asset in the JSON is a resource path loaded through
            // Load. Unity's serialized references work differently.
            if (typeof(Object).IsAssignableFrom(t)) return v.ValueKind == JsonValueKind.String ? Load(v.GetString(), t) : null;
            if (t.IsArray)
            {
                var items = v.EnumerateArray().Select(x => Convert(x, t.GetElementType(), null)).ToArray();
                Array a = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement x in v.EnumerateArray()) list.Add(Convert(x, t.GetGenericArguments()[0], null));
                return list;
            }
            object target = old ?? (t == typeof(Color) ? new Color(0, 0, 0, 1) : Activator.CreateInstance(t, true));
            Read(target, v);
            return target;
        }
    }
}
