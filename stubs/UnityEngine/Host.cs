// Stand-in for the Unity engine: the frame loop (stand-in only), Time and Application with scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Drives the stand-in engine from outside: frames, scenes, the on-screen keyboard.</summary>
    public static class Host
    {
        public const float Step = 1f / 30f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<int, string> sceneNames = new Dictionary<int, string>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static string pendingScene;

        /// <summary>The live GameObjects (templates from Resources are not included).</summary>
        public static List<GameObject> Objects { get { return objects.Where(o => !o.destroyed).ToList(); } }

        public static void RegisterScene(int index, string name, Action build) { sceneNames[index] = name; scenes[name] = build; }

        /// <summary>Finishes the open on-screen keyboard with this text.</summary>
        public static void FinishKeyboard(string text)
        {
            TouchScreenKeyboard k = TouchScreenKeyboard.current;
            if (k == null) return;
            k.text = text; k.done = true;
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / Step)); i < n; i++) Frame();
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.time = Time.frameCount * Step;
            RunStarts();
            // FixedUpdate runs exactly once per frame in this stub, unlike Unity, which runs it
            // zero or more times per frame on its own fixed timestep.
            Each("FixedUpdate");
            Each("Update");
            StepCoroutines();
            Each("LateUpdate");
            GUI.Frame(() => Each("OnGUI"));
            float now = Time.time;
            foreach (var d in destroyQueue.Where(d => d.Key <= now).ToList()) { destroyQueue.Remove(d); DestroyNow(d.Value); }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        /// <summary>Destroys every object and clears scenes, time, prefs cache and the stand-in's static state.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); sceneNames.Clear(); scenes.Clear();
            pendingScene = null; Time.time = 0f; Time.frameCount = 0;
            TouchScreenKeyboard.current = null;
            Resources.Clear();
            PlayerPrefs.Unload();
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Forget(GameObject go) { objects.Remove(go); foreach (Transform c in go.transform.children) Forget(c.gameObject); }

        internal static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[key] = m;
        }

        static bool Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return false;
            try
            {
                object r = m.Invoke(mb, null);
                if (r is IEnumerator e && name == "Start") StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
        }

        /// <summary>Runs Awake for the behaviours under go that are now active for the first time.</summary>
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) if (!c.destroyed && go.activeInHierarchy) Awake(c);
            foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray())
                .Where(m => !m.destroyed && m.awoken && m.enabled && m.go.activeInHierarchy);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = Live().Where(m => !m.started).ToList();
                if (pending.Count == 0) return;
                foreach (MonoBehaviour m in pending)
                    if (!m.started && !m.destroyed && m.enabled && m.go.activeInHierarchy) { m.started = true; Call(m, "Start"); }
            }
        }

        static void Each(string name)
        {
            foreach (MonoBehaviour m in Live().Where(m => m.started).ToList())
                if (!m.destroyed && m.enabled && m.go.activeInHierarchy) Call(m, name);
        }

        // ---- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); return null; }
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(which).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        internal static void StopInactiveCoroutines()
        {
            StopCoroutines(c => c.owner.go != null && !c.owner.go.activeInHierarchy);
        }

        static void Advance(Coroutine c)
        {
            c.steppedFrame = Time.frameCount;
            c.wait = null;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.until - 1e-4f;
                case WWW w: return w.isDone;
                case Coroutine n: return n.done;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }

        static void StepCoroutines()
        {
            WWW.WaitAll(DateTime.UtcNow.AddSeconds(15));
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.steppedFrame >= Time.frameCount) continue;
                if (c.owner.destroyed || c.owner.go == null || c.owner.go.destroyed) { Finish(c); continue; }
                if (Ready(c)) Advance(c);
            }
        }

        // ---- destroy
        internal static void QueueDestroy(Object obj, float delay)
        {
            if ((object)obj == null) return;
            destroyQueue.Add(new KeyValuePair<float, Object>(delay > 0 ? Time.time + delay : float.MinValue, obj));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                go.destroyed = go.transform.destroyed = true;
                go.transform._parent?.children.Remove(go.transform);
                go.transform._parent = null;
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.go?.components.Remove(c);
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(x => x.owner == mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
            }
            else obj.destroyed = true;
        }

        // ---- scenes
        internal static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
            foreach (GameObject go in objects.ToList()) if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
            build();
        }

        internal static string SceneName(int index) { return sceneNames.TryGetValue(index, out string n) ? n : null; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// deltaTime is always Step (1/30 s) in this stub, unlike Unity, which reports the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime { get { return Host.Step; } }
        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>Raised by each Debug.Log, LogWarning, LogError and LogException.</summary>
        public static event LogCallback logMessageReceived;
        internal static void CallLogCallback(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

        /// <summary>
        /// Always Android in this stub, unlike Unity, which reports the platform it is actually
        /// running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// Always English in this stub, unlike Unity, which reads the language of the device.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string persistentDataPath { get { return PlayerPrefs.Folder; } }
        /// <summary>
        /// A fixed string in this stub, unlike Unity, which returns the version set in the player
        /// settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        /// <summary>
        /// Only logs the address in this stub, unlike Unity, which opens it with the system's
        /// browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        /// <summary>The scene is loaded at the end of the current frame.</summary>
        public static void LoadLevel(int index) { Host.pendingScene = Host.SceneName(index) ?? index.ToString(); }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { readyFrame = Time.frameCount + 2 };
            new GameObject("[LoadLevelAsync]").AddComponent<SceneLoader>().Begin(name, op);
            return op;
        }

        sealed class SceneLoader : MonoBehaviour
        {
            public void Begin(string name, AsyncOperation op) { DontDestroyOnLoad(gameObject); StartCoroutine(Load(name, op)); }
            IEnumerator Load(string name, AsyncOperation op)
            {
                yield return null;
                Host.LoadScene(name);
                op.readyFrame = Time.frameCount + 1;
                Destroy(gameObject);
            }
        }
    }
}
