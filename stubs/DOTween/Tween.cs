// Stand-in for DOTween (DG.Tweening): tweens, advanced by the engine stand-in's player loop over
// game time from the value at their start to their end value.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public delegate void TweenCallback();

    /// <summary>
    /// Only three eases exist in this stub, while DOTween's Ease also has the In, Out and InOut
    /// forms of the sine, cubic, elastic, bounce and other curves, so the numeric values of these
    /// members differ from DOTween's too.
    /// </summary>
    public enum Ease
    {
        /// <summary>
        /// The ease of a tween whose ease is not set.
        /// </summary>
        OutQuad,
        Linear,
        OutBack
    }

    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public abstract class Tween
    {
        private static List<Tween> s_tweens;

        private readonly UnityEngine.Object m_target;
        private readonly float m_duration;
        private readonly int m_createdFrame;
        private float m_position;
        private bool m_started;

        internal float m_delay;
        internal int m_loops = 1;
        internal LoopType m_loopType;
        internal Ease m_ease = Ease.OutQuad;
        internal TweenCallback m_onUpdate;
        internal TweenCallback m_onComplete;

        protected Tween(UnityEngine.Object target, float duration)
        {
            m_target = target;
            m_duration = duration;
            m_createdFrame = Time.frameCount;
            if (s_tweens == null)
            {
                s_tweens = new List<Tween>();
                PlayerLoop.Updated += UpdateAll;
            }
            s_tweens.Add(this);
        }

        internal bool IsActive { get; private set; } = true;

        /// <summary>
        /// Reads the start value.
        /// </summary>
        protected abstract void Startup();

        /// <summary>
        /// Sets the value at the eased fraction t of the way from start to end.
        /// </summary>
        protected abstract void Apply(float t);

        internal void KillTween(bool complete)
        {
            if (!IsActive)
            {
                return;
            }
            IsActive = false;
            s_tweens.Remove(this);
            if (complete)
            {
                if (!m_started)
                {
                    Startup();
                }
                Apply(EndFraction());
                m_onComplete?.Invoke();
            }
        }

        /// <summary>
        /// Advances every tween by this frame's game time; a tween whose target is destroyed is
        /// killed.
        /// </summary>
        private static void UpdateAll()
        {
            foreach (Tween tween in s_tweens.ToArray())
            {
                if (!tween.IsActive || tween.m_createdFrame == Time.frameCount)
                {
                    continue;
                }
                if ((object)tween.m_target != null && !tween.m_target)
                {
                    tween.KillTween(false);
                    continue;
                }
                try
                {
                    tween.Advance(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    tween.KillTween(false);
                }
            }
        }

        private void Advance(float dt)
        {
            if (m_delay > 0f)
            {
                m_delay -= dt;
                if (m_delay > 0f)
                {
                    return;
                }
                dt = -m_delay;
                m_delay = 0f;
            }
            if (!m_started)
            {
                m_started = true;
                Startup();
            }
            m_position += dt;
            int loop = m_duration > 0f ? (int)(m_position / m_duration) : int.MaxValue;
            if (m_loops >= 0 && loop >= m_loops)
            {
                Apply(EndFraction());
                m_onUpdate?.Invoke();
                IsActive = false;
                s_tweens.Remove(this);
                m_onComplete?.Invoke();
                return;
            }
            float p = (m_position - loop * m_duration) / m_duration;
            if (m_loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                p = 1f - p;
            }
            Apply(Evaluate(p));
            m_onUpdate?.Invoke();
        }

        private float EndFraction()
        {
            return m_loopType == LoopType.Yoyo && m_loops > 0 && m_loops % 2 == 0 ? 0f : 1f;
        }

        private float Evaluate(float t)
        {
            switch (m_ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                default:
                    return -t * (t - 2f);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        protected Tweener(UnityEngine.Object target, float duration) : base(target, duration)
        {
        }
    }

    /// <summary>
    /// Tweens one value through its getter and setter.
    /// </summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> m_getter;
        private readonly DOSetter<T> m_setter;
        private readonly T m_endValue;
        private readonly Func<T, T, float, T> m_lerp;
        private T m_startValue;

        public TweenerCore(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
            : base(target, duration)
        {
            m_getter = getter;
            m_setter = setter;
            m_endValue = endValue;
            m_lerp = lerp;
        }

        protected override void Startup()
        {
            m_startValue = m_getter();
        }

        protected override void Apply(float t)
        {
            m_setter(m_lerp(m_startValue, m_endValue, t));
        }
    }
}
