// Stand-in for the Unity engine: the frame loop that the host runs, messages, coroutines, time,
// input, the application and scene loading.
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// The host's side of the stand-in: it registers scene builders, loads the first scene, sets
    /// input and runs frames. Nothing is drawn.
    /// </summary>
    public static partial class EngineHost
    {
        /// <summary>
        /// Game time of one frame at time scale 1.
        /// </summary>
        public const float FrameStep = 0.05f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<KeyValuePair<float, Object>> delayedDestroy = new List<KeyValuePair<float, Object>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static string activeScene = "";
        private static string pendingScene;

        public static bool quitRequested;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Loads the scene at once (a later load waits for the end of the frame).
        /// </summary>
        public static void StartScene(string name)
        {
            LoadNow(name);
        }

        internal static void RequestLoad(string name)
        {
            pendingScene = name;
        }

        private static void LoadNow(string name)
        {
            pendingScene = null;
            foreach (GameObject root in roots.ToList())
            {
                if (!root.keepOnLoad)
                {
                    root.DestroyTree(true);
                }
            }
            activeScene = name;
            Action build;
            if (scenes.TryGetValue(name, out build))
            {
                build();
            }
            else
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            }
        }

        /// <summary>
        /// Destroys every object, stops every coroutine and sets time and input back, so that a
        /// test starts clean. Registered scenes stay.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList())
            {
                root.DestroyTree(true);
            }
            roots.Clear();
            pendingDestroy.Clear();
            delayedDestroy.Clear();
            coroutines.Clear();
            pendingScene = null;
            activeScene = "";
            quitRequested = false;
            Time.Reset();
            Input.Clear();
        }

        /// <summary>
        /// Runs frames for that many seconds of the host's clock.
        /// </summary>
        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameStep);
            for (int i = 0; i < frames && !quitRequested; i++)
            {
                Frame();
            }
        }

        public static void PressKey(KeyCode key)
        {
            Input.down.Add(key);
        }

        public static void SetMouse(Vector3 position)
        {
            Input.mousePosition = position;
        }

        public static void PressMouse(int button)
        {
            Input.mouseDown.Add(button);
        }

        /// <summary>
        /// One frame: Start, triggers, OnMouseOver, Update, coroutines, LateUpdate, end-of-frame
        /// coroutines, then destruction and scene loading.
        /// </summary>
        public static void Frame()
        {
            Time.Advance(FrameStep);
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour b in live)
            {
                if (!b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            TriggerStep();
            MouseStep();
            foreach (MonoBehaviour b in live)
            {
                if (b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    Send(b, "Update");
                }
            }
            StepCoroutines(false);
            foreach (MonoBehaviour b in live)
            {
                if (b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    Send(b, "LateUpdate");
                }
            }
            StepCoroutines(true);
            foreach (KeyValuePair<float, Object> d in delayedDestroy.Where(d => d.Key <= Time.time).ToList())
            {
                delayedDestroy.Remove(d);
                Object.Destroy(d.Value);
            }
            while (pendingDestroy.Count > 0)
            {
                List<Object> batch = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    Object.DestroyImmediate(o);
                }
            }
            Input.Clear();
            if (pendingScene != null)
            {
                LoadNow(pendingScene);
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject root in roots.ToList())
            {
                foreach (Transform t in root.transform.Descendants())
                {
                    if (t.gameObject.activeInHierarchy)
                    {
                        list.AddRange(t.gameObject.components.OfType<MonoBehaviour>());
                    }
                }
            }
            return list;
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed)
                {
                    co.Stop();
                }
                else if (co.Ready(endOfFrame))
                {
                    co.Step();
                }
            }
        }

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go))
            {
                roots.Add(go);
            }
        }

        /// <summary>
        /// Awake once, then OnEnable for an enabled behaviour.
        /// </summary>
        internal static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                Enable(b);
            }
        }

        internal static void Enable(Behaviour b)
        {
            if (b != null && !b.enableSent)
            {
                b.enableSent = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (b != null && b.enableSent)
            {
                b.enableSent = false;
                Send(b, "OnDisable");
            }
        }

        /// <summary>
        /// A message method of any access level, on the class or its bases, as Unity finds them.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
            }
            methods[key] = found;
            return found;
        }

        /// <summary>
        /// Calls the message if the component has it. An exception is logged, as Unity does, and
        /// the frame goes on; a message that returns IEnumerator runs as a coroutine.
        /// </summary>
        internal static void Send(Component c, string message, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                IEnumerator routine = result as IEnumerator;
                MonoBehaviour mb = c as MonoBehaviour;
                if (routine != null && mb != null)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>
    /// A running routine with its stack of nested routines.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        private object waitFor;
        private float resumeAt;
        private bool atEndOfFrame;
        private int steppedFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFramePhase)
        {
            if (atEndOfFrame != endOfFramePhase || (steppedFrame == Time.frameCount && !atEndOfFrame))
            {
                return false;
            }
            Coroutine other = waitFor as Coroutine;
            CustomYieldInstruction custom = waitFor as CustomYieldInstruction;
            return Time.time >= resumeAt && (other == null || other.done) && (custom == null || !custom.keepWaiting);
        }

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            waitFor = null;
            atEndOfFrame = false;
            resumeAt = 0f;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is WaitForSeconds)
                {
                    resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                }
                atEndOfFrame = y is WaitForEndOfFrame;
                waitFor = y;
                return;
            }
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
            EngineHost.coroutines.Remove(this);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        /// <summary>
        /// The host's clock: frames run as fast as they can, so this is unscaled frame time.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }

        /// <summary>
        /// Every frame moves time by the same fixed step (FrameStep, passed in by Frame), whereas
        /// Unity's deltaTime is the measured length of each frame; timeScale scales time and
        /// deltaTime as it does in Unity, and the unscaled values ignore it.
        /// </summary>
        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }
    }

    /// <summary>
    /// The members are numbered from 0 in this order, unlike Unity's KeyCode, whose values follow
    /// character codes (Space is 32, A is 97, Alpha0 is 48), so casting a key to or from int gives
    /// other numbers here; many of Unity's keys are also absent.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete, UpArrow, DownArrow, RightArrow, LeftArrow,
        Home, End, PageUp, PageDown, Print, BackQuote, F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
    }

    /// <summary>
    /// Key and mouse state that the host sets for one frame: a key pressed is down, held and up
    /// within that frame.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<int> mouseDown = new HashSet<int>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
        /// <summary>
        /// As with the key reads above, this is true in the same frame as the press; in Unity,
        /// GetMouseButtonUp is true only in the frame the button is let go, which is later than the
        /// press.
        /// </summary>
        public static bool GetMouseButtonUp(int button) { return mouseDown.Contains(button); }

        internal static void Clear()
        {
            down.Clear();
            mouseDown.Clear();
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor
    }

    public enum NetworkReachability
    {
        NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        private static string persistentPath;

        /// <summary>
        /// The folder holding Resources/ and StreamingAssets/: the game's output folder.
        /// </summary>
        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        /// <summary>
        /// The user's data folder; a test or the host may point it elsewhere.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    persistentPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-player");
                }
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set { persistentPath = value; }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(Path.GetTempPath(), "unity-player-cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// The game is built for Windows, as its AssetBundles/Windows folder says.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        /// <summary>
        /// Fixed at false here, while Unity gives true when the game runs inside the editor; the
        /// three flags below are also fixed, whatever machine runs the game.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isWebPlayer { get { return false; } }
        public static bool isConsolePlatform { get { return false; } }

        /// <summary>
        /// This is always the local network here, while Unity reports the device's actual state,
        /// including NotReachable when it is offline.
        /// </summary>
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static string loadedLevelName
        {
            get { return EngineHost.activeScene; }
        }

        public static void LoadLevel(string name)
        {
            EngineHost.RequestLoad(name);
        }

        /// <summary>
        /// No renderer: the file is a blank one-pixel image.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGNgYGD4DwABBAEAwS2OUAAAAABJRU5ErkJggg=="));
        }

        public static void Quit()
        {
            // This only sets the flag that stops RunSeconds, and nothing is closed; Unity's Quit
            // shuts down the player and is ignored in the editor.
            EngineHost.quitRequested = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineHost.activeScene };
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestLoad(sceneName);
        }
    }
}
