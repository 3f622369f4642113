// Stand-in for the Unity engine (UnityEngine): coroutines and what they may yield: null,
// WaitForSeconds (game time), WaitForEndOfFrame, a nested IEnumerator or Coroutine (waits for it)
// and AsyncOperation (waits for isDone). Anything else waits one frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal bool m_done;
        internal object m_wait;
        internal float m_resumeTime;
        internal Coroutine m_child;

        /// <summary>Runs a yielded IEnumerator for its parent; stops with the parent.</summary>
        internal bool m_nested;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A yieldable that is done when isDone is true.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;

        public virtual bool isDone { get { return m_isDone; } }

        public float progress { get { return isDone ? 1f : 0f; } }
    }

    internal static class CoroutineRunner
    {
        private static List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_owner = owner, m_routine = routine };
            s_running.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Advances the routine by one step and records what it waits for.</summary>
        private static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (co.m_done)
            {
                return;
            }
            if (!more)
            {
                Finish(co);
                // whoever waits for this routine goes on at once, as in Unity
                foreach (Coroutine parent in s_running.ToArray())
                {
                    if (parent.m_child == co && !parent.m_done && !parent.m_owner.m_destroyed)
                    {
                        Step(parent);
                    }
                }
                return;
            }
            object y = co.m_routine.Current;
            co.m_wait = y;
            co.m_child = null;
            if (y is WaitForSeconds ws)
            {
                co.m_resumeTime = Time.time + ws.m_Seconds;
            }
            else if (y is IEnumerator nested)
            {
                Coroutine child = new Coroutine { m_owner = co.m_owner, m_routine = nested, m_nested = true };
                s_running.Add(child);
                co.m_child = child;
                Step(child);
            }
            else if (y is Coroutine c)
            {
                co.m_child = c;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.m_done = true;
            s_running.Remove(co);
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_wait;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= co.m_resumeTime;
            }
            if (co.m_child != null)
            {
                return co.m_child.m_done;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            return true;
        }

        /// <summary>One pass of the player loop: resumes every routine whose wait is over.</summary>
        internal static void Run(bool endOfFrame)
        {
            Coroutine[] snapshot = s_running.ToArray();
            foreach (Coroutine co in snapshot)
            {
                if (co.m_done)
                {
                    continue;
                }
                if (co.m_owner.m_destroyed)
                {
                    Finish(co);
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Step(co);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co)
        {
            if (co == null || co.m_owner != owner)
            {
                return;
            }
            StopTree(co);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_running.ToArray())
            {
                if (co.m_owner == owner && co.m_routine == routine)
                {
                    StopTree(co);
                }
            }
        }

        private static void StopTree(Coroutine co)
        {
            Finish(co);
            Coroutine child = co.m_child;
            while (child != null && child.m_nested && !child.m_done)
            {
                Finish(child);
                child = child.m_child;
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_running.ToArray())
            {
                if (ReferenceEquals(co.m_owner, owner))
                {
                    Finish(co);
                }
            }
        }

        internal static void Clear()
        {
            s_running = new List<Coroutine>();
        }
    }
}
