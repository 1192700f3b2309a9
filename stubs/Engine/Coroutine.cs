// Stand-in for UnityEngine.Coroutine (Unity is not here): a running routine; yielding it waits until it ends.
using System.Collections;

namespace UnityEngine
{
    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done;
        internal object wait;        // what the routine last yielded
        internal int frame, step;    // frame and fixed step of that yield
        internal double until;       // end of a WaitForSeconds (scaled) or WaitForSecondsRealtime
        internal Coroutine waiter;   // the routine that yielded this one
    }
}
