/*
 * Wraps an entity's Unity Animator. Init finds the Animator on the host transform and subscribes
 * to every AnimatorStateBehaviour on its controller; those behaviours then report state enter,
 * update and exit through OnClipEnter, OnClipUpdate and OnClipExit to the OnEnter, OnUpdate and
 * OnExit delegates. AddState registers AnimationValue records keyed by the hash of a full state
 * path, and HasState looks them up by parameter value. OnRemove detaches the same handlers, so
 * Init has to run before the component is removed.
 */
using SimpleECS;
using System.Collections.Generic;
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// Integer action values plus state paths prefixed with "Base Layer.", the layer-qualified form
    /// that Animator.StringToHash in AddState turns into dictionary keys.
    /// </summary>
    public class AnimatorParaName
    {
        /// <summary>
        /// -1 lies outside the 0..6 range used by the other action values.
        /// </summary>
        public const int None = -1;
        public const int Birth = 0;
        public const int Idle = 1;
        public const int Walk = 2;
        public const int Skill1  = 3;
        public const int Skill2 = 4;
        public const int Death = 5;
        public const int Skill3 = 6;

        public const string NoneName = "Base Layer.None";
        public const string BirthName = "Base Layer.Birth";
        public const string IdleName = "Base Layer.Idle";
        public const string WalkName = "Base Layer.Walk";
        public const string Skill1Name = "Base Layer.Skill1";
        public const string Skill2Name = "Base Layer.Skill2";
        public const string DeathName = "Base Layer.Death";
        public const string Skill3Name = "Base Layer.Skill3";
        public const string FirstUpName = "Base Layer.FirstUp";
        public const string FirstIdleName = "Base Layer.FirstIdle";
        public const string SecondUpName = "Base Layer.SecondUp";
        public const string SecondIdleName = "Base Layer.SecondIdle";
        public const string Skill1IdleName = "Base Layer.Skill1Idle";
        public const string Idle1Name = "Base Layer.Idle1";
        public const string Idle2Name = "Base Layer.Idle2";
        public const string Idle3Name = "Base Layer.Idle3";
        public const string Idle4Name = "Base Layer.Idle4";
        public const string Idle5Name = "Base Layer.Idle5";
        public const string Activation1Name = "Base Layer.Activation1";
        public const string Activation2Name = "Base Layer.Activation2";
        public const string Activation3Name = "Base Layer.Activation3";
        public const string Activation4Name = "Base Layer.Activation4";
        public const string Death1Name = "Base Layer.Death1";
        public const string Death2Name = "Base Layer.Death2";
        public const string Death3Name = "Base Layer.Death3";
        public const string Death4Name = "Base Layer.Death4";
    }

	public class AnimationValue
	{
        /// <summary>
        /// Full state path given to AddState; Parameter holds the integer value that HasState
        /// compares against.
        /// </summary>
        public string Name;
        public int Parameter;
		//动作的帧数
		public int InitEndFrameCount;
        //动作当前的总帧数
        public int CurrentEndFrameCount;
        //进度百分比
        public float FrameElapsedPercent;
		//当前的帧
		public int FrameElapsedCount;
		public bool IsMatchFrame;
        //循环次数
        public int LoopCount;
        //是否为外部控制
        public bool IsOtherControl;
	}

    public class AnimationComponent : EntityComponent<AnimationComponent>
    {
        public System.Action<AnimationComponent, AnimatorStateInfo> OnEnter;
        public System.Action<AnimationComponent, AnimatorStateInfo> OnUpdate;
        public System.Action<AnimationComponent, AnimatorStateInfo> OnExit;

        /// <summary>
        /// Set by Init from the host's Animator component; OverridClip later swaps its controller.
        /// </summary>
        private Animator m_animator;
        private string m_animatorName;
        private AnimatorOverrideController m_overridAnimator;
        private int m_monsterId;

        public int CurrentState;
        /// <summary>
        /// Keyed by Animator.StringToHash of the full state path, e.g. AddState("Base Layer.Idle",
        /// 1, n) stores the record under that path's hash, which can be compared with an
        /// AnimatorStateInfo full path hash.
        /// </summary>
        private Dictionary<int, AnimationValue> m_animationState = new Dictionary<int, AnimationValue>();

        public SkillInstance CurrentSkill;

        private float m_speed = 1;
        /// <summary>
        /// Default parameter name, overwritten by the paraName argument of Init.
        /// </summary>
        private string m_paraName = "ActionId";
        public MonsterSession Session;
        public int ReplayClipHash = -1;
        public Queue<int> WaitForPlayStates = new Queue<int>();

        public Dictionary<int, AnimationValue> AnimationState { get { return m_animationState; } }
        public Animator EntityAnimator { get { return m_animator; } }
        public string AnimatorName { get { return m_animatorName; } set { m_animatorName = value; } }
        public float Speed { get { return m_speed; } set { m_speed = value; } }
        public string ParaName { get { return m_paraName; } set { m_paraName = value; } }

        public int MonsterId { get { return m_monsterId; } }

        /// <summary>
        /// Order matters: session, parameter name and id are stored first, then the Animator is
        /// fetched and its controller name cached, and finally each state behaviour's three events
        /// get this component's handlers. Calling Init twice subscribes the handlers twice, so
        /// every event would reach the delegates twice.
        /// </summary>
        public void Init(MonsterSession session, Transform animatorHost, int monsterId, string paraName = "ActionId")
        {
            Session = session;
            ParaName = paraName;
            m_monsterId = monsterId;

            m_animator = animatorHost.GetComponent<Animator>();
            if (m_animator != null)
            {
                // Caches the controller name once; a controller assigned later through OverridClip
                // does not update it.
                m_animatorName = m_animator.runtimeAnimatorController.name;
            }
            var bs = m_animator.GetBehaviours<AnimatorStateBehaviour>();
            for (int i = 0; i < bs.Length; ++i)
            {
                bs[i].OnAnimationEnter += OnClipEnter;
                bs[i].OnAnimationUpdate += OnClipUpdate;
                bs[i].OnAnimationExit += OnClipExit;
            }
        }

        /// <summary>
        /// Only name, parameter and initial end frame are set; the other AnimationValue fields
        /// start at their defaults. Dictionary.Add throws ArgumentException when the same state
        /// path is added twice.
        /// </summary>
        public void AddState(string name, int value, int endFrameCount)
        {
            AnimationValue ai = new AnimationValue
            {
                Name = name,
                Parameter = value,
                InitEndFrameCount = endFrameCount
            };

            m_animationState.Add(Animator.StringToHash(name), ai);
        }

        /// <summary>
        /// Matches on Parameter rather than the hash key, so it scans all records; e.g. after
        /// AddState(IdleName, Idle, 30), HasState(1) returns true.
        /// </summary>
        public bool HasState(int state)
        {
            foreach(var e in m_animationState.Values)
            {
                if(e.Parameter == state)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces the Animator's runtime controller with the given override controller.
        /// </summary>
        public void OverridClip(AnimatorOverrideController aoc)
        {
            m_animator.runtimeAnimatorController = aoc;
        }

        /// <summary>
        /// Each forwarder drops the event when no delegate is attached and otherwise passes this
        /// component with the state info, so one handler can serve many entities.
        /// </summary>
        private void OnClipEnter(AnimatorStateInfo stateInfo)
        {
            if (OnEnter == null)
                return;
            OnEnter(this, stateInfo);
        }
        private void OnClipUpdate(AnimatorStateInfo stateInfo)
        {
            if (OnUpdate == null)
                return;
            OnUpdate(this, stateInfo);
        }
        private void OnClipExit(AnimatorStateInfo stateInfo)
        {
            if (OnExit == null)
                return;
            OnExit(this, stateInfo);
        }

        /// <summary>
        /// After the base removal logic, unsubscribes the handlers Init added from the behaviours
        /// of the controller currently on the Animator.
        /// </summary>
        protected override void OnRemove()
        {
            base.OnRemove();
            var bs = m_animator.GetBehaviours<AnimatorStateBehaviour>();
            for (int i = 0; i < bs.Length; ++i)
            {
                bs[i].OnAnimationEnter -= OnClipEnter;
                bs[i].OnAnimationUpdate -= OnClipUpdate;
                bs[i].OnAnimationExit -= OnClipExit;
            }
        }
    }
}
