// Stand-in for Unity's player loop and scene handling (Unity is not here): host/ and the tests step it frame by frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal sealed class Invocation { internal MonoBehaviour owner; internal string method; internal float time; }

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>(), prefabs = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        // Awoken behaviours with Update / FixedUpdate, and those still waiting for Start, in execution order.
        static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>(), fixers = new List<MonoBehaviour>(), starters = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string sceneName = "", pendingScene;
        static bool loading, killed, startAdded;
        static int frame, fixedStep;
        static double accumulator;

        public static void RegisterScene(string name, Action builder) => scenes[name] = builder;

        // A root object in no scene: no messages, kept through scene loads; children parented under it are prefab too.
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            SetPrefab(go, true);
            return go;
        }

        // One frame.
        public static void Step(float dt = 1f / 60f)
        {
            frame++;
            Time.unscaledDeltaTime = dt;
            // deltaTime is dt times timeScale with no upper limit, unlike Unity, which clamps it
            // to Time.maximumDeltaTime.
            float delta = Time.deltaTime = dt * Time.timeScale;
            Time.clock += delta;
            Time.realClock += dt;
            accumulator += delta;

            InputSystem.InputSystem.Update();

            float fixedDelta = Time.fixedDeltaTime;
            // Every whole fixed step in the accumulator runs this frame with no cap, unlike Unity,
            // which limits the catch-up through Time.maximumDeltaTime.
            while (accumulator >= fixedDelta - 1e-6)
            {
                accumulator -= fixedDelta;
                fixedStep++;
                Time.deltaTime = fixedDelta;
                RunStarts();
                foreach (var b in fixers.ToArray())
                    if (b.started && b.live && !b.destroyed) Call(b, b.Script.fixedUpdate, null);
                Physics2D.Simulate(fixedDelta);
                foreach (var c in coroutines.ToArray())
                    if (!c.done && c.wait is WaitForFixedUpdate && c.step < fixedStep) Resume(c);
            }
            Time.deltaTime = delta;

            RunStarts();

            foreach (var b in updaters.ToArray())
                if (b.started && b.live && !b.destroyed) Call(b, b.Script.update, null);

            // No LateUpdate pass runs in this frame loop, unlike Unity, which calls LateUpdate
            // after these coroutines resume.
            foreach (var c in coroutines.ToArray())
                if (!c.done && Ready(c)) Resume(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var i in invokes.ToArray())
            {
                if (Time.time < i.time) continue;
                invokes.Remove(i);
                if (!i.owner.destroyed) Call(i.owner, Messages.Find(i.owner.GetType(), i.method, 0), null);
            }

            Renderer.UpdateVisibility();
            var cam = Camera.main;
            if (cam != null)
                foreach (var c in cam.gameObject.components.ToArray())
                    if (c is MonoBehaviour b && b.live && b.Script.onRenderImage != null) Call(b, b.Script.onRenderImage, new object[2]);

            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) Kill(o);
            }
            if (killed) Sweep();

            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
            }
        }

        // Start for the behaviours that wait for it (and those their Starts make), before their first fixed step or Update.
        static void RunStarts()
        {
            do
            {
                startAdded = false;
                foreach (var b in starters.ToArray())
                    if (!b.started && b.live && !b.destroyed) { b.started = true; Call(b, b.Script.start, null); }
                starters.RemoveAll(b => b.started || b.destroyed);
            } while (startAdded);
        }

        // Destroys the active scene's objects, builds the scene (no messages meanwhile), then Awake and OnEnable
        // for all its behaviours in execution order.
        public static void LoadSceneNow(string name)
        {
            foreach (var go in sceneObjects.ToArray())
                if (go.transformField.parentT == null) KillTree(go);
            Sweep();
            sceneName = name;
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            var all = sceneObjects.SelectMany(go => go.components).OfType<MonoBehaviour>().OrderBy(b => b.Script.order).ToArray();
            foreach (var b in all) Wake(b);
        }

        // For tests: everything goes, prefabs too; no scenes; time from 0 at scale 1.
        public static void Reset()
        {
            foreach (var go in sceneObjects.Concat(prefabs))
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            sceneObjects.Clear(); prefabs.Clear(); pendingDestroy.Clear(); coroutines.Clear(); invokes.Clear();
            updaters.Clear(); fixers.Clear(); starters.Clear(); scenes.Clear();
            sceneName = "";
            pendingScene = null;
            frame = fixedStep = 0;
            accumulator = Time.clock = Time.realClock = 0;
            Time.timeScale = 1;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            InputSystem.InputSystem.Reset();
        }

        // Every component of type T on an object of the active scene that is active in the hierarchy.
        internal static IEnumerable<T> Live<T>() where T : Component
        {
            for (int i = 0; i < sceneObjects.Count; i++)
            {
                var go = sceneObjects[i];
                if (go.destroyed || !go.activeInHierarchy) continue;
                var list = go.components;
                for (int j = 0; j < list.Count; j++)
                    if (list[j] is T t) yield return t;
            }
        }

        internal static void Call(MonoBehaviour b, System.Reflection.MethodInfo m, object[] args)
        {
            if (m == null) return;
            try { m.Invoke(b, System.Reflection.BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Awake once the behaviour's object is active in the scene (outside a scene build), then OnEnable if enabled.
        internal static void Wake(MonoBehaviour b)
        {
            var go = b.gameObject;
            if (!b.awoken)
            {
                if (b.destroyed || go.prefab || loading || !go.activeInHierarchy) return;
                b.awoken = true;
                var s = b.Script;
                if (s.update != null) Insert(updaters, b);
                if (s.fixedUpdate != null) Insert(fixers, b);
                Insert(starters, b);
                startAdded = true;
                Call(b, s.awake, null);
            }
            Refresh(b);
        }

        static void Insert(List<MonoBehaviour> list, MonoBehaviour b)
        {
            int order = b.Script.order, i = list.Count;
            while (i > 0 && list[i - 1].Script.order > order) i--;
            list.Insert(i, b);
        }

        // OnEnable / OnDisable when enabled && activeInHierarchy changes for an awoken behaviour.
        internal static void Refresh(MonoBehaviour b)
        {
            bool live = b.awoken && !b.destroyed && b.enabledSelf && b.gameObject.activeInHierarchy;
            if (live == b.live) return;
            b.live = live;
            Call(b, live ? b.Script.onEnable : b.Script.onDisable, null);
        }

        // After SetActive or a new parent: the subtree's behaviours wake or are switched off; an inactive object's
        // coroutines and Invokes stop.
        internal static void ActiveChanged(GameObject go)
        {
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b)
                {
                    if (active) Wake(b);
                    else { Refresh(b); Halt(b); }
                }
            foreach (var child in go.transformField.children.ToArray()) ActiveChanged(child.gameObject);
        }

        internal static void WakeTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b) Wake(b);
            foreach (var child in go.transformField.children.ToArray()) WakeTree(child.gameObject);
        }

        internal static void SetPrefab(GameObject go, bool prefab)
        {
            go.prefab = prefab;
            (prefab ? sceneObjects : prefabs).Remove(go);
            (prefab ? prefabs : sceneObjects).Add(go);
            foreach (var child in go.transformField.children) SetPrefab(child.gameObject, prefab);
        }

        static void Halt(MonoBehaviour b)
        {
            b.StopAllCoroutines();
            if (invokes.Count > 0) invokes.RemoveAll(i => i.owner == b);
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            // Destroying a Transform does nothing here, while Unity refuses it with a logged
            // error.
            if (o is GameObject go)
            {
                go.transformField.parentT?.children.Remove(go.transformField);
                KillTree(go);
            }
            else if (o is Component c && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                KillComponent(c);
            }
            else if (!(o is Component)) o.destroyed = true;
        }

        // OnDisable for the enabled behaviours, then gone.
        static void KillTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) KillComponent(c);
            foreach (var child in go.transformField.children.ToArray()) KillTree(child.gameObject);
            go.destroyed = true;
            killed = true;
        }

        static void KillComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                // No OnDestroy is sent on destruction, unlike Unity, which sends it to behaviours
                // on objects that were once active.
                if (b.live) { b.live = false; Call(b, b.Script.onDisable, null); }
                Halt(b);
            }
            c.destroyed = true;
            killed = true;
        }

        static void Sweep()
        {
            killed = false;
            sceneObjects.RemoveAll(g => g.destroyed);
            prefabs.RemoveAll(g => g.destroyed);
            updaters.RemoveAll(b => b.destroyed);
            fixers.RemoveAll(b => b.destroyed);
            starters.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        // Whether a waiting coroutine goes on in this frame's coroutine pass.
        static bool Ready(Coroutine c)
        {
            if (c.frame >= frame) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.clock >= c.until;
                case WaitForSecondsRealtime _: return Time.realClock >= c.until;
                case WaitUntil w: return w.predicate();
                case WaitForFixedUpdate _: return false;
                case Coroutine inner: return inner.done && inner.waiter == null;
                default: return true;
            }
        }

        // Runs the routine to its next yield and notes what it waits for.
        internal static void Resume(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;
            if (!more)
            {
                c.done = true;
                c.owner.routines.Remove(c);
                var waiter = c.waiter;
                c.waiter = null;
                if (waiter != null && !waiter.done) Resume(waiter);
                return;
            }
            var y = c.wait = c.routine.Current;
            c.frame = frame;
            c.step = fixedStep;
            if (y is WaitForSeconds s) c.until = Time.clock + s.seconds;
            else if (y is WaitForSecondsRealtime r) c.until = Time.realClock + r.seconds;
            else if (y is Coroutine inner && !inner.done) inner.waiter = c;
        }
    }
}
