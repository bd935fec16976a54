// Stand-in for the Unity engine's player loop: the world of objects, messages, Invoke,
// coroutines, destroys and scene loads, with the controls a host uses to run it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityStandIn
{
    public static partial class Engine
    {
        public static float FixedDeltaTime = 0.02f;

        public static List<string> LogLines = new List<string>();
        public static List<string> PlayedSounds = new List<string>();
        public static List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;

        internal static float time;
        internal static int frameCount;
        internal static int suspendActivation;

        static List<GameObject> objects = new List<GameObject>();
        static List<GameObject> builtObjects;
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static int? pendingScene;
        static List<Invocation> invokes = new List<Invocation>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(UnityEngine.Object obj, float due)> destroys = new List<(UnityEngine.Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        // ---------- host controls ----------

        /// <summary>
        /// A fresh world: every object dropped without messages, time 0, empty PlayerPrefs and the
        /// outside stand-ins back to their start. Registered scenes stay.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects = new List<GameObject>();
            builtObjects = null;
            pendingScene = null;
            invokes = new List<Invocation>();
            coroutines = new List<Coroutine>();
            destroys = new List<(UnityEngine.Object, float)>();
            time = 0;
            frameCount = 0;
            suspendActivation = 0;
            ResetInput();
            LogLines.Clear();
            PlayedSounds.Clear();
            OpenedUrls.Clear();
            QuitRequested = false;
            Platform = RuntimePlatform.LinuxPlayer;
            PlayerPrefs.DeleteAll();
            PrefsPath = null;
            Social.Active = null;
            UnityEngine.Random.Reset();
            iTween.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
            GoogleMobileAds.Api.AdsStandIn.Reset();
            Billing.Store.Reset();
            FaceController.Reset();
        }

        public static void RegisterScene(int index, Action build)
        {
            scenes[index] = build;
        }

        internal static void QueueScene(int index)
        {
            pendingScene = index;
        }

        /// <summary>
        /// Marks the object and its hierarchy as a template: no messages, not found, cloned by
        /// Instantiate.
        /// </summary>
        public static void MakePrefab(GameObject go)
        {
            foreach (Transform t in go.transform.Hierarchy()) t.gameObject.isPrefab = true;
        }

        public static List<string> TakeLog()
        {
            var lines = LogLines.ToList();
            LogLines.Clear();
            return lines;
        }

        public static void Run(float seconds)
        {
            float end = time + seconds - FixedDeltaTime / 2;
            while (time < end) Step();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = time + maxSeconds;
            while (!condition())
            {
                if (time >= end) return false;
                Step();
            }
            return true;
        }

        public static void PauseApplication(bool paused)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                Send(behaviour, "OnApplicationPause", paused);
            }
        }

        /// <summary>
        /// One frame: scene load, Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate,
        /// destroys, then the host's one-frame input is cleared.
        /// </summary>
        public static void Step()
        {
            if (pendingScene.HasValue)
            {
                int index = pendingScene.Value;
                pendingScene = null;
                LoadScene(index);
            }
            frameCount++;
            // Each frame adds exactly FixedDeltaTime and runs FixedUpdate once; in Unity the frame
            // time varies, and a frame may run several FixedUpdate calls or none.
            time += FixedDeltaTime;

            bool started;
            do
            {
                started = false;
                foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
                {
                    behaviour.started = true;
                    started = true;
                    Send(behaviour, "Start");
                }
            } while (started);

            foreach (MonoBehaviour behaviour in Behaviours()) Send(behaviour, "FixedUpdate");
            foreach (MonoBehaviour behaviour in Behaviours()) Send(behaviour, "Update");
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour behaviour in Behaviours()) Send(behaviour, "LateUpdate");

            foreach (var (obj, due) in destroys.Where(d => d.due <= time + 1e-4f).ToList())
            {
                destroys.Remove((obj, due));
                if (obj) DestroyNow(obj);
            }
            ResetInput();
        }

        // ---------- world ----------

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            builtObjects?.Add(go);
        }

        internal static bool IsLive(GameObject go)
        {
            return !go.destroyed && !go.isPrefab && suspendActivation == 0 && builtObjects == null;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(go => !go.destroyed && !go.isPrefab).ToList();
        }

        internal static IEnumerable<Component> LiveComponents(Type type)
        {
            return LiveObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.Where(c => type.IsInstanceOfType(c) && !c.destroyed)).ToList();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return LiveObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>())
                .Where(b => !b.destroyed && b.enabled && b.awoken).ToList();
        }

        static void LoadScene(int index)
        {
            foreach (GameObject go in LiveObjects().Where(o => o.transform.parent == null && !o.dontDestroyOnLoad))
            {
                DestroyNow(go);
            }
            builtObjects = new List<GameObject>();
            try
            {
                scenes[index]();
            }
            finally
            {
                var built = builtObjects;
                builtObjects = null;
                foreach (GameObject go in built.Where(o => !o.isPrefab && !o.destroyed && o.activeInHierarchy))
                {
                    foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList()) Activate(behaviour);
                }
            }
        }

        internal static void Activate(MonoBehaviour behaviour)
        {
            if (behaviour.destroyed) return;
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.enableSent && !behaviour.destroyed)
            {
                behaviour.enableSent = true;
                Send(behaviour, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour behaviour)
        {
            if (behaviour.enableSent)
            {
                behaviour.enableSent = false;
                Send(behaviour, "OnDisable");
            }
            StopCoroutines(behaviour, null);
        }

        internal static void ActivateHierarchy(GameObject go)
        {
            foreach (Transform t in go.transform.Hierarchy().Where(t => t.gameObject.activeInHierarchy))
            {
                foreach (MonoBehaviour behaviour in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Activate(behaviour);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!IsLive(go) || wasActive == go.activeInHierarchy) return;
            if (!wasActive)
            {
                ActivateHierarchy(go);
                return;
            }
            foreach (Transform t in go.transform.Hierarchy())
            {
                foreach (MonoBehaviour behaviour in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Deactivate(behaviour);
            }
        }

        internal static void QueueDestroy(UnityEngine.Object obj, float due)
        {
            destroys.Add((obj, due));
        }

        internal static void DestroyNow(UnityEngine.Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.Hierarchy().Reverse())
                {
                    foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c);
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                go.transform.parentTransform?.children.Remove(go.transform);
            }
            else if (obj is Component component)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component component)
        {
            if (component.destroyed) return;
            if (component is MonoBehaviour behaviour && behaviour.awoken)
            {
                if (behaviour.enableSent)
                {
                    behaviour.enableSent = false;
                    Send(behaviour, "OnDisable");
                }
                Send(behaviour, "OnDestroy");
            }
            component.destroyed = true;
        }

        // ---------- messages ----------

        /// <summary>
        /// Calls the named method, of any visibility, declared on the behaviour's class or a base
        /// class; an exception is logged and the loop goes on, as in Unity.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string name, object value = null)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), name);
            if (method == null || behaviour.destroyed) return;
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            try
            {
                method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        // ---------- Invoke ----------

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = time + delay });
        }

        static void RunInvokes()
        {
            foreach (Invocation invocation in invokes.Where(i => i.due <= time + 1e-4f).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(invocation);
                if (!invocation.owner.destroyed) Send(invocation.owner, invocation.method);
            }
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                coroutine.done = true;
                return coroutine;
            }
            coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.Where(c => ReferenceEquals(c.owner, owner) && (routine == null || c.routine == routine)))
            {
                c.stopped = true;
            }
        }

        static void RunCoroutines()
        {
            coroutines.RemoveAll(c => c.done || c.stopped || c.owner.destroyed);
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.stopped || c.owner.destroyed || c.startFrame == frameCount) continue;
                if (c.Ready()) c.Advance();
            }
        }
    }
}

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// A yield that waits while keepWaiting is true.
    /// </summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal bool stopped;
        internal int startFrame;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            startFrame = UnityStandIn.Engine.frameCount;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            switch (waitingFor)
            {
                case WaitForSeconds _:
                    return Time.time >= resumeAt - 1e-4f;
                case Coroutine other:
                    return other.done || other.stopped;
                default:
                    return true;
            }
        }

        internal void Advance()
        {
            try
            {
                while (stack.Count > 0)
                {
                    IEnumerator top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    object current = top.Current;
                    if (current is IEnumerator nested && !(current is CustomYieldInstruction custom && !custom.keepWaiting))
                    {
                        stack.Push(nested);
                        continue;
                    }
                    waitingFor = current;
                    if (current is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            done = true;
        }
    }
}
