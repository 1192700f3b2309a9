// Stand-in for UnityEngine's waits a coroutine yields (Unity is not here).
using System;

namespace UnityEngine
{
    // Scaled time.
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Unscaled time.
    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    // Resumes after the next fixed step's FixedUpdate.
    public sealed class WaitForFixedUpdate { }

    // Checked once a frame after Update.
    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}
