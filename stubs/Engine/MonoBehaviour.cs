// Stand-in for UnityEngine.MonoBehaviour (Unity is not here): a script component with messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Engine bookkeeping: Awake called, Start called, OnEnable called (and no OnDisable since).
        [NonSerialized] internal bool awoken, started, live;
        [NonSerialized] internal readonly List<Coroutine> routines = new List<Coroutine>();
        [NonSerialized] internal Messages script;

        internal Messages Script => script ??= Messages.Of(GetType());

        // Runs the routine at once up to its first yield; it fails on an inactive object, as in Unity.
        public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);

        public Coroutine StartCoroutine(string methodName) =>
            Start((IEnumerator)Messages.Find(GetType(), methodName, 0).Invoke(this, null), methodName);

        Coroutine Start(IEnumerator routine, string method)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine, name = method };
            routines.Add(c);
            EngineLoop.Resume(c);
            if (!c.done) EngineLoop.coroutines.Add(c);
            return c;
        }

        // Stops the coroutines started by this method name.
        public void StopCoroutine(string methodName)
        {
            foreach (var c in routines)
                if (c.name == methodName) c.done = true;
            routines.RemoveAll(c => c.done);
        }

        public void StopAllCoroutines()
        {
            foreach (var c in routines) c.done = true;
            routines.Clear();
        }

        // Calls the method by name after the time (scaled), even while this behaviour is disabled.
        public void Invoke(string methodName, float time) =>
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, time = Time.time + time });
    }
}
