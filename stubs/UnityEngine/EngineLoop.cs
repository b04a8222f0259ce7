// Stand-in for Unity 4's player loop and runtime: the simulated frame loop and scenes (EngineLoop, for the host
// and tests), Time, Application, Debug, Input and Screen. Frames are 1/60 s of simulated time; nothing waits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), Func<MonoBehaviour, object, object>> methods = new Dictionary<(Type, string), Func<MonoBehaviour, object, object>>();
        internal static int templateDepth, deferDepth;
        internal static string pendingLevel;
        static float fixedAccumulator;

        /// <summary>Debug.Log / LogWarning ("[warning] ...") / LogError ("[error] ...") lines and logged exceptions.</summary>
        public static event Action<string> Log;
        /// <summary>Exceptions thrown by game code inside messages and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested { get; set; }

        internal static void Write(string line) => Log?.Invoke(line);

        /// <summary>Destroys every object (no messages), clears time, input, physics, the Resources cache and Log
        /// subscribers; keeps registered scenes.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Kill(go);
            objects.Clear(); destroyQueue.Clear(); timedDestroys.Clear(); coroutines.Clear();
            pendingAwake.Clear(); startQueue.Clear(); Exceptions.Clear();
            templateDepth = deferDepth = 0;
            pendingLevel = null;
            fixedAccumulator = 0;
            Log = null;
            QuitRequested = false;
            Time.ResetClock();
            Input.Reset();
            Physics.Reset();
            // The generator is seeded with 0 on every reset, so each run draws the same numbers;
            // Unity seeds its random generator differently at each start.
            Random.rng = new System.Random(0);
            Application.loadedLevelName = "";
            AudioSource.ClipsPlayedAtPoint.Clear();
            Resources.ClearCache();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Loads a registered scene now: destroys all objects not kept by DontDestroyOnLoad, builds the scene
        /// (Awake/OnEnable after the builder returns), Start comes before the next Update.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
                throw new InvalidOperationException("Scene '" + name + "' is not registered");
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.tr.par == null && !go.dontDestroy) DestroyNow(go);
            objects.RemoveAll(o => o.destroyed);
            Application.loadedLevelName = name;
            BeginDefer();
            try { build(); }
            finally { EndDefer(); }
        }

        /// <summary>The placeholder fill (Serial) on every component under root.</summary>
        public static void Fill(GameObject root) => Serial.Fill(root);

        /// <summary>Runs frames for that much unscaled time (60 frames a second); stops early on Quit.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60f);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>One frame: input, Start, FixedUpdate + physics steps, Update, coroutines, LateUpdate, destroys, level load.</summary>
        public static void Step()
        {
            Time.Advance();
            Input.NextFrame();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixed = true;
                try
                {
                    Broadcast("FixedUpdate", true);
                    Physics.Simulate(Time.fixedDeltaTime);
                }
                finally { Time.inFixed = false; }
            }
            Broadcast("Update", true);
            RunCoroutines();
            Broadcast("LateUpdate", true);
            EndOfFrame();
        }

        /// <summary>OnApplicationPause(paused) then OnApplicationFocus(!paused) to every active behaviour.</summary>
        public static void SendApplicationPause(bool paused)
        {
            Broadcast("OnApplicationPause", false, paused);
            Broadcast("OnApplicationFocus", false, !paused);
        }

        public static List<GameObject> AllObjects() => objects.Where(o => !o.destroyed).ToList();
        /// <summary>First GameObject active in the scene with that name.</summary>
        public static GameObject Find(string name) =>
            objects.FirstOrDefault(o => !o.destroyed && o.activeInHierarchy && o.name == name);
        /// <summary>Every component of type T in the scene (inactive objects too if asked).</summary>
        public static List<T> FindAll<T>(bool includeInactive = false) where T : Component =>
            objects.Where(o => !o.destroyed && (includeInactive || o.activeInHierarchy))
                .SelectMany(o => o.comps.OfType<T>()).Where(c => !c.destroyed).ToList();

        // ---- messages ----
        // A message of a behaviour type, compiled once: (behaviour, argument) -> result. Null if the type has none.
        internal static Func<MonoBehaviour, object, object> Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var call)) return call;
            MethodInfo m = null;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
            if (m != null)
            {
                ParameterExpression target = Expression.Parameter(typeof(MonoBehaviour)), arg = Expression.Parameter(typeof(object));
                ParameterInfo[] ps = m.GetParameters();
                Expression body = Expression.Call(Expression.Convert(target, m.DeclaringType), m,
                    ps.Select(p => (Expression)Expression.Convert(
                        Expression.Call(typeof(EngineLoop).GetMethod(nameof(Coerce), BindingFlags.Static | BindingFlags.NonPublic), arg, Expression.Constant(p.ParameterType)),
                        p.ParameterType)));
                body = m.ReturnType == typeof(void) ? Expression.Block(body, Expression.Constant(null)) : Expression.Convert(body, typeof(object));
                call = Expression.Lambda<Func<MonoBehaviour, object, object>>(body, target, arg).Compile();
            }
            return methods[(type, name)] = call;
        }

        // A message argument as the parameter's type (a missing one is the default; numbers and names convert).
        static object Coerce(object a, Type t)
        {
            if (a == null || t.IsInstanceOfType(a)) return a ?? (t.IsValueType ? Activator.CreateInstance(t) : null);
            if (t.IsEnum) return a is string s ? Enum.Parse(t, s, true) : Enum.ToObject(t, a);
            if (a is IConvertible && (t.IsPrimitive || t == typeof(string))) return System.Convert.ChangeType(a, t, System.Globalization.CultureInfo.InvariantCulture);
            return a;
        }

        // Calls a message if the behaviour has it; returns whether it had it. Exceptions are logged, as Unity does.
        internal static bool Send(MonoBehaviour mb, string name, object arg = null)
        {
            var call = Method(mb.GetType(), name);
            if (call == null) return false;
            try
            {
                object r = call(mb, arg);
                if (r is IEnumerator e && !mb.destroyed && mb.go.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (Exception ex) { Report(ex); }
            return true;
        }

        internal static void Report(Exception ex)
        {
            Exceptions.Add(ex);
            string at = ex.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? "";
            Write("[exception] " + ex.GetType().Name + ": " + ex.Message + " " + at);
        }

        internal static void SendMessage(GameObject go, string name, object arg, bool hasArg)
        {
            bool any = false;
            if (go.activeInHierarchy)   // messages are not sent to inactive objects
                foreach (Component c in go.comps.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed) any |= Send(mb, name, arg);
            if (!any) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // Objects made during the broadcast wait for the next one, as in Unity.
        static void Broadcast(string name, bool startedOnly, object arg = null)
        {
            int count = objects.Count;
            for (int i = 0; i < count && i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if (go.destroyed || !go.activeInHierarchy) continue;
                List<Component> comps = go.comps;
                for (int j = 0; j < comps.Count; j++)
                    if (comps[j] is MonoBehaviour mb && !mb.destroyed && mb.m_Enabled && mb.awoken && (mb.started || !startedOnly)
                        && Method(mb.GetType(), name) != null && go.activeInHierarchy)
                        Send(mb, name, arg);
            }
        }

        // ---- life cycle ----
        internal static void BeginDefer() => deferDepth++;
        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            while (pendingAwake.Count > 0)
            {
                MonoBehaviour[] batch = pendingAwake.ToArray();
                pendingAwake.Clear();
                foreach (MonoBehaviour mb in batch) Wake(mb);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.go.template || !(c is MonoBehaviour mb)) return;
            if (deferDepth > 0) pendingAwake.Add(mb);
            else Wake(mb);
        }

        internal static void Defer(MonoBehaviour mb) => pendingAwake.Add(mb);

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.awoken || !mb.go.activeInHierarchy) return;
            mb.awoken = true;
            Send(mb, "Awake");
            if (mb.m_Enabled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                Send(mb, "OnEnable");
                QueueStart(mb);
            }
        }

        internal static void QueueStart(MonoBehaviour mb)
        {
            if (mb.started || mb.startQueued) return;
            mb.startQueued = true;
            startQueue.Add(mb);
        }

        static void RunStarts()
        {
            for (int round = 0; round < 20 && startQueue.Count > 0; round++)
            {
                MonoBehaviour[] batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started || !mb.m_Enabled || !mb.go.activeInHierarchy) continue;
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
        }

        // go's activeInHierarchy changed to nowActive: OnEnable/Awake or OnDisable down the hierarchy.
        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (go.template) return;
            foreach (Component c in go.comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (nowActive)
                {
                    if (!go.activeInHierarchy) break;
                    if (!mb.awoken)
                    {
                        if (deferDepth > 0) pendingAwake.Add(mb);
                        else Wake(mb);
                    }
                    else if (mb.m_Enabled) { Send(mb, "OnEnable"); QueueStart(mb); }
                }
                else
                {
                    if (mb.awoken && mb.m_Enabled) Send(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.tr.kids.ToArray())
                if (child.go.activeFlag && !child.go.destroyed) ActivationChanged(child.go, nowActive);
        }

        // ---- coroutines ----
        static PropertyInfo isDoneProperty;

        internal static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            try
            {
                if (co.done || !co.routine.MoveNext()) { Finish(co); return; }
            }
            catch (Exception ex) { Report(ex); Finish(co); return; }
            co.wait = co.routine.Current;
            if (co.wait is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            object w = co.wait;
            if (w is WaitForSeconds) return Time.time >= co.waitUntil - 1e-5f;
            if (w is Coroutine inner) return inner.done;
            if (w != null && w.GetType().Name == "WWW")
            {
                isDoneProperty ??= w.GetType().GetProperty("isDone");
                return isDoneProperty == null || (bool)isDoneProperty.GetValue(w);
            }
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.lastFrame >= Time.frameCount) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- destruction and scene switch ----
        static void EndOfFrame()
        {
            for (int i = 0; i < timedDestroys.Count; i++)
                if (Time.time >= timedDestroys[i].Value - 1e-5f) { destroyQueue.Add(timedDestroys[i].Key); timedDestroys.RemoveAt(i--); }
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            objects.RemoveAll(o => o.destroyed);
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed) return;
            if (o is GameObject go)
            {
                var all = new List<GameObject>();
                Subtree(go, all);
                foreach (GameObject g in all)
                    if (g.activeInHierarchy)
                        foreach (Component c in g.comps.ToArray())
                            if (c is MonoBehaviour mb && mb.awoken && mb.m_Enabled && !mb.destroyed) Send(mb, "OnDisable");
                foreach (GameObject g in all)
                    foreach (Component c in g.comps.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
                go.tr.par?.kids.Remove(go.tr);
                go.tr.par = null;
                foreach (GameObject g in all) Kill(g);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.m_Enabled && mb.go.activeInHierarchy) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
                if (c is MonoBehaviour m) m.StopAllCoroutines();
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
            else if (!(o is Component)) o.destroyed = true;
        }

        static void Subtree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform t in go.tr.kids) Subtree(t.go, all);
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.comps)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
        }

        internal static Camera FindMainCamera()
        {
            Camera first = null;
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.comps)
                    if (c is Camera cam && !cam.destroyed && cam.m_Enabled)
                    {
                        if (go.tag == "MainCamera") return cam;
                        // Unlike Unity's Camera.main, which gives null when no enabled camera is
                        // tagged MainCamera, this falls back to the first enabled camera met in
                        // object order.
                        first ??= cam;
                    }
            }
            return first;
        }
    }

    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;
        internal static bool inFixed;
        static float scale = 1f;

        /// <summary>
        /// Every frame counts as exactly 1/60 s times timeScale, whereas Unity measures how long
        /// the last frame really took; inside FixedUpdate it gives fixedDeltaTime, as Unity does.
        /// </summary>
        public static float deltaTime => inFixed ? fixedDeltaTime : FrameSeconds * scale;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            // Real time also steps a fixed 1/60 s per frame instead of following the wall clock,
            // so with timeScale 0.5 after 60 frames time is 0.5 and realtimeSinceStartup is 1.
            realtimeSinceStartup += FrameSeconds;
            time += FrameSeconds * scale;
        }

        internal static void ResetClock()
        {
            time = realtimeSinceStartup = 0;
            frameCount = 0;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            inFixed = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => EngineLoop.Write(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => EngineLoop.Write("[warning] " + message);
        public static void LogError(object message) => EngineLoop.Write("[error] " + message);
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        // Unity 4: the switch happens at the end of the frame.
        public static void LoadLevel(string name) => EngineLoop.pendingLevel = name;
        /// <summary>
        /// Only sets the flag that Run checks before each frame; Unity closes the player, and
        /// ignores the call in the editor.
        /// </summary>
        public static void Quit() => EngineLoop.QuitRequested = true;
        public static NetworkReachability internetReachability =>
            EngineSettings.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        /// <summary>
        /// Stored only: the frame loop never reads it, whereas Unity limits the frame rate with it.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(EngineSettings.PersistentDataPath);
                return EngineSettings.PersistentDataPath;
            }
        }
        /// <summary>
        /// Always LinuxPlayer, whatever the host; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7,
        IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    // The tk2d camera's native resolution.
    public static class Screen
    {
        /// <summary>
        /// Fixed values; Unity reports the device's display dpi and the current screen size in
        /// pixels.
        /// </summary>
        public static float dpi => 320f;
        public static int width => 1280;
        public static int height => 720;
    }

    // ---- input: fed by the host/tests, seen by the game from the next frame on ----
    public static class Input
    {
        static Vector3 pos, nextPos;
        static bool button, wasButton, nextButton;
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        // No touches here: the host and tests drive the mouse.
        static readonly Touch[] current = new Touch[0];

        /// <summary>Mouse position in screen pixels and left button state, from the next frame on (kept until changed).</summary>
        public static void SetMouse(Vector3 screenPos, bool buttonDown) { nextPos = screenPos; nextButton = buttonDown; }
        /// <summary>The key is down during the next frame only.</summary>
        public static void PressKey(KeyCode key) => nextKeys.Add(key);

        internal static void NextFrame()
        {
            wasButton = button; button = nextButton; pos = nextPos;
            keys = nextKeys; nextKeys = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            pos = nextPos = Vector3.zero;
            button = wasButton = nextButton = false;
            keys.Clear(); nextKeys.Clear();
        }

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Only the left button (0) is tracked and any other number gives false, whereas Unity also
        /// reports the right (1) and middle (2) buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Input.button && !wasButton;
        public static bool GetMouseButton(int button) => button == 0 && Input.button;
        public static Vector3 mousePosition => pos;
        /// <summary>
        /// Always 0, since no touches are ever stored; Unity reports the real touches on touch
        /// devices.
        /// </summary>
        public static int touchCount => current.Length;
        public static Touch GetTouch(int index) => current[index];
        public static Touch[] touches => (Touch[])current.Clone();
    }

    /// <summary>
    /// Only None and Escape exist, so no other key can be pressed or asked about; Unity's KeyCode
    /// lists every key.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        int m_FingerId;
        Vector2 m_Position;
        TouchPhase m_Phase;
        public int fingerId => m_FingerId;
        public Vector2 position => m_Position;
        public TouchPhase phase => m_Phase;
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
}
