// Stand-in for the Unity player: the host API and the simulated frame loop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine.Hosting
{
    /// <summary>Drives the simulated engine: registration of scenes and prefabs, frames, reset.</summary>
    public static partial class Engine
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, string> sceneNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, List<string>> SpriteFolders = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, Object> LoadedAssets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<Func<bool>> busyChecks = new List<Func<bool>>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<AsyncOperation> sceneOps = new List<AsyncOperation>();
        private static string pendingScene;
        private static string activeScene = string.Empty;

        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<GameObject> AssetRoots = new List<GameObject>();
        internal static int BuildingAsset;
        /// <summary>True inside Step until the end-of-frame coroutines run.</summary>
        internal static bool EndOfFrameAhead;
        internal static int FrameCount;
        internal static double Now;
        internal static double RealNow;
        internal static float TimeScale = 1f;
        internal static float DeltaTime;
        internal static float UnscaledDeltaTime;
        internal static bool InFixedStep;
        internal const float FixedDeltaTime = 0.02f;
        private static double fixedAccumulator;
        internal static HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> KeysBefore = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysPending = new HashSet<KeyCode>();

        /// <summary>Folder for PlayerPrefs.json.</summary>
        public static string DataPath { get; set; }

        /// <summary>Folders searched in order for text assets (Resources.Load of "name" finds name.json/.txt/.bytes...).</summary>
        public static List<string> ResourceFolders { get; } = new List<string>();

        /// <summary>Simulated seconds per frame.</summary>
        internal const float FrameTime = 1f / 30f;

        internal const int RandomSeed = 12345;

        public static Action<string> LogSink { get; set; } = line => Console.Error.WriteLine(line);

        public static bool QuitRequested { get; internal set; }

        public static List<string> OpenedUrls { get; } = new List<string>();

        /// <summary>The thread that runs Step (recorded on the first Step or Reset).</summary>
        public static int MainThreadId { get; private set; }

        /// <summary>Raised by Reset so that plugins clear their statics.</summary>
        public static event Action Resetting;

        public static string ActiveScene { get { return activeScene; } }

        /// <summary>Scene and DontDestroyOnLoad roots, in creation order.</summary>
        public static IEnumerable<GameObject> RootObjects
        {
            get { return Roots.FindAll(g => !g.destroyed); }
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
            sceneNames[name] = name;
        }

        /// <summary>Builder of the prefab asset returned by Resources.Load(path); built once, kept outside any scene.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build) { Prefabs[path] = build; }

        /// <summary>Placeholder sprites found by Resources.LoadAll(folder) and Resources.Load(folder/name, typeof(Sprite)).</summary>
        public static void RegisterSprites(string folder, params string[] names)
        {
            if (!SpriteFolders.TryGetValue(folder, out List<string> list)) SpriteFolders[folder] = list = new List<string>();
            foreach (string n in names)
            {
                if (!list.Contains(n)) list.Add(n);
            }
        }

        /// <summary>A check that returns true while background work is in flight; Step waits for it.</summary>
        public static void RegisterBusyCheck(Func<bool> isBusy)
        {
            lock (sync) busyChecks.Add(isBusy);
        }

        /// <summary>Loads the scene at the end of the current (or next) frame.</summary>
        public static void LoadScene(string name) { pendingScene = name; }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation(false) { sceneName = name };
            sceneOps.Add(op);
            return op;
        }

        public static void PressKey(KeyCode key) { keysPending.Add(key); }

        public static void SendApplicationFocus(bool focused)
        {
            foreach (MonoBehaviour mb in Live.ToArray())
            {
                if (!mb.destroyed && mb.onEnabled) Call(mb, mb.info.OnApplicationFocus, focused);
            }
        }

        /// <summary>Runs frames until that much simulated (unscaled) time has passed.</summary>
        public static void Run(float seconds)
        {
            double end = RealNow + seconds - 1e-6;
            while (RealNow < end) Step();
        }

        /// <summary>Checks the condition before each frame; false when maxSeconds of simulated time pass first.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = RealNow + maxSeconds - 1e-6;
            while (true)
            {
                if (condition()) return true;
                if (RealNow >= end) return false;
                Step();
            }
        }

        /// <summary>One frame: wait for background work, clock, FixedUpdate, Start, Update, coroutines and
        /// Invokes, LateUpdate, end-of-frame coroutines, pending destroys, pending scene load.</summary>
        public static void Step()
        {
            if (MainThreadId == 0) MainThreadId = Environment.CurrentManagedThreadId;
            WaitWhileBusy();

            FrameCount++;
            UnscaledDeltaTime = FrameTime;
            DeltaTime = FrameTime * TimeScale;
            Now += DeltaTime;
            RealNow += FrameTime;
            KeysBefore = KeysDown;
            KeysDown = keysPending;
            keysPending = new HashSet<KeyCode>();
            Live.RemoveAll(b => b.destroyed);

            EndOfFrameAhead = true;
            fixedAccumulator += DeltaTime;
            for (int n = 0; fixedAccumulator >= FixedDeltaTime - 1e-7 && n < 50; n++)
            {
                fixedAccumulator -= FixedDeltaTime;
                InFixedStep = true;
                RunScripts(s => s.FixedUpdate);
                InFixedStep = false;
            }
            RunStarts();
            RunScripts(s => s.Update);
            ResumeCoroutines();
            RunInvokes();
            RunScripts(s => s.LateUpdate);
            EndOfFrameAhead = false;
            ResumeEndOfFrame();
            RunDestroys();
            RunSceneLoads();
        }

        /// <summary>Destroys everything (DontDestroyOnLoad objects and prefab assets too) and clears scene, clock,
        /// keys, invokes, coroutines, URLs, the quit flag and the prefs cache; reseeds Random; raises Resetting.
        /// Registered builders, sprites, busy checks and folders stay.</summary>
        public static void Reset()
        {
            MainThreadId = Environment.CurrentManagedThreadId;
            foreach (GameObject root in Roots.ToArray()) DestroyGameObject(root);
            foreach (GameObject root in AssetRoots.ToArray())
            {
                foreach (Transform t in root.transform.Subtree())
                {
                    foreach (Component c in t.go.components) c.destroyed = true;
                    t.go.destroyed = true;
                }
            }
            Roots.Clear();
            AssetRoots.Clear();
            LoadedAssets.Clear();
            Live.Clear();
            startQueue.Clear();
            routines.Clear();
            invokes.Clear();
            deferred.Clear();
            pendingDestroy.Clear();
            sceneOps.Clear();
            DeferDepth = 0;
            BuildingAsset = 0;
            pendingScene = null;
            activeScene = string.Empty;
            EndOfFrameAhead = false;
            FrameCount = 0;
            Now = RealNow = fixedAccumulator = 0;
            TimeScale = 1f;
            DeltaTime = UnscaledDeltaTime = 0f;
            KeysDown = new HashSet<KeyCode>();
            KeysBefore = new HashSet<KeyCode>();
            keysPending = new HashSet<KeyCode>();
            OpenedUrls.Clear();
            QuitRequested = false;
            PlayerPrefs.ClearCache();
            Random.InitState(RandomSeed);
            Resetting?.Invoke();
        }

        internal static void Log(string level, string message)
        {
            Action<string> sink = LogSink;
            if (sink == null) return;
            lock (sync) sink("[" + level + "] " + message);
        }

        internal static void AddRoot(GameObject go)
        {
            (go.asset ? AssetRoots : Roots).Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (!Roots.Remove(go)) AssetRoots.Remove(go);
        }

        private static void WaitWhileBusy()
        {
            Stopwatch watch = null;
            while (IsBusy())
            {
                watch ??= Stopwatch.StartNew();
                if (watch.Elapsed.TotalSeconds > 30)
                {
                    Debug.LogError("Background work is still busy after 30 s; the frame goes on");
                    return;
                }
                Thread.Sleep(1);
            }
        }

        private static bool IsBusy()
        {
            Func<bool>[] checks;
            lock (sync) checks = busyChecks.ToArray();
            foreach (Func<bool> check in checks)
            {
                try
                {
                    if (check()) return true;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return false;
        }

        internal static void ScheduleDestroy(Object obj) { pendingDestroy.Add(obj); }

        /// <summary>Destroys what was scheduled, and what OnDestroy schedules in turn (up to 10 rounds).</summary>
        private static void RunDestroys()
        {
            for (int round = 0; round < 10 && pendingDestroy.Count > 0; round++)
            {
                Object[] due = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            List<Transform> all = go.transform.Subtree();
            foreach (Transform t in all)
            {
                foreach (Component c in t.go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.onEnabled && !mb.destroyed)
                    {
                        mb.onEnabled = false;
                        Call(mb, mb.info.OnDisable);
                    }
                }
            }
            foreach (Transform t in all)
            {
                foreach (Component c in t.go.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (c is MonoBehaviour mb) Retire(mb);
                    c.destroyed = true;
                }
                t.go.destroyed = true;
            }
            if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            else RemoveRoot(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, mb.info.OnDisable);
                }
                if (mb.destroyed) return;
                Retire(mb);
            }
            c.destroyed = true;
            c.go.components.Remove(c);
        }

        /// <summary>Stops what runs for a behaviour that goes away, then sends OnDestroy if it was awake.</summary>
        private static void Retire(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            CancelInvoke(mb, null);
            if (mb.awoken) Call(mb, mb.info.OnDestroy);
        }

        private static void RunSceneLoads()
        {
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
            }
            foreach (AsyncOperation op in sceneOps.ToArray())
            {
                if (op.progressValue < 0.9f)
                {
                    op.progressValue = Math.Min(0.9f, op.progressValue + 0.3f);
                }
                else if (op.allowSceneActivation)
                {
                    sceneOps.Remove(op);
                    LoadSceneNow(op.sceneName);
                    op.progressValue = 1f;
                    op.done = true;
                }
            }
        }

        private static void LoadSceneNow(string name)
        {
            if (name == null || !scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            foreach (GameObject root in Roots.ToArray())
            {
                if (!root.dontDestroy) DestroyGameObject(root);
            }
            activeScene = sceneNames[name];
            Build(build);
        }

        /// <summary>Runs a builder with awakening deferred until the whole hierarchy exists.</summary>
        internal static void Build(Action build)
        {
            DeferDepth++;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                EndDefer();
            }
        }
    }
}
