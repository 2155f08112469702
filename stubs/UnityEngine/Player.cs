// The stand-in's own frame loop (not a Unity class): it plays the engine's part of running the scene.
// Frame(dt) advances Time by dt and runs, in Unity's order: a pending scene load, Start for new scripts,
// FixedUpdate at 50 Hz with the plain physics step, Update, coroutines, LateUpdate, end-of-frame
// coroutines, and the destruction of objects destroyed during the frame. Unity's messages are found
// by name by reflection, private ones included; an exception in one is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Player
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        static readonly HashSet<Behaviour> started = new HashSet<Behaviour>(ReferenceEqualityComparer.Instance);
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static float fixedAccumulator;
        static readonly MainThreadContext mainThreadContext = new MainThreadContext();

        /// <summary>Every exception thrown by a Unity message or coroutine, in order; tests read it.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Set by Application.Quit; the host ends when it sees it.</summary>
        public static bool QuitRequested { get; private set; }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(o => !o.isDestroyed).ToList();

        /// <summary>The root objects of the running scene, in creation order.</summary>
        public static IEnumerable<GameObject> RootObjects() => LiveObjects().Where(o => o.transform.parent == null);

        /// <summary>Destroys everything, the kept objects too, and resets time: a fresh start for tests.</summary>
        public static void Reset()
        {
            foreach (var go in RootObjects().ToList()) DestroyNow(go);
            objects.Clear();
            pendingStart.Clear();
            started.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Exceptions.Clear();
            mainThreadContext.Clear();
            fixedAccumulator = 0f;
            QuitRequested = false;
            Time.ResetClock();
            SceneManagement.SceneManager.ResetState();
        }

        // ---------------------------------------------------------------- the frame

        public static void Frame(float dt)
        {
            InstallContext();
            SceneManagement.SceneManager.ProcessPendingLoad();

            Time.Advance(dt);

            RunPendingStarts();

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixedStep();
                foreach (var b in LiveBehaviours()) Send(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                ResumeCoroutines(Phase.FixedUpdate);
                Time.EndFixedStep();
            }

            foreach (var b in LiveBehaviours()) Send(b, "Update");
            mainThreadContext.Run();
            ResumeCoroutines(Phase.Update);
            foreach (var b in LiveBehaviours()) Send(b, "LateUpdate");
            ResumeCoroutines(Phase.EndOfFrame);
            ProcessDestroyQueue();
        }

        /// <summary>Runs frames of <paramref name="dt"/> until <paramref name="seconds"/> of unscaled time have passed.</summary>
        public static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0f; t < seconds - 1e-6f; t += dt) Frame(dt);
        }

        /// <summary>Runs frames until the condition holds or the time runs out; says whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds, float dt = 0.02f)
        {
            for (float t = 0f; t < maxSeconds; t += dt)
            {
                if (condition()) return true;
                Frame(dt);
            }
            return condition();
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            foreach (var go in LiveObjects())
                foreach (var c in go.components.ToList())
                    if (c is MonoBehaviour mb && !mb.isDestroyed) Send(mb, "OnApplicationQuit");
            QuitRequested = true;
            // Then, as the player shuts down, every object is disabled and destroyed: the scene's
            // first, the objects kept across loads last.
            foreach (var go in RootObjects().OrderBy(g => g.keptOnLoad).ToList()) DestroyNow(go);
        }

        /// <summary>
        /// Makes the calling thread the main thread: task continuations posted to it (await, a
        /// promise's OnCompleted) run there during the next frame's update, as Unity's do.
        /// </summary>
        public static void InstallContext()
        {
            if (SynchronizationContext.Current != mainThreadContext) SynchronizationContext.SetSynchronizationContext(mainThreadContext);
        }

        sealed class MainThreadContext : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback callback, object state)> posted = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (posted) posted.Enqueue((d, state));
            }

            public override void Send(SendOrPostCallback d, object state) => d(state);

            public void Clear()
            {
                lock (posted) posted.Clear();
            }

            public void Run()
            {
                while (true)
                {
                    (SendOrPostCallback callback, object state) item;
                    lock (posted)
                    {
                        if (posted.Count == 0) return;
                        item = posted.Dequeue();
                    }
                    try { item.callback(item.state); }
                    catch (Exception e) { Report(e); }
                }
            }
        }

        static List<Behaviour> LiveBehaviours()
        {
            var result = new List<Behaviour>();
            foreach (var go in objects.ToList())
            {
                if (go.isDestroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components)
                    if (c is MonoBehaviour b && b.enabled && started.Contains(b)) result.Add(b);
            }
            return result;
        }

        internal static void ScheduleStart(Behaviour b)
        {
            if (!started.Contains(b) && !pendingStart.Contains(b)) pendingStart.Add(b);
        }

        static void RunPendingStarts()
        {
            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.ToList();
                pendingStart.Clear();
                foreach (var b in batch)
                {
                    if (b.isDestroyed || started.Contains(b)) continue;
                    if (!b.isActiveAndEnabled) continue;
                    started.Add(b);
                    object result = Send(b, "Start");
                    if (result is IEnumerator routine && b is MonoBehaviour mb && mb.isActiveAndEnabled) StartCoroutine(mb, routine);
                }
            }
        }

        // ---------------------------------------------------------------- messages

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out var cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
            messageCache[(type, name)] = found;
            return found;
        }

        internal static object Send(Component target, string message, object arg = null)
        {
            if (target.isDestroyed) return null;
            MethodInfo m = FindMessage(target.GetType(), message);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---------------------------------------------------------------- coroutines

        internal enum Phase { Update, FixedUpdate, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutine(Coroutine co) => co.Stop();

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines.ToList())
                if (co.owner == (object)owner && co.root == routine) co.Stop();
        }

        internal static void StopCoroutinesOf(MonoBehaviour owner)
        {
            foreach (var co in coroutines.ToList())
                if (ReferenceEquals(co.owner, owner)) co.Stop();
        }

        static void ResumeCoroutines(Phase phase)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.isDestroyed || !co.owner.gameObject.activeInHierarchy) { co.Stop(); continue; }
                if (co.ReadyIn(phase)) co.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---------------------------------------------------------------- destruction

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!destroyQueue.Any(d => ReferenceEquals(d.obj, obj)))
                destroyQueue.Add((obj, Time.time + delay));
        }

        /// <summary>Destroys what is due; called at the end of each frame and by the host after each command.</summary>
        public static void ProcessDestroyQueue()
        {
            var due = destroyQueue.Where(d => d.at <= Time.time + 1e-6f).ToList();
            foreach (var d in due)
            {
                destroyQueue.Remove(d);
                if (!d.obj.isDestroyed) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) go.DeactivateHierarchy();
                    go.transform.SetParentInternal(null);
                    DestroyHierarchy(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component c:
                    if (c.gameObject.activeInHierarchy && c is Behaviour b) { b.CallOnDisable(); if (b is MonoBehaviour mb) StopCoroutinesOf(mb); }
                    if (c.awoken) Send(c, "OnDestroy");
                    c.isDestroyed = true;
                    c.gameObject.RemoveComponent(c);
                    break;
                default:
                    obj.isDestroyed = true;
                    break;
            }
        }

        static void DestroyHierarchy(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) DestroyHierarchy(child.gameObject);
            foreach (var c in go.components.ToList())
            {
                if (c is MonoBehaviour mb) StopCoroutinesOf(mb);
                if (c.awoken && c is MonoBehaviour) Send(c, "OnDestroy");
                c.isDestroyed = true;
            }
            go.isDestroyed = true;
            objects.Remove(go);
        }

        /// <summary>Destroys every root object that is not kept across scene loads; used by scene loading.</summary>
        internal static void DestroySceneObjects()
        {
            foreach (var go in RootObjects().Where(g => !g.keptOnLoad).ToList()) DestroyNow(go);
            pendingStart.RemoveAll(b => b.isDestroyed);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;

        static float frameDeltaTime;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            frameDeltaTime = dt * timeScale;
            deltaTime = frameDeltaTime;
            time += frameDeltaTime;
            frameCount++;
        }

        internal static void BeginFixedStep() { fixedTime += fixedDeltaTime; deltaTime = fixedDeltaTime; }
        internal static void EndFixedStep() => deltaTime = frameDeltaTime;

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = frameDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
