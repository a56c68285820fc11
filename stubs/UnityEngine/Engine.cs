// Stand-in for the Unity player loop: object registry, lifecycle messages (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, Destroy at frame
// end and scene loads at frame end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines resume in the order they last yielded, as Unity queues them.
    /// </summary>
    internal static class Engine
    {
        /// <summary>
        /// Runs a simulated player loop over static shared state. Frame drives one frame: it runs
        /// queued Start calls, then each pending fixed step (FixedUpdate, Physics.Step,
        /// WaitForFixedUpdate coroutines), then Update, coroutines, Invoke calls, LateUpdate,
        /// tweens and audio, and finally FrameEnd, which applies pending destroys and any requested
        /// scene load. Wake and Sleep deliver Awake, OnEnable and OnDisable as components are
        /// added, enabled or their object's activity changes, and Wake queues Start for the next
        /// RunStarts pass. Every registry change bumps version, which makes FindAll rebuild its
        /// cached result. LoadNow destroys the roots that are not in the DontDestroyOnLoad scene
        /// and runs the scene builder with Building set, so components added during the build are
        /// not woken there; AwakenScene then activates the created top-level objects in id order.
        /// </summary>
        internal const int DontDestroyHandle = 1;
        internal static int ActiveHandle;
        internal static bool Building;
        internal static int FrameCount;

        private static int lastHandle = DontDestroyHandle;
        private static int version;
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        private static readonly List<(Object obj, double due)> delayedDestroy = new List<(Object, double)>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<Type, (int version, List<Object> found)> findCache = new Dictionary<Type, (int, List<Object>)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<int, (string name, int buildIndex)> Scenes = new Dictionary<int, (string, int)>();
        internal static readonly List<(string name, Action build)> BuildList = new List<(string, Action)>();
        private static int? pendingScene;

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                if (go.sceneHandle > 0 && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            delayedDestroy.Clear();
            pendingDestroy.Clear();
            findCache.Clear();
            Scenes.Clear();
            BuildList.Clear();
            pendingScene = null;
            lastHandle = DontDestroyHandle;
            ActiveHandle = 0;
            FrameCount = 0;
            Building = false;
            Scenes[DontDestroyHandle] = ("DontDestroyOnLoad", -1);
            version++;
        }

        internal static int Version => version;

        internal static void Changed() => version++;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            version++;
        }

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => g.sceneHandle > 0 && !g.destroyed);

        internal static IEnumerable<GameObject> Roots() => SceneObjects().Where(g => g.transform.parent == null);

        internal static List<Object> FindAll(Type type)
        {
            if (findCache.TryGetValue(type, out var cached) && cached.version == version)
            {
                return cached.found;
            }
            List<Object> found = new List<Object>();
            foreach (GameObject go in objects)
            {
                if (go.sceneHandle <= 0 || go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            findCache[type] = (version, found);
            return found;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo m))
            {
                return m;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m != null)
                {
                    break;
                }
            }
            methodCache[(type, name)] = m;
            return m;
        }

        private static readonly Dictionary<string, bool> implemented = new Dictionary<string, bool>();

        static Engine()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (sender, args) => implemented.Clear();
        }

        /// <summary>
        /// Whether any loaded script type defines this message, so the physics step can skip the
        /// ones nothing listens to.
        /// </summary>
        internal static bool Implemented(string name)
        {
            if (!implemented.TryGetValue(name, out bool found))
            {
                found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        return e.Types.Where(t => t != null).ToArray();
                    }
                }).Any(t => typeof(MonoBehaviour).IsAssignableFrom(t) && Method(t, name) != null);
                implemented[name] = found;
            }
            return found;
        }

        internal static object Call(Object target, string name, object arg = null)
        {
            if (!(target is MonoBehaviour))
            {
                return null;
            }
            MethodInfo m = Method(target.GetType(), name);
            if (m == null)
            {
                return null;
            }
            return Call(target, m, arg);
        }

        internal static object Call(Object target, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Send(GameObject go, string name, object arg, bool requireActive)
        {
            if (go == null || go.destroyed || (requireActive && !go.activeInHierarchy))
            {
                return;
            }
            bool any = false;
            for (int i = 0; i < go.components.Count && !any; i++)
            {
                any = go.components[i] is MonoBehaviour && Method(go.components[i].GetType(), name) != null;
            }
            if (!any)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    MethodInfo m = Method(c.GetType(), name);
                    if (m != null && (m.GetParameters().Length == 0 || arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                    {
                        Call(c, m, arg);
                    }
                }
            }
        }

        private static bool Lives(GameObject go) => !Building && go.sceneHandle > 0 && !go.destroyed;

        internal static void ComponentAdded(Component c)
        {
            version++;
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
            if (Lives(c.owner) && c.owner.activeInHierarchy)
            {
                Wake(c);
            }
        }

        private static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.live && !b.destroyed && b.owner.activeInHierarchy)
            {
                b.live = true;
                b.OnStubEnable();
                Call(b, "OnEnable");
                if (!b.started)
                {
                    pendingStart.Add(b);
                }
            }
            else if (!(c is Behaviour) && !c.live)
            {
                c.live = true;
                c.OnStubEnable();
            }
        }

        private static void Sleep(Component c)
        {
            if (!c.live)
            {
                return;
            }
            c.live = false;
            c.OnStubDisable();
            if (c is Behaviour)
            {
                Call(c, "OnDisable");
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (!c.destroyed)
                {
                    Wake(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && go.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                Deactivate(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                Sleep(c);
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            version++;
            if (!Lives(go))
            {
                return;
            }
            if (nowActive)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!Lives(b.owner) || !b.owner.activeInHierarchy || b.destroyed)
            {
                return;
            }
            if (b.enabled)
            {
                Wake(b);
            }
            else
            {
                Sleep(b);
            }
        }

        internal static void AwakenScene(IEnumerable<GameObject> created)
        {
            HashSet<GameObject> set = new HashSet<GameObject>(created);
            foreach (GameObject go in set.OrderBy(g => g.id).ToList())
            {
                if (!go.destroyed && go.activeInHierarchy && (go.transform.parent == null || !set.Contains(go.transform.parent.gameObject)))
                {
                    Activate(go);
                }
            }
        }

        private static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                Behaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Behaviour b in batch)
                {
                    if (!b.started && b.isActiveAndEnabled && Lives(b.owner))
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
                }
            }
        }

        private static void RunPhase(string name)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.live && !b.destroyed && b.owner.sceneHandle > 0 && b.isActiveAndEnabled)
                {
                    MethodInfo m = Method(b.GetType(), name);
                    if (m != null)
                    {
                        Call(b, m, null);
                    }
                }
            }
        }

        internal static void Frame()
        {
            FrameCount++;
            Input.BeginFrame();
            Time.Advance();
            RunStarts();
            while (Time.NextFixedStep())
            {
                RunPhase("FixedUpdate");
                Physics.Step();
                foreach (Coroutine c in coroutines.Where(c => c.waitFixed).ToList())
                {
                    c.waitFixed = false;
                    Step(c);
                }
                Time.EndFixedStep();
                RunStarts();
            }
            RunPhase("Update");
            RunCoroutines();
            RunInvokes();
            RunPhase("LateUpdate");
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            AudioSource.Tick(Time.unscaledDeltaTime);
            FrameEnd();
            Input.EndFrame();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            while (!c.done)
            {
                object current;
                try
                {
                    if (!c.routine.MoveNext())
                    {
                        Finish(c);
                        return;
                    }
                    current = c.routine.Current;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                c.resumeFrame = FrameCount + 1;
                coroutines.Remove(c);
                coroutines.Add(c);
                switch (current)
                {
                    case WaitForSeconds w:
                        c.resumeAt = Time.time + w.seconds;
                        c.realtime = false;
                        return;
                    case WaitForSecondsRealtime r:
                        c.resumeAt = Time.realtimeSinceStartup + r.seconds;
                        c.realtime = true;
                        return;
                    case Coroutine inner:
                        if (!inner.done)
                        {
                            c.waitingFor = inner;
                            return;
                        }
                        continue;
                    case IEnumerator nested:
                        Coroutine child = StartCoroutine(c.owner, nested);
                        if (child != null && !child.done)
                        {
                            c.waitingFor = child;
                            return;
                        }
                        continue;
                    case WaitForFixedUpdate _:
                        c.waitFixed = true;
                        return;
                    default:
                        return;
                }
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            foreach (Coroutine waiter in coroutines.Where(w => w.waitingFor == c).ToList())
            {
                waiter.waitingFor = null;
                Step(waiter);
            }
        }

        private static void Kill(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c != null)
            {
                Kill(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner).ToList())
            {
                Kill(c);
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    Kill(c);
                    continue;
                }
                if (c.waitingFor != null || c.waitFixed || FrameCount < c.resumeFrame)
                {
                    continue;
                }
                if (c.resumeAt >= 0f)
                {
                    float now = c.realtime ? Time.realtimeSinceStartup : Time.time;
                    if (now + 1e-5f < c.resumeAt)
                    {
                        continue;
                    }
                    c.resumeAt = -1f;
                }
                Step(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add((owner, method, Time.timeAsDouble + time));
        }

        private static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.owner.destroyed)
                {
                    invokes.Remove(inv);
                }
                else if (Time.timeAsDouble + 1e-5 >= inv.due)
                {
                    invokes.Remove(inv);
                    // If the owner has no method with this name, Call returns null and nothing is
                    // logged, unlike Unity, which logs an error when Invoke names a method it
                    // cannot call.
                    Call(inv.owner, inv.method);
                }
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (t > 0f)
            {
                delayedDestroy.Add((obj, Time.timeAsDouble + t));
            }
            else if (!pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        private static void FrameEnd()
        {
            foreach (var d in delayedDestroy.ToArray())
            {
                if (Time.timeAsDouble + 1e-5 >= d.due)
                {
                    delayedDestroy.Remove(d);
                    pendingDestroy.Add(d.obj);
                }
            }
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
            if (pendingScene.HasValue)
            {
                int index = pendingScene.Value;
                pendingScene = null;
                LoadNow(index);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    if (go.sceneHandle > 0 && go.activeInHierarchy)
                    {
                        Deactivate(go);
                    }
                    DestroyTree(go);
                    go.transform.DetachForDestroy();
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component c:
                    Sleep(c);
                    if (c.awoken)
                    {
                        Call(c, "OnDestroy");
                    }
                    c.destroyed = true;
                    c.owner.components.Remove(c);
                    if (c is MonoBehaviour mb)
                    {
                        StopCoroutines(mb);
                        behaviours.Remove(mb);
                    }
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
            version++;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken)
                {
                    Call(c, "OnDestroy");
                }
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    behaviours.Remove(mb);
                }
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void RequestLoad(int buildIndex) => pendingScene = buildIndex;

        internal static void LoadNow(int buildIndex)
        {
            foreach (GameObject root in Roots().Where(g => g.sceneHandle != DontDestroyHandle).ToList())
            {
                DestroyNow(root);
            }
            pendingDestroy.Clear();
            string name = BuildList[buildIndex].name;
            int handle = ++lastHandle;
            Scenes[handle] = (name, buildIndex);
            ActiveHandle = handle;
            List<GameObject> before = objects.ToList();
            Building = true;
            try
            {
                BuildList[buildIndex].build?.Invoke();
            }
            finally
            {
                Building = false;
            }
            if (BuildList[buildIndex].build == null)
            {
                Debug.Log("Scene " + name + " has no builder in this host; it loads empty.");
            }
            // Unity logs nothing when a scene loads; this stub logs every load, and also logs when
            // the build list entry has no builder.
            Debug.Log("Loaded scene " + name);
            List<GameObject> created = objects.Except(before).Where(g => g.sceneHandle == handle).ToList();
            foreach (GameObject go in created)
            {
                go.components.ForEach(Cloner.Normalize);
            }
            AwakenScene(created);
            SceneManager.RaiseLoaded(new Scene(handle));
        }
    }
}
