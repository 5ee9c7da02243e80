// Stand-in for the Unity engine's player loop and services: Time, Application, Screen, Input, PlayerPrefs,
// Debug, Resources, SceneManager, Camera, and the host's side (Host) that the example and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RuntimePlatform { Android, IPhonePlayer }
    public enum SystemLanguage { English, Chinese, ChineseSimplified }
    public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space, Escape, Return }
    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// Kept but nothing here limits frames by it: frame timing comes only from the dt passed to
        /// Host.Run or Host.Frame, whereas Unity uses this value to cap the frame rate.
        /// </summary>
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always Android here, whatever machine runs the code; in Unity this names the platform
        /// the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Read from the UNITY_LANGUAGE environment setting rather than from the device language
        /// Unity reports; only the exact value "Chinese" gives Chinese, so ChineseSimplified is
        /// never returned.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            Environment.GetEnvironmentVariable("UNITY_LANGUAGE") == "Chinese" ? SystemLanguage.Chinese : SystemLanguage.English;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at start from UNITY_SCREEN (e.g. "1080x1920" gives 1080 by 1920) or else 750 by
        /// 1334, and changed afterwards only by Host.SetScreen; Unity reports the real window or
        /// display size. Each side falls back on its own, so "1080xabc" gives 1080 by 1334.
        /// </summary>
        internal static int w = Setting(0, 750), h = Setting(1, 1334);
        public static int width => w;
        public static int height => h;
        public static int sleepTimeout;
        // UNITY_SCREEN=WIDTHxHEIGHT sets the screen size.
        static int Setting(int i, int fallback)
        {
            var parts = (Environment.GetEnvironmentVariable("UNITY_SCREEN") ?? "").Split('x');
            return parts.Length == 2 && int.TryParse(parts[i], out int v) ? v : fallback;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), pending = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        // A development build (the setting UNITY_DEVELOPMENT_BUILD=1); else a release build.
        public static bool isDebugBuild => Environment.GetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD") == "1";
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        /// <summary>
        /// Finds only objects the host registered with Host.AddResource under that exact path, not
        /// assets from Resources folders as Unity does; both give null for a path that is not
        /// there.
        /// </summary>
        public static Object Load(string path) => registered.TryGetValue(path, out var o) ? o : null;
    }

    // Values are kept in memory and written to the file named by UNITY_PLAYERPREFS (default PlayerPrefs.txt)
    // on Save and on quitting, one "type<TAB>key<TAB>value" line each.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        internal static string file = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "PlayerPrefs.txt";

        internal static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(file)) return values;
                foreach (var line in File.ReadAllLines(file))
                {
                    var p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                    values[key] = p[0] == "int" ? int.Parse(v) : p[0] == "float" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
                }
                return values;
            }
        }

        internal static void Reload() => values = null;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            File.WriteAllLines(file, Values.Select(kv =>
                (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture))));
        }
    }

    namespace SceneManagement
    {
        public struct Scene { public string name { get; internal set; } }

        public static class SceneManager
        {
            internal static string active = "", pending;
            public static void LoadScene(string sceneName) => pending = sceneName;
            public static Scene GetActiveScene() => new Scene { name = active };
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main =>
            Component.All<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        float PixelsPerUnit => rect.height * Screen.height / (2 * orthographicSize);
        Vector2 Centre => new Vector2((rect.x + rect.width / 2) * Screen.width, (rect.y + rect.height / 2) * Screen.height);

        /// <summary>
        /// Always maps as an orthographic camera and ignores the camera's rotation, unlike Unity,
        /// which also handles perspective cameras and the camera's orientation. With the defaults
        /// (size 5, full rect, height 1334) one unit is 133.4 pixels.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Centre.x) / PixelsPerUnit, c.y + (p.y - Centre.y) / PixelsPerUnit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(Centre.x + (p.x - c.x) * PixelsPerUnit, Centre.y + (p.y - c.y) * PixelsPerUnit, p.z - c.z);
        }
    }

    // The host's side, for the example and the tests: scenes, frames, pointer, keys, quitting.
    public static class Host
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(float at, Action action)> scheduled = new List<(float, Action)>();
        static GameObject mouseTarget;
        static bool mouseHeld;
        static float fixedTime;

        public static readonly List<string> Errors = new List<string>();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void AddResource(string name, Object obj) => Resources.registered[name] = obj;
        public static void SetScreen(int width, int height) { Screen.w = width; Screen.h = height; }
        public static void Schedule(float realSeconds, Action action) => scheduled.Add((Time.unscaledTime + realSeconds, action));

        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.prefab = true;
            return go;
        }

        public static void LoadScene(string name)
        {
            foreach (var go in Engine.objects.Where(g => g.InScene && g.transform.parent == null && !g.dontDestroy).ToList())
                Engine.DestroyNow(go);
            SceneManagement.SceneManager.active = name;
            Engine.deferDepth++;
            try { scenes[name](); }
            finally { Engine.deferDepth--; }
            foreach (var go in Engine.objects.ToList())
                if (go.InScene && go.activeInHierarchy) Engine.Activate(go);
        }

        // Ends the scene objects and, unlike a real restart, keeps the hidden bridges (ads, tweens).
        public static void Reset()
        {
            foreach (var go in Engine.objects.Where(g => g.transform.parent == null && g.hideFlags != HideFlags.HideAndDontSave).ToList())
                Engine.DestroyNow(go);
            Engine.timers.Clear();
            Time.timeScale = 1;
            PlayerPrefs.Reload();
        }

        public static void Run(float seconds, float dt = 1 / 60f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
        }

        public static void Frame(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.down = Input.pending;
            Input.pending = new HashSet<KeyCode>();

            foreach (var s in scheduled.Where(s => s.at <= Time.unscaledTime).ToList()) { scheduled.Remove(s); Engine.Guard(s.action); }
            if (mouseHeld && mouseTarget) mouseTarget.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);

            foreach (var mb in Behaviours().Where(b => !b.started))
                if (mb.enabledOn && !mb.destroyed && mb.go.activeInHierarchy) { mb.started = true; Engine.Call(mb, "Start", null); }
            fixedTime += Time.deltaTime;
            // Only Physics2D is stepped here: scripts get no FixedUpdate message, unlike Unity.
            // Nothing caps the catch-up as Unity's Time.maximumDeltaTime does, so a single frame
            // of dt 1 with fixedDeltaTime 0.02 runs about 50 physics steps.
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                Engine.Guard(() => Physics2D.Step(Time.fixedDeltaTime));
            }

            SendToRunning("Update");
            Engine.RunTimers();
            Engine.RunCoroutines();
            SendToRunning("LateUpdate");
            Engine.EndOfFrame();
            Input.down.Clear();
            if (SceneManagement.SceneManager.pending != null)
            {
                string next = SceneManagement.SceneManager.pending;
                SceneManagement.SceneManager.pending = null;
                LoadScene(next);
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours() => Component.All<MonoBehaviour>();

        // A message to every started, enabled script on an active object, as the player loop sends it.
        static void SendToRunning(string message)
        {
            foreach (var mb in Behaviours())
                if (mb.started && mb.enabledOn && !mb.destroyed && mb.go.activeInHierarchy) Engine.Call(mb, message, null);
        }

        public static void PointerDown(Vector2 screen)
        {
            Input.mousePosition = screen;
            mouseHeld = true;
            EventSystem.HostPointerDown(screen);
            Camera cam = Camera.main;
            Collider2D hit = cam ? Physics2D.PointerHit(cam.ScreenToWorldPoint(screen)) : null;
            mouseTarget = hit ? hit.gameObject : null;
            if (mouseTarget) mouseTarget.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        }

        public static void PointerMove(Vector2 screen) => Input.mousePosition = screen;

        public static void PointerUp()
        {
            mouseHeld = false;
            EventSystem.HostPointerUp(Input.mousePosition);
            if (mouseTarget) mouseTarget.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            mouseTarget = null;
        }

        public static void Key(KeyCode key) => Input.pending.Add(key);

        public static GameObject Find(string nameOrPath, bool includeInactive = false) => GameObject.Find(nameOrPath, includeInactive);
        public static IEnumerable<GameObject> Roots =>
            Engine.objects.Where(g => g.InScene && g.transform.parent == null && g.hideFlags == HideFlags.None).ToList();
        public static IDictionary<string, object> Prefs => PlayerPrefs.Values;

        // A click on a Button, as a tap on it would give.
        public static void Click(GameObject button) => Engine.Guard(() => button.GetComponent<UnityEngine.UI.Button>()?.Press());

        public static void Quit()
        {
            foreach (var mb in Behaviours()) Engine.Call(mb, "OnApplicationPause", true);
            foreach (var mb in Behaviours()) Engine.Call(mb, "OnApplicationQuit", null);
            PlayerPrefs.Save();
        }
    }

    // The engine's bookkeeping: objects, activation, messages, timers, coroutines, destruction, copies.
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly HashSet<Object> toDestroy = new HashSet<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int componentCount, deferDepth;
        internal static bool Deferred => deferDepth > 0;

        internal class Timer { public float due, repeat; public Action action; public MonoBehaviour owner; }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                Host.Errors.Add(inner.ToString());
                Console.Error.WriteLine("Exception: " + inner);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; m == null && t != null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length == (arg == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        // Calls a script message by name; a returned IEnumerator runs as a coroutine, as Unity does.
        internal static bool Call(MonoBehaviour mb, string name, object arg, bool asCoroutine = true)
        {
            var m = FindMethod(mb.GetType(), name, arg);
            if (m == null) return false;
            Guard(() =>
            {
                var ps = m.GetParameters();
                object result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                if (asCoroutine && result is IEnumerator e && !(result is CustomYieldInstruction)) StartRoutine(mb, e, null);
            });
            return true;
        }

        internal static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            if (c is MonoBehaviour mb) Call(mb, "Awake", null);
            if (!(c is Behaviour b) || b.enabled) Enable(c);
        }

        internal static void Enable(Component c)
        {
            if (c.enabledOn || c.destroyed || !c.go.activeInHierarchy) return;
            c.enabledOn = true;
            if (c is MonoBehaviour mb) Call(mb, "OnEnable", null);
        }

        internal static void Disable(Component c)
        {
            if (!c.enabledOn) return;
            c.enabledOn = false;
            if (c is MonoBehaviour mb) Call(mb, "OnDisable", null);
        }

        internal static void Activate(GameObject go)
        {
            if (Deferred || !go.InScene) return;
            foreach (var c in go.components.ToList())
            {
                if (!go.activeInHierarchy) return;
                if (!c.awoken) Wake(c);
                else if (!(c is Behaviour b) || b.enabled) Enable(c);
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            if (Deferred || !go.InScene) return;
            foreach (var c in go.components.ToList())
            {
                Disable(c);
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void AddTimer(float delay, Action action, MonoBehaviour owner = null, float repeat = -1)
        {
            timers.Add(new Timer { due = Time.time + delay, action = action, owner = owner, repeat = repeat });
        }

        internal static void RunTimers()
        {
            foreach (var t in timers.Where(t => t.due <= Time.time).ToList())
            {
                if (!timers.Contains(t)) continue;
                if (t.owner is object && !t.owner) { timers.Remove(t); continue; }
                if (t.repeat > 0) t.due += t.repeat; else timers.Remove(t);
                Guard(t.action);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = name };
            if (!owner.go.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            owner.coroutines.Add(co);
            routines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more = false;
            Guard(() => more = co.routine.MoveNext());
            if (!more || co.done) { co.done = true; return; }
            object y = co.routine.Current;
            co.waitFor = y;
            co.waitUntil = y is WaitForSeconds w ? Time.time + w.seconds : y is WaitForSecondsRealtime r ? Time.unscaledTime + r.seconds : 0;
            co.stepFrame = Time.frameCount;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitFor)
            {
                case WaitForSeconds _: return Time.time >= co.waitUntil - 1e-5f;
                case WaitForSecondsRealtime _: return Time.unscaledTime >= co.waitUntil - 1e-5f;
                case Coroutine other: return other.done;
                case CustomYieldInstruction c: return !c.keepWaiting;
                default: return co.stepFrame < Time.frameCount;
            }
        }

        internal static void RunCoroutines()
        {
            foreach (var co in routines.ToList())
            {
                if (co.done || !co.owner || !co.owner.go.activeInHierarchy) co.done = true;
                else if (Ready(co)) Step(co);
                if (co.done) { routines.Remove(co); co.owner.coroutines.Remove(co); }
            }
        }

        internal static void MarkDestroy(Object obj) => toDestroy.Add(obj);

        internal static void EndOfFrame()
        {
            while (toDestroy.Count > 0)
            {
                var list = toDestroy.ToList();
                toDestroy.Clear();
                foreach (var o in list) if (o) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is Component c)
            {
                if (c is Transform) return;
                EndComponent(c);
                c.go.components.Remove(c);
                return;
            }
            var go = (GameObject)obj;
            foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            foreach (var comp in go.components.ToList()) EndComponent(comp);
            go.transform.parentTf?.children.Remove(go.transform);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void EndComponent(Component c)
        {
            if (c.destroyed) return;
            Disable(c);
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (c.awoken) Call(mb, "OnDestroy", null);
                timers.RemoveAll(t => t.owner == mb);
            }
            c.destroyed = true;
        }

        // Instantiate: copies the object tree with its components and serialized fields, pointing every
        // reference into the original at the matching part of the copy.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            deferDepth++;
            try
            {
                copy = CloneTree(src, map);
                copy.name = src.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
            }
            finally { deferDepth--; }
            if (!Deferred && copy.InScene && copy.activeInHierarchy) Activate(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.tag = src.tag; go.layer = src.layer; go.activeSelfValue = src.activeSelfValue;
            go.transform.CopyFrom(src.transform);
            if (src.transform is RectTransform r) ((RectTransform)go.transform).sizeDelta = r.sizeDelta;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var n = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n;
            }
            foreach (var child in src.transform.children.Where(ch => !ch.destroyed))
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentTf = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static readonly object Skip = new object();

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    object v = Remap(f.GetValue(from), f.FieldType, map);
                    if (v != Skip) f.SetValue(to, v);
                }
            }
        }

        static object Remap(object v, Type type, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is string || type.IsValueType || type.IsEnum) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), a.GetType().GetElementType(), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(Remap(item, type.GetGenericArguments()[0], map));
                return list;
            }
            var cloneFor = v.GetType().GetMethod("CloneFor", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (cloneFor != null)
                return cloneFor.Invoke(v, new object[] { new Func<Object, Object>(x => x != null && map.TryGetValue(x, out var y) ? y : x) });
            // A [Serializable] class instance is shared by reference between the original and the
            // copy, unlike Unity, which gives the copy its own instance. Other plain class
            // instances without CloneFor are skipped and keep whatever the new component set.
            return v.GetType().IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) ? v : Skip;
        }
    }
}
