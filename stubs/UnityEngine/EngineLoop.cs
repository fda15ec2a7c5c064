// Stand-in for the Unity engine's player loop: scenes by build index, the frame loop with Awake, Start,
// Update and OnApplicationPause, coroutines with Unity's timing, Instantiate and Destroy. The start
// (player/) drives it frame by frame and reads what it reports.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, atEndOfFrame;
        internal int endFrame, resumeFrame;
        internal double resumeTime;
        internal object waitingOn;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int buildIndex;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public static class EngineLoop
    {
        public const float FrameStep = 1f / 60f;
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal class SceneData
        {
            public int buildIndex;
            public List<GameObject> objects = new List<GameObject>();
        }

        internal static SceneData activeScene = new SceneData();
        static SceneData keptScene = new SceneData { buildIndex = -1 };
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Object> toDestroy = new List<Object>();
        static List<AsyncOperation> loads = new List<AsyncOperation>();
        static List<Action> nextFrame = new List<Action>();
        static bool inEndOfFrame;

        /// <summary>What the game logged, opened or loaded since the start last read it.</summary>
        public static readonly List<string> Output = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static int frameCount { get; private set; }
        public static double time { get; private set; }

        public static void Reset()
        {
            foreach (var g in SceneObjects().ToList()) g.destroyed = true;
            activeScene = new SceneData();
            keptScene = new SceneData { buildIndex = -1 };
            builders.Clear();
            coroutines = new List<Coroutine>();
            toDestroy = new List<Object>();
            loads = new List<AsyncOperation>();
            nextFrame = new List<Action>();
            Output.Clear();
            QuitRequested = false;
            frameCount = 0;
            time = 0;
            Random.state = new System.Random(1);
            Input.acceleration = Vector3.zero;
            AudioListener.volume = 1;
            PlayerPrefs.Reload();
            SocialPlatforms.LocalUser.current = new SocialPlatforms.LocalUser();
        }

        public static void Report(string line) => Output.Add(line);

        /// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
        public static void ReportException(Exception e) =>
            Report("exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());

        public static void RegisterScene(int buildIndex, Action build) => builders[buildIndex] = build;

        /// <summary>Runs an action at the start of the next frame, as a plug-in's callback would arrive.</summary>
        public static void Later(Action action) => nextFrame.Add(action);

        /// <summary>A prefab asset: kept out of every scene, so it gets no frame loop and no tag search.</summary>
        public static GameObject Asset(string name) => new GameObject(name, null);

        internal static IEnumerable<GameObject> SceneObjects() =>
            activeScene.objects.Concat(keptScene.objects).Where(g => !g.destroyed);

        static IEnumerable<MonoBehaviour> Behaviours() =>
            SceneObjects().ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

        static readonly Dictionary<(Type, string), MethodInfo> lifecycle = new Dictionary<(Type, string), MethodInfo>();

        // Looked up once a type: the frame loop asks for every behaviour every frame.
        static MethodInfo Lifecycle(object target, string name)
        {
            var key = (target.GetType(), name);
            if (!lifecycle.TryGetValue(key, out var m)) lifecycle[key] = m = key.Item1.GetMethod(name, AnyInstance);
            return m;
        }

        static bool Runs(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy && !b.destroyed;

        static void Call(MonoBehaviour b, string name, params object[] args)
        {
            var m = Lifecycle(b, name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
                // Any lifecycle method that returns IEnumerator runs as a coroutine here. Unity
                // allows this for Start but rejects it for Awake and Update.
                if (result is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException);
            }
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        internal static void AwakeTree(GameObject g)
        {
            if (g.home == null || !g.activeInHierarchy) return;
            foreach (var c in g.components.ToList()) Awake(c);
            foreach (var child in g.transform.children.ToList()) AwakeTree(child.gameObject);
        }

        internal static void MoveTree(GameObject g, SceneData home)
        {
            if (g.home == home) return;
            g.home?.objects.Remove(g);
            g.home = home;
            home?.objects.Add(g);
            foreach (var child in g.transform.children) MoveTree(child.gameObject, home);
        }

        public static void Frame()
        {
            frameCount++;
            // Time grows by exactly FrameStep per frame, so after 60 frames it reads 1.0 however
            // long those frames took.
            time = frameCount * (double)FrameStep;
            Input.BeginFrame();
            var callbacks = nextFrame;
            nextFrame = new List<Action>();
            foreach (var a in callbacks) a();

            foreach (var b in Behaviours())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (var b in Behaviours())
                if (b.started && Runs(b)) Call(b, "Update");
            foreach (var c in coroutines.ToList())
                if (!c.atEndOfFrame && Ready(c)) Step(c);
            foreach (var b in Behaviours())
                if (b.started && Runs(b)) Call(b, "LateUpdate");

            inEndOfFrame = true;
            foreach (var c in coroutines.ToList())
                if (c.atEndOfFrame && c.endFrame <= frameCount && Alive(c)) Step(c);
            inEndOfFrame = false;
            coroutines.RemoveAll(c => c.done || !Alive(c));

            foreach (var o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
            Input.EndFrame();
            Loading();
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (var b in Behaviours()) Call(b, "OnApplicationPause", paused);
        }

        // Scene loading: progress rises over a few frames, then the old scene goes and the new one is built.
        internal static AsyncOperation LoadSceneAsync(int buildIndex)
        {
            var op = new AsyncOperation { buildIndex = buildIndex };
            loads.Add(op);
            return op;
        }

        static void Loading()
        {
            foreach (var op in loads.ToList())
            {
                // Each pending load gains 0.3 per pass, capped at 0.9: 0.3, 0.6, 0.9, and the
                // scene loads on the fourth pass after the request. This stub has no
                // allowSceneActivation to hold a load at 0.9, as Unity does.
                if (op.progress < 0.9f)
                {
                    op.progress = Math.Min(0.9f, op.progress + 0.3f);
                    continue;
                }
                loads.Remove(op);
                LoadScene(op.buildIndex);
                op.progress = 1;
                op.isDone = true;
            }
        }

        public static void LoadScene(int buildIndex)
        {
            foreach (var g in activeScene.objects.ToList()) DestroyNow(g);
            activeScene = new SceneData { buildIndex = buildIndex };
            Report("scene loaded: " + buildIndex);
            builders[buildIndex]();
        }

        internal static void KeepOnLoad(Object target)
        {
            var g = target as GameObject ?? ((Component)target).gameObject;
            MoveTree(g, keptScene);
        }

        internal static void Destroy(Object obj)
        {
            if (!Object.IsNull(obj)) toDestroy.Add(obj);
        }

        /// <summary>
        /// Unlike Unity, this stub runs no OnDisable or OnDestroy for destroyed behaviours; they
        /// are only flagged and unlinked.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var g = (GameObject)obj;
            if (g.destroyed) return;
            foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
            g.destroyed = true;
            foreach (var comp in g.components) comp.destroyed = true;
            g.transform.parentTransform?.children.Remove(g.transform);
            g.home?.objects.Remove(g);
        }

        // Coroutines: StartCoroutine runs the routine at once up to its first yield.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            Step(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        static bool Alive(Coroutine c) => !c.done && !c.owner.destroyed && c.owner.gameObject.activeInHierarchy;

        static bool Ready(Coroutine c)
        {
            if (!Alive(c)) return false;
            switch (c.waitingOn)
            {
                case WaitForSeconds _: return time >= c.resumeTime - 1e-6;
                case WWW www: return www.WaitDone();
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return frameCount >= c.resumeFrame;
            }
        }

        static void Step(Coroutine c)
        {
            c.atEndOfFrame = false;
            c.waitingOn = null;
            while (true)
            {
                var top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(e);
                    c.done = true;
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitingOn = current;
                c.resumeFrame = frameCount + 1;
                if (current is WaitForSeconds wait) c.resumeTime = time + wait.seconds;
                if (current is WaitForEndOfFrame)
                {
                    c.atEndOfFrame = true;
                    c.endFrame = inEndOfFrame ? frameCount + 1 : frameCount;
                }
                return;
            }
        }

        // Instantiate: clones the hierarchy and its components; references into the cloned hierarchy
        // point at the copies. The copy goes into the active scene.
        internal static Object Clone(Object original, Transform parent)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var comp in map.Values.OfType<Component>().ToList()) Remap(comp, map);
            // This stub does not use the parent argument and always makes the copy a root of the
            // active scene, whereas Unity's Instantiate with a parent attaches the copy under that
            // parent.
            copy.transform.parentTransform = null;
            MoveTree(copy, activeScene);
            AwakeTree(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, null) { tag = source.tag };
            if (!source.activeSelf) copy.SetActive(false);
            copy.components.Clear();
            map[source] = copy;
            foreach (var comp in source.components)
            {
                var c = (Component)comp.ShallowCopy();
                c.gameObject = copy;
                if (c is MonoBehaviour b) { b.awoken = false; b.started = false; }
                if (c is Transform t)
                {
                    t.children = new List<Transform>();
                    copy.transform = t;
                }
                copy.components.Add(c);
                map[comp] = c;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>
        /// This stub gives each UnityEvent field a fresh empty event, so persistent listeners set
        /// on the original are lost, whereas Unity's Instantiate copies them.
        /// </summary>
        static void Remap(Component comp, Dictionary<Object, Object> map)
        {
            if (comp is Transform) return;
            for (var type = comp.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var f in type.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(comp);
                    if (value is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(comp, mapped);
                    else if (value is Object[] array && array.Any(e => e != null && map.ContainsKey(e)))
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy[i] != null && map.TryGetValue(copy[i], out var m)) copy[i] = m;
                        f.SetValue(comp, copy);
                    }
                    else if (value is Events.UnityEventBase)
                        f.SetValue(comp, Activator.CreateInstance(value.GetType()));
                }
            }
        }
    }
}
