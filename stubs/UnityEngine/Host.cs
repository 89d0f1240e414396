// Stand-in for Unity's scene manager, and Host: the one class of the stand-in that Unity does not have.
// Host is what the Unity player does: it registers scene builders, loads the first scene, runs frames
// (Start, Update, coroutines, Invoke, tweens, 2D triggers, scene loads) and takes input and screen size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// A Scene here carries only its name; Unity's Scene also has members such as buildIndex and
    /// isLoaded.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string activeScene = "";
        internal static string pendingLoad;
        internal static readonly List<AsyncOperation> pendingAsync = new List<AsyncOperation>();

        public static Scene GetActiveScene() => new Scene { name = activeScene };
        public static void LoadScene(string sceneName) => pendingLoad = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            pendingAsync.Add(op);
            return op;
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SceneManagement;

    /// <summary>
    /// This AsyncOperation has no progress or isDone. The scene loads in one step at the end of a
    /// frame once allowSceneActivation is true, and priority is never read.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public bool allowSceneActivation = true;
        public int priority;
    }


    public static class Host
    {
        public const float DeltaTime = 1f / 30f;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static bool building, quitRequested, pointerOverUI;
        internal static Action<float> tweens;
        public static readonly List<string> log = new List<string>();

        public static bool QuitRequested => quitRequested;
        internal static void Log(string line) => log.Add(line);

        public static void Reset(string dataPath, string resourcesFolder)
        {
            foreach (var go in GameObject.all.ToList()) go.DestroyTree();
            GameObject.all.Clear();
            MonoBehaviour.live.Clear();
            MonoBehaviour.coroutines.Clear();
            MonoBehaviour.invokes.Clear();
            SceneManager.pendingAsync.Clear();
            SceneManager.pendingLoad = null;
            SceneManager.activeScene = "";
            builders.Clear();
            touching.Clear();
            log.Clear();
            quitRequested = pointerOverUI = false;
            Time.time = 0;
            Application.persistentDataPath = dataPath;
            Resources.folder = resourcesFolder;
            Resources.Clear();
            PlayerPrefs.Forget();
            SetInput(Vector3.zero);
            tweens?.Invoke(-1);
        }

        public static void RegisterScene(string name, Action build) => builders[name] = build;
        public static void SetScreen(int width, int height, float dpi) { Screen.width = width; Screen.height = height; Screen.dpi = dpi; }

        public static void SetInput(Vector3 mouse, KeyCode[] down = null, KeyCode[] held = null, KeyCode[] up = null, Touch[] touches = null, bool overUI = false)
        {
            Input.mouse = mouse;
            Input.down = new HashSet<KeyCode>(down ?? new KeyCode[0]);
            Input.held = new HashSet<KeyCode>(held ?? new KeyCode[0]);
            Input.up = new HashSet<KeyCode>(up ?? new KeyCode[0]);
            Input.touchList = touches ?? new Touch[0];
            pointerOverUI = overUI;
            // As Unity's input module does: a press that is not over UI deselects the selected object.
            if (!overUI && (Input.down.Contains(KeyCode.Mouse0) || Input.touchList.Any(t => t.phase == TouchPhase.Began))) EventSystem.Deselect();
        }

        public static void LoadFirstScene(string name) => Load(name);

        // Scene objects that are not assets, in creation order.
        public static IEnumerable<GameObject> Objects => GameObject.all.Where(g => !g.isAsset && !g.destroyed).ToList();

        // A prefab: kept out of the scene (no messages, never shown); Instantiate copies it into the scene.
        public static void MakePrefab(GameObject prefab)
        {
            foreach (var go in prefab.transform.Walk()) go.isAsset = true;
        }

        public static IEnumerable<Delegate> Listeners(UnityEventBase unityEvent) => unityEvent.calls.ToList();

        public static void Frame()
        {
            Time.time += DeltaTime;
            foreach (var mb in MonoBehaviour.live.ToList())
                if (mb.awoken && !mb.started && !mb.destroyed && mb.isActiveAndEnabled) mb.RunStart();
            foreach (var mb in MonoBehaviour.live.ToList())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled && mb.Has("Update")) mb.Send("Update");
            foreach (var co in MonoBehaviour.coroutines.ToList())
                if (!co.done && co.wakeTime <= Time.time && !co.owner.destroyed) MonoBehaviour.Step(co);
            foreach (var call in MonoBehaviour.invokes.Where(i => i.time <= Time.time).ToList())
            {
                MonoBehaviour.invokes.Remove(call);
                if (call.target) call.target.Send(call.method);
            }
            tweens?.Invoke(DeltaTime);
            Triggers();
            Input.down.Clear();
            Input.up.Clear();
            MonoBehaviour.live.RemoveAll(mb => mb.destroyed);

            var activated = SceneManager.pendingAsync.FirstOrDefault(op => op.allowSceneActivation);
            if (SceneManager.pendingLoad != null) Load(SceneManager.pendingLoad);
            else if (activated != null) Load(activated.sceneName);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Ceiling(seconds / DeltaTime - 1e-4) && !quitRequested; i++) Frame();
        }

        static void Load(string name)
        {
            SceneManager.pendingLoad = null;
            SceneManager.pendingAsync.Clear();
            foreach (var go in GameObject.all.Where(g => g.transform.parent == null && !g.dontDestroy).ToList()) go.DestroyTree();
            SceneManager.activeScene = name;
            int first = GameObject.all.Count;
            building = true;
            try { builders[name](); }
            finally { building = false; }
            foreach (var go in GameObject.all.Skip(first).ToList())
                if (go.activeInHierarchy && !go.isAsset)
                    foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) mb.Wake();
        }

        // OnTriggerEnter2D / OnTriggerExit2D when a collider starts or stops overlapping a trigger.
        static void Triggers()
        {
            var colliders = GameObject.all.Where(g => g.activeInHierarchy && !g.isAsset)
                .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Overlap here is by axis-aligned bounds, not by the colliders' shapes as in Unity's
            // 2D physics. Neither object needs a Rigidbody2D, which Unity requires on at least one
            // of the two.
            foreach (var a in colliders.Where(c => c.isTrigger))
                foreach (var b in colliders)
                    if (a != b && a.gameObject != b.gameObject && a.bounds.Intersects(b.bounds)) now.Add((a, b));
            foreach (var pair in now.Where(p => !touching.Contains(p))) Notify(pair, "OnTriggerEnter2D");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Notify(pair, "OnTriggerExit2D");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Notify((Collider2D trigger, Collider2D other) pair, string message)
        {
            if (pair.trigger.destroyed || pair.other.destroyed) return;
            foreach (var mb in pair.trigger.gameObject.components.OfType<MonoBehaviour>().ToList()) mb.Send(message, pair.other);
            foreach (var mb in pair.other.gameObject.components.OfType<MonoBehaviour>().ToList()) mb.Send(message, pair.trigger);
        }
    }
}
