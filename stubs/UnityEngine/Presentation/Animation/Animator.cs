// Stand-in for the Unity engine: the animator. Nothing is animated; it records the state played
// and its parameters. A state lasts one second of game time, so normalizedTime is the time since
// the state started times speed, and keeps growing past 1. When the animator is enabled it starts
// its default state (with no name) again, as Unity does, unless a state was played meanwhile.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private int m_fullPathHash;
        private float m_normalizedTime;

        internal AnimatorStateInfo(int fullPathHash, float normalizedTime)
        {
            m_fullPathHash = fullPathHash;
            m_normalizedTime = normalizedTime;
        }

        public int fullPathHash
        {
            get { return m_fullPathHash; }
        }

        public float normalizedTime
        {
            get { return m_normalizedTime; }
        }

        /// <summary>
        /// Compares with the hash of name, as the state was played by name or by hash.
        /// </summary>
        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == m_fullPathHash;
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
    }

    public class Animator : Behaviour
    {
        private RuntimeAnimatorController m_controller;
        private readonly Dictionary<string, int> m_integers = new Dictionary<string, int>();
        private readonly HashSet<string> m_triggers = new HashSet<string>();
        private readonly Dictionary<Type, StateMachineBehaviour[]> m_behaviours = new Dictionary<Type, StateMachineBehaviour[]>();
        private float m_speed = 1f;
        private int m_stateHash;
        private float m_stateTime;
        private float m_stateStart;
        /// <summary>
        /// The id of the animator whose played state is kept on enable (a copy made by
        /// Instantiate starts again).
        /// </summary>
        private int m_keepStateFor;

        /// <summary>
        /// Unity's hash of a state or parameter name; here a fixed 32-bit FNV-1a of its UTF-16
        /// characters, the same in every run.
        /// </summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name ?? string.Empty)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_controller; }
            set { m_controller = value; }
        }

        public bool isInitialized
        {
            get { return true; }
        }

        public float speed
        {
            get { return m_speed; }
            set
            {
                m_stateTime = CurrentTime();
                m_stateStart = Time.time;
                m_speed = value;
            }
        }

        /// <summary>
        /// The last value set, 0 for a parameter never set.
        /// </summary>
        public int GetInteger(string name)
        {
            int value;
            return m_integers.TryGetValue(name, out value) ? value : 0;
        }

        public void SetInteger(string name, int value)
        {
            m_integers[name] = value;
        }

        public void SetTrigger(string name)
        {
            m_triggers.Add(name);
        }

        public void Play(string stateName)
        {
            Play(StringToHash(stateName), -1, 0f);
        }

        /// <summary>
        /// Starts the state at normalizedTime: the behaviours see the old state exit and the new
        /// one enter.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_keepStateFor = GetInstanceID();
            int layerIndex = layer < 0 ? 0 : layer;
            AnimatorStateInfo old = GetCurrentAnimatorStateInfo(layerIndex);
            m_stateHash = stateNameHash;
            m_stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            m_stateStart = Time.time;
            AnimatorStateInfo current = GetCurrentAnimatorStateInfo(layerIndex);
            foreach (StateMachineBehaviour[] behaviours in m_behaviours.Values)
            {
                foreach (StateMachineBehaviour b in behaviours)
                {
                    b.OnStateExit(this, old, layerIndex);
                    b.OnStateExit(this, old, layerIndex, default(Animations.AnimatorControllerPlayable));
                    b.OnStateEnter(this, current, layerIndex);
                    b.OnStateEnter(this, current, layerIndex, default(Animations.AnimatorControllerPlayable));
                }
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_stateHash, CurrentTime());
        }

        /// <summary>
        /// The controller's behaviours of type T: one per animator, made on first request.
        /// </summary>
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            StateMachineBehaviour[] found;
            if (!m_behaviours.TryGetValue(typeof(T), out found))
            {
                found = new StateMachineBehaviour[] { (T)Activator.CreateInstance(typeof(T), true) };
                m_behaviours.Add(typeof(T), found);
            }
            return Array.ConvertAll(found, b => (T)b);
        }

        private float CurrentTime()
        {
            return m_stateTime + (Time.time - m_stateStart) * m_speed;
        }

        private void OnEnable()
        {
            if (m_keepStateFor != GetInstanceID())
            {
                m_stateHash = 0;
                m_stateTime = 0f;
                m_stateStart = Time.time;
            }
            m_keepStateFor = GetInstanceID();
        }

        private void OnDisable()
        {
            m_keepStateFor = 0;
        }
    }

    /// <summary>
    /// A script on animator states; the animator calls these when a state is played.
    /// </summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, Animations.AnimatorControllerPlayable controller)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, Animations.AnimatorControllerPlayable controller)
        {
        }
    }
}

namespace UnityEngine.Animations
{
    public struct AnimatorControllerPlayable
    {
    }
}
