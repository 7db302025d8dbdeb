// Stand-in for the Unity engine's player loop (frames, messages, coroutines, triggers, scene loads),
// with Time, Input, Coroutine, WaitForSeconds, WWW, AsyncOperation and SceneManager. Not Unity's code.
// EngineHost is the host's side: it registers scenes, runs frames and presses keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<Coroutine> routines = new List<Coroutine>();
        static List<(MonoBehaviour owner, string method, float next, float rate)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static HashSet<(BoxCollider trigger, GameObject other)> inside = new HashSet<(BoxCollider, GameObject)>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly List<string> labels = new List<string>();
        internal static string pendingScene;
        internal static AsyncOperation pendingLoad;
        internal static int frameCount;
        static bool loading;

        /// <summary>Where the engine's lines go: Debug.Log and opened URLs.</summary>
        public static Action<string> Print = Console.WriteLine;
        public static bool QuitRequested { get; internal set; }
        /// <summary>The GUI labels of the last frame.</summary>
        public static IReadOnlyList<string> Labels => labels;
        /// <summary>Every object of the loaded scenes, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(g => g);

        public static void Register(string scene, Action build) => scenes[scene] = build;

        /// <summary>Loads PlayerPrefs from a file and writes them there on each change.</summary>
        public static void UsePrefsFile(string path) => PlayerPrefs.Load(path);

        /// <summary>Presses a key for the next frame.</summary>
        public static void Press(KeyCode key) => keys.Add(key);

        /// <summary>Takes an object and its children out of the scene, as an asset to Instantiate from.</summary>
        public static GameObject Prefab(GameObject g)
        {
            foreach (Transform t in g.transform.Subtree())
            {
                t.gameObject.inScene = false;
                objects.Remove(t.gameObject);
                components.RemoveAll(c => c.gameObject == t.gameObject);
            }
            return g;
        }

        /// <summary>Forgets every object, routine, saved value and setting (a new start, for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList())
                Kill(g);
            routines.Clear(); invokes.Clear(); inside.Clear(); doomed.Clear(); keys.Clear(); labels.Clear();
            pendingScene = null; pendingLoad = null; QuitRequested = false;
            Time.timeScale = 1; Time.deltaTime = Time.realtimeSinceStartup = Time.time = 0;
            PlayerPrefs.Reset();
            QualitySettings.SetQualityLevel(0);
            AudioListener.volume = 1;
        }

        public static void Frame(float seconds)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += seconds;

            if (pendingScene != null || pendingLoad != null && pendingLoad.allowSceneActivation)
                Load();
            foreach (MonoBehaviour b in Live(false))
            {
                b.started = true;
                Send(b, "Start");
            }
            Triggers();
            Broadcast("Update");
            for (int i = 0; i < routines.Count; i++)
                if (routines[i].owner && routines[i].owner.gameObject.activeInHierarchy && routines[i].Ready())
                    routines[i].Step();
            routines.RemoveAll(r => r.done || !r.owner || !r.owner.gameObject.activeInHierarchy);
            RunInvokes();
            Broadcast("LateUpdate");
            labels.Clear();
            Broadcast("OnGUI");
            // Unity calls OnDrawGizmos only in the editor's views, while this host calls it every
            // frame.
            Broadcast("OnDrawGizmos");
            foreach (GameObject g in doomed.ToList())
                Kill(g);
            doomed.Clear();
            keys.Clear();
        }

        static void Load()
        {
            string scene = pendingScene ?? pendingLoad.scene;
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.kept).ToList())
                Kill(g);
            loading = true;
            scenes[scene]();
            loading = false;
            if (pendingLoad != null)
            {
                pendingLoad.progress = 1;
                pendingLoad.isDone = true;
            }
            pendingScene = null;
            pendingLoad = null;
            WakeUp();
        }

        /// <summary>Enabled behaviours of live active objects, started ones or those still to start.</summary>
        static IEnumerable<MonoBehaviour> Live(bool started) =>
            components.OfType<MonoBehaviour>().ToList().Where(b => b && b.started == started && b.enabled && b.awoken
                && !b.gameObject.doomed && b.gameObject.activeInHierarchy);

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Live(true))
                Send(b, message);
        }

        internal static void WakeUp()
        {
            // While a scene's build method runs, Awake waits until the whole scene exists. Unity
            // calls Awake at once when a component is added at run time.
            if (loading)
                return;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                if (!b.awoken && b && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            if (!methods.TryGetValue((b.GetType(), message), out MethodInfo m))
                methods[(b.GetType(), message)] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || !b)
                return;
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Error(e.InnerException); }
        }

        /// <summary>Prints an exception as its type and message.</summary>
        public static void Error(Exception e) => Print(e.GetType().Name + ": " + e.Message);

        static void Triggers()
        {
            var colliders = components.OfType<Collider>().Where(c => c && c.gameObject.activeInHierarchy).ToList();
            var now = new HashSet<(BoxCollider, GameObject)>();
            // Only the other object's pivot point is tested, its own collider's size is ignored,
            // and no Rigidbody is needed. Unity tests the shapes and needs a Rigidbody on one
            // side.
            foreach (BoxCollider t in colliders.OfType<BoxCollider>().Where(b => b.isTrigger))
                foreach (GameObject other in colliders.Select(c => c.gameObject).Distinct())
                    if (other != t.gameObject && t.Contains(other.transform.position))
                        now.Add((t, other));
            foreach (var (t, other) in now.Except(inside).ToList())
                Notify(t, other, "OnTriggerEnter");
            foreach (var (t, other) in inside.Except(now).ToList())
                Notify(t, other, "OnTriggerExit");
            inside = now;
        }

        static void Notify(BoxCollider trigger, GameObject other, string message)
        {
            if (!trigger || !other)
                return;
            // Only enabled behaviours get the message here, while Unity sends trigger messages to
            // disabled MonoBehaviours too.
            foreach (Collider c in other.GetComponents<Collider>())
                foreach (MonoBehaviour b in trigger.GetComponents<MonoBehaviour>().Where(b => b.enabled && b.gameObject.activeInHierarchy))
                    Send(b, message, c);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            c.Step();
            if (!c.done)
                routines.Add(c);
            return c;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float rate) =>
            invokes.Add((owner, method, Time.time + time, rate));

        static void RunInvokes()
        {
            invokes.RemoveAll(i => !i.owner);
            for (int i = 0; i < invokes.Count; i++)
                while (invokes[i].owner && invokes[i].next <= Time.time && invokes[i].owner.gameObject.activeInHierarchy)
                {
                    invokes[i] = (invokes[i].owner, invokes[i].method, invokes[i].next + invokes[i].rate, invokes[i].rate);
                    Send(invokes[i].owner, invokes[i].method);
                }
        }

        /// <summary>Destroys an object at the end of the frame.</summary>
        internal static void Destroy(Object o)
        {
            // Takes GameObjects only: a component passed here throws InvalidCastException, where
            // Unity's Destroy removes just that component.
            var g = (GameObject)o;
            g.doomed = true;
            doomed.Add(g);
        }

        static void Kill(GameObject g)
        {
            foreach (Transform child in g.transform.children.ToList())
                Kill(child.gameObject);
            g.transform.Attach(null);
            g.destroyed = true;
            foreach (Component c in g.components)
                c.destroyed = true;
            objects.Remove(g);
            components.RemoveAll(c => c.gameObject == g);
        }

        /// <summary>Copies an object with its children and components, each copy with its own state.</summary>
        internal static GameObject Copy(GameObject original)
        {
            // The copy keeps the original's name, unlike Unity's Instantiate, which adds (Clone).
            var g = new GameObject(original.name) { tag = original.tag, active = original.active };
            g.components.Clear();
            components.Remove(g.transform);
            foreach (Component c in original.components)
                g.Add(c.Clone());
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject).transform.Attach(g.transform);
            return g;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        internal static float time;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => EngineHost.keys.Contains(key);
    }

    /// <summary>
    /// Only Escape exists here, so a key command naming any other key fails in Enum.Parse. Unity's
    /// KeyCode lists every key.
    /// </summary>
    public enum KeyCode { Escape }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object current;
        int frame;
        float until;

        /// <summary>
        /// Any other yielded value, a bare IEnumerator included, resumes on the next frame. Unity
        /// runs a yielded IEnumerator as a nested coroutine.
        /// </summary>
        internal bool Ready() => current switch
        {
            WaitForSeconds => Time.time >= until,
            Coroutine c => c.done,
            _ => frame < EngineHost.frameCount,
        };

        internal void Step()
        {
            try { done = !routine.MoveNext(); }
            catch (Exception e) { done = true; EngineHost.Error(e); }
            if (done)
                return;
            current = routine.Current;
            frame = EngineHost.frameCount;
            if (current is WaitForSeconds w)
                until = Time.time + w.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// A real HTTP GET, made at once so that a run repeats. The environment variable WWW_HOST, when
    /// set, replaces the URL's scheme and host.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public WWW(string url)
        {
            string host = Environment.GetEnvironmentVariable("WWW_HOST");
            if (!string.IsNullOrEmpty(host))
                url = host.TrimEnd('/') + new Uri(url).PathAndQuery;
            // A failure, such as a 10-second timeout, leaves text empty. This stub has no error
            // property as Unity's WWW does.
            try { text = client.GetStringAsync(url).Result; }
            catch (Exception) { text = ""; }
        }

        public string text { get; }
    }

    public class AsyncOperation
    {
        internal string scene;
        public bool allowSceneActivation = true;
        /// <summary>
        /// Starts at 0.9, whereas Unity's progress rises from 0 and holds at 0.9 while
        /// allowSceneActivation is false.
        /// </summary>
        public float progress { get; internal set; } = 0.9f;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => EngineHost.pendingScene = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName) =>
            EngineHost.pendingLoad = new AsyncOperation { scene = sceneName };
    }
}
