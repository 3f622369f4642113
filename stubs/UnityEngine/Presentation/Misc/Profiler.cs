// Stand-in for the Unity engine (UnityEngine.Profiling): memory figures of this process.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>
        /// The memory the process holds (its working set), in bytes.
        /// </summary>
        public static long GetTotalAllocatedMemoryLong()
        {
            return System.Environment.WorkingSet;
        }

        /// <summary>
        /// The managed heap in use, in bytes.
        /// </summary>
        public static long GetMonoUsedSizeLong()
        {
            return System.GC.GetTotalMemory(false);
        }
    }
}
