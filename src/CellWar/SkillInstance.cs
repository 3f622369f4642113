/*
 * Runs a skill's frame timeline and defines the triggers that skills and buffs are built from.
 * Start adds the configured attack-speed and cooldown-speed percentages, scales the frame counts
 * by attack speed, and hands FX triggers to FxSystem as clones. It also plays skill buffs right
 * away and counts the animation triggers. On each frame, UpdateTriggers rescales if the speed
 * changed, moves the base timeline forward, and raises the first-stage, update and cooldown-end
 * callbacks. End removes the attack-speed percentages and CdEnd removes the cooldown-speed
 * percentage, so each runs at most once per Start. The buff triggers read their settings from
 * queued string arguments, and the stat modifiers record what they add so that exit takes back
 * exactly that amount.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ConfigData;
using SimpleSys;

namespace CellWar
{
/// <summary>
/// SkillManager recycles instances once the cooldown ends. Init copies the configured frame counts
/// from a template instance, and Start then prepares the instance for each use.
/// </summary>
public class SkillInstance : SimpeInstance<SkillInstance>
{
    /// <summary>
    /// Start sets this and marks this instance as the data's skill. SetSpeed, End, CdEnd and Runing
    /// read it, so Start must run before any of them.
    /// </summary>
    private InstanceData m_idata;

    public bool IsNormalAttack = true;
    public float AnimatorSpeedBeforePlaySkill = 1;
    /// <summary>
    /// The setter also resets the working counter m_cdFramerCounter. SetSpeed later rescales that
    /// counter and WaitFrame extends it, so the configured value stays unchanged.
    /// </summary>
    public int CdFrameCount
    {
        get { return m_cdFrameCount; }
        set
        {
            m_cdFrameCount = value;
            m_cdFramerCounter = m_cdFrameCount;
        }
    }

    /// <summary>
    /// 一阶段帧数（发射）
    /// </summary>
    public int FirstStageFrameCount
    {
        get { return m_firstStageFrameCount; }
        set
        {
            m_firstStageFrameCount = value;
            m_firstStageFrameCounter = m_firstStageFrameCount;
        }
    }

    /// <summary>
    /// The unrounded value is computed in UpdateTriggers as elapsed frames over the speed-scaled
    /// end frame count. For example, 20 of 40 frames gives 0.5.
    /// </summary>
    public float ElapsedPercent { get { return FloatTool.Round((float) m_elapsedPercent, 4); } }
    public int AnimationCount { get { return m_animationCount; } }
    public List<ITrigger> FxRuningTriggers { get { return m_fxRuningTriggers; } }
    public Action<InstanceData> OnCdEnd;
    public Action<InstanceData> OnUpdate;
    public Action<InstanceData> OnFirstStageEnd;
    /// <summary>
    /// Start resets this to float.MaxValue, so the first SetSpeed call afterwards sees a change for
    /// any ordinary speed and rescales every frame count.
    /// </summary>
    private float m_lastSpeed = float.MaxValue;
    private int m_cdFramerCounter = 0;
    private int m_cdFrameCount = 0;

    public float AttackDistance; //攻击距离
    public float AttackInnerOutDistance; //攻击内外距离
    /// <summary>
    /// Holds the original FX triggers, which are taken out of m_triggers for the length of a run so
    /// the base timeline does not run them. m_fxRuningTriggers holds their clones that FxSystem
    /// plays. CdEnd puts the originals back.
    /// </summary>
    private List<ITrigger> m_fxTriggers = new List<ITrigger>();
    private List<ITrigger> m_fxRuningTriggers = new List<ITrigger>();
    /// <summary>
    /// The configured first-stage length. m_firstStageFrameCounter is the speed-scaled copy that
    /// UpdateTriggers and Runing compare against.
    /// </summary>
    public int m_firstStageFrameCount = 0;
    public int m_firstStageFrameCounter = 0;
    private float m_elapsedPercent = 0f;
    private int m_animationCount = 0;
    /// <summary>
    /// Assigns through the properties rather than the fields, so the working counters start equal
    /// to the configured counts.
    /// </summary>
    public override void Init(SkillInstance inst)
    {
        base.Init(inst);
        CdFrameCount = inst.CdFrameCount;
        FirstStageFrameCount = inst.FirstStageFrameCount;
    }

    /// <summary>
    /// Does nothing unless AttackSpeedPercent has changed since the last call. Frame counts are
    /// always divided from their initial values, so repeated changes never compound. For example,
    /// EndFrameCount 60 at speed 1.5 gives 40. Cooldown is scaled by SkillCdSpeedPercent instead,
    /// but only inside this same change check.
    /// </summary>
    protected void SetSpeed()
    {
        if (m_lastSpeed != m_idata.SelfSession.SessionData.AttackSpeedPercent)
        {
            m_lastSpeed = m_idata.SelfSession.SessionData.AttackSpeedPercent;
            float cdSpeed = m_idata.SelfSession.SessionData.SkillCdSpeedPercent;
            // Once the lifetime has ended, the timeline and trigger frames are no longer rescaled,
            // but the cooldown can still be.
            if (!IsLifeEnd)
            {
                m_endFrameCounter = (int) FloatTool.Round(EndFrameCount/m_lastSpeed, 4);
                m_firstStageFrameCounter = (int) FloatTool.Round(FirstStageFrameCount/m_lastSpeed, 4);
                var ac = m_idata.SelfSession.GetElement<AnimationComponent>();
                if (ac != null)
                {
                    // The three skill animation states are given the scaled end frame so that
                    // playback ends together with the timeline.
                    AnimatorSystem.SetAnimationEndFrame(ac, "Base Layer.Skill1", m_endFrameCounter);
                    AnimatorSystem.SetAnimationEndFrame(ac, "Base Layer.Skill2", m_endFrameCounter);
                    AnimatorSystem.SetAnimationEndFrame(ac, "Base Layer.Skill3", m_endFrameCounter);
                }
                
                for (int i = m_triggers.Count - 1; i >= 0; i--)
                {
                    ITrigger trigger = m_triggers[i];
                    trigger.StartFrameCount = (int) FloatTool.Round(trigger.InitStartFrameCount/m_lastSpeed, 4);
                    trigger.EndFrameCount = (int) FloatTool.Round(trigger.InitEndFrameCount/m_lastSpeed, 4);
                }

                // The clones running in FxSystem are rescaled as well, so effects that are already
                // playing follow a speed change made mid-skill.
                for (int i = m_fxRuningTriggers.Count - 1; i >= 0; i--)
                {
                    ITrigger trigger = m_fxRuningTriggers[i];
                    trigger.StartFrameCount = (int) FloatTool.Round(trigger.InitStartFrameCount/m_lastSpeed, 4);
                    trigger.EndFrameCount = (int) FloatTool.Round(trigger.InitEndFrameCount/m_lastSpeed, 4);
                }
            }

            if (!IsCdEnd)
            {
                // Adds DelayCDCount after scaling. The cooldown is never allowed to end before the
                // skill does. For example, CdFrameCount 30 at speed 1 with a delay of 2 gives 32.
                // If the end counter is 40, it becomes 40 + 2 = 42.
                m_cdFramerCounter = (int) FloatTool.Round(CdFrameCount/cdSpeed, 4) + m_idata.DelayCDCount;
                if (m_cdFramerCounter<m_endFrameCounter)
                {
                    m_cdFramerCounter = m_endFrameCounter + m_idata.DelayCDCount;
                }
                // Publishes the resulting cooldown length on the session's current skill data.
                m_idata.SelfSession.SessionData.CurSkillData.SkillCDFrameCount = m_cdFramerCounter;
            }
        }
    }
    /// <summary>
    /// The order matters here. The data must be stored before base.Start and the speed additions.
    /// The speeds must be added before SetSpeed so the scaling uses them. AdjustTriggers runs last,
    /// so FX clones copy start and end frames that are already scaled.
    /// </summary>
    public override void Start(TriggerData data, int frameIndex)
    {
        m_idata = (InstanceData) data;
        m_idata.Skill = this;
        m_elapsedPercent = 0;
        m_animationCount = 0;
        m_lastSpeed = float.MaxValue;
        base.Start(m_idata, frameIndex);
        // Skill1Speed and AttackSpeedPer raise attack speed, which End removes. AttackSpeedPer
        // also raises cooldown speed, which CdEnd removes.
        m_idata.SelfSession.SessionData.AddAttackSpeedPercent(m_idata.SelfSession.SessionData.ConfigData.Skill1Speed);
        m_idata.SelfSession.SessionData.AddAttackSpeedPercent(m_idata.SelfSession.SessionData.ConfigData.AttackSpeedPer);
        m_idata.SelfSession.SessionData.AddSkillCdSpeedPercent(m_idata.SelfSession.SessionData.ConfigData.AttackSpeedPer);
        SetSpeed();
        AdjustTriggers(frameIndex);
    }

    /// <summary>
    /// Walks backwards because FX triggers are removed from m_triggers during the loop. Each FX
    /// trigger is cloned along with its own cloned InstanceData, and the clone is registered with
    /// FxSystem at this frame. Skill buffs are played immediately with cloned data and stay in the
    /// list. Animation triggers are only counted.
    /// </summary>
    private void AdjustTriggers(int frameIndex)
    {
        m_fxTriggers.Clear();
        m_fxRuningTriggers.Clear();
        for (int i = m_triggers.Count - 1; i >= 0; i--)
        {
            ITrigger trigger = m_triggers[i];
            if (trigger is FxTrigger)
            {
                InstanceData instanceData = (InstanceData) m_idata.Clone();
                ITrigger cloneTrigger = trigger.Clone();
                m_fxRuningTriggers.Add(cloneTrigger);
                FxSystem.Instance.AddRuningTrigger(frameIndex, cloneTrigger, instanceData);
                m_fxTriggers.Add(trigger);
                m_triggers.RemoveAt(i);
            }
            else if (trigger is SkillBuffTrigger)
            {
                SkillBuffTrigger t = trigger as SkillBuffTrigger;
                InstanceData instanceData = (InstanceData)m_idata.Clone();
                m_idata.SelfSession.PlayBuff(t.BuffId, instanceData);
            }else if (trigger is AnimationTrigger)
            {
                m_animationCount ++;
            }
        }
    }

    /// <summary>
    /// SetSpeed runs before the base update so that this frame is judged against the current scaled
    /// counts. ElapsedPercent is taken after the base update has moved the elapsed count forward.
    /// </summary>
    public override void UpdateTriggers(int frameIndex, int dt)
    {
        SetSpeed();
        base.UpdateTriggers(frameIndex, dt);
        m_elapsedPercent = (float) m_elapsedFrameCount/m_endFrameCounter;
        // Fires only on the frame where the elapsed count equals the scaled first-stage length. A
        // length of 0 never fires.
        if (m_firstStageFrameCounter > 0 && m_elapsedFrameCount == m_firstStageFrameCounter)
        {
            FirstStageEnd();
        }
        Runing();
        // Because SetSpeed keeps the cooldown at least as long as the lifetime, this usually
        // happens after the timeline has ended.
        if (!IsCdEnd && m_elapsedFrameCount >= m_cdFramerCounter)
        {
            CdEnd();
        }
    }

    /// <summary>
    /// Each call pushes the cooldown deadline out by one frame. That frame therefore does not count
    /// toward the cooldown.
    /// </summary>
    protected override void WaitFrame()
    {
        base.WaitFrame();
        m_cdFramerCounter++;
    }

    /// <summary>
    /// Forces the skill to finish now by running the logic-executed step, End and CdEnd in
    /// sequence. End and CdEnd both guard against repeats, so calling this after the skill has
    /// already finished removes no percentage twice.
    /// </summary>
    public void Stop()
    {
        if (m_elapsedFrameCount >= 0)
        {
            LogicExecuted();
            End();
            CdEnd();
        }
    }

    /// <summary>
    /// The IsLifeEnd guard keeps the attack-speed percentages added in Start from being removed
    /// twice when Stop follows a natural end.
    /// </summary>
    protected override void End()
    {
        if (!IsLifeEnd)
        {
            base.End();
            m_idata.SelfSession.SessionData.RemoveAttackSpeedPercent(m_idata.SelfSession.SessionData.ConfigData.Skill1Speed);
            m_idata.SelfSession.SessionData.RemoveAttackSpeedPercent(m_idata.SelfSession.SessionData.ConfigData.AttackSpeedPer);
        }
    }

    /// <summary>
    /// m_isCdEnd makes this run once per use. Returning the original FX triggers to m_triggers lets
    /// the next Start find and clone them again. The instance is recycled before OnCdEnd runs, and
    /// the callback still receives this use's data.
    /// </summary>
    protected void CdEnd()
    {
        if (!m_isCdEnd)
        {
            m_isCdEnd = true;
            m_idata.SelfSession.SessionData.RemoveSkillCdSpeedPercent(m_idata.SelfSession.SessionData.ConfigData.AttackSpeedPer);
            m_triggers.AddRange(m_fxTriggers);
            m_fxTriggers.Clear();
            m_fxRuningTriggers.Clear();
            RemoveListeners();
            SkillManager.Instance.RecycleInstance(this);
            if (OnCdEnd != null)
            {
                OnCdEnd(m_idata);
            }
        }
    }

    /// <summary>
    /// If the target has died while the skill is still within its first stage (elapsed at or below
    /// the scaled first-stage length), the whole skill is stopped. Otherwise the per-frame update
    /// callback runs. With a first-stage length of 0, only elapsed frames of 0 or less qualify.
    /// </summary>
    protected void Runing()
    {
        if (m_idata.TargetSessionData != null && m_idata.TargetSessionData.IsDeath
            && m_elapsedFrameCount <= m_firstStageFrameCounter)
        {
            Stop();
        }
        else
        {
            if (OnUpdate == null) return;
            OnUpdate(m_idata);
        }
    }

    protected void FirstStageEnd()
    {
        if (OnFirstStageEnd == null) return;
        OnFirstStageEnd(m_idata);
    }
}

#region Trigger

public class AnimationTrigger : Trigger
{
    private int m_animationState;

    /// <summary>
    /// Arguments in order: start frame, then the animation state number. On enter, that state is
    /// played at speed 1 on the owning session.
    /// </summary>
    protected override void OnInit(Queue<string> args)
    {
        StartFrameCount = int.Parse(args.Dequeue());
        m_animationState = int.Parse(args.Dequeue());
    }

    protected override void InternalEnter(int frameIndex)
    {
        InstanceData data = (InstanceData) m_data;
        data.SelfSession.PlayClip(m_animationState, 1f);
    }
}

#endregion



#region BuffTrigger

public class BuffAddOrRemoveEnergyTrigger : BuffTrigger
{
    /// <summary>
    /// Interval is in frames before scaling. Each update divides it by MonsterCreateSpeedPercent.
    /// For example, 30 frames at 1.5 gives 20.
    /// </summary>
    private float m_initIntervalFrameCount;//行动力好感度改变的间隔 以固定帧数为单位
    private float m_currentIntervalFrameCount;

    private int m_energyValue; //每次影响行动力好感度数量
    private int m_energyFrameCounter;
    private bool m_isAdd = true; //是否为增加 否则为降低

    /// <summary>
    /// Arguments after the generic ones: interval, energy amount per tick, and "1" to add (any
    /// other value removes).
    /// </summary>
    protected override void OnInit(Queue<string> args)
    {
        ParseGenericArgs(args);
        m_initIntervalFrameCount = int.Parse(args.Dequeue());
        m_energyValue = int.Parse(args.Dequeue());
        m_isAdd = args.Dequeue() == "1";
        m_currentIntervalFrameCount = m_initIntervalFrameCount;
    }

    protected override void InternalEnter(int frameIndex)
    {
        base.InternalEnter(frameIndex);
        m_currentIntervalFrameCount = m_initIntervalFrameCount;
        m_energyFrameCounter = 0;
    }

    /// <summary>
    /// The interval is recomputed every frame, so a change in create speed affects the very next
    /// comparison. The counter restarts after each tick.
    /// </summary>
    protected override void InternalUpdate(int frameIndex)
    {
        m_energyFrameCounter++;
        
        m_currentIntervalFrameCount =FloatTool.Round(m_initIntervalFrameCount/iData.SelfSession.Data.MonsterCreateSpeedPercent,4);
        if (m_energyFrameCounter >= m_currentIntervalFrameCount)
        {
            m_energyFrameCounter = 0;
            if (m_isAdd)
            {
                iData.SelfSession.SessionData.PlayerSession.AddEnergy(m_energyValue);
            }
            else
            {
                iData.SelfSession.SessionData.PlayerSession.RemoveEnergy(m_energyValue);
            }
            // Dispatched with the same positive amount whether energy was added or removed.
            BattleSignal.Instance.CenterAssetAddWealthSignal.Dispatch(iData.SelfSession, CurrencyType.Energy, m_energyValue);
        }
    }
}

public class BuffAddOrRemoveHpTrigger : BuffTrigger
{
    private float m_initIntervalFrameCount;

    private float m_hpPercent;

    private int m_hpFrameCounter;

    /// <summary>
    /// Fractional hp that has not yet been applied. It carries between ticks and is cleared on
    /// enter, so rounding down does not lose hp over time.
    /// </summary>
    private float _error;

    private bool m_isAdd = true;//是否为增加 否则为降低

    /// <summary>
    /// Arguments after the generic ones: interval in frames (not speed-scaled), fraction of full hp
    /// per tick, and "1" to heal (otherwise damage).
    /// </summary>
    protected override void OnInit(Queue<string> args)
    {
        ParseGenericArgs(args);
        m_initIntervalFrameCount = int.Parse(args.Dequeue());
        m_hpPercent = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);

        m_isAdd = args.Dequeue() == "1";
    }

    protected override void InternalEnter(int frameIndex)
    {
        base.InternalEnter(frameIndex);
        m_hpFrameCounter = 0;
        _error = 0;
    }

    protected override void InternalUpdate(int frameIndex)
    {
        m_hpFrameCounter++;
        if (m_hpFrameCounter >= m_initIntervalFrameCount)
        {
            m_hpFrameCounter = 0;
            // For example, FullHp 250 at 0.01 gives 2.5. The first tick applies 2 and carries 0.5.
            // The second tick carries 1.0, so it applies 3 and the carry returns to 0. That makes
            // 5 over two ticks.
            float hp = iData.SelfSession.SessionData.FullHp*m_hpPercent;
            int i = (int)hp;
            float rem = hp - i;
            _error += rem;
            int adjust = (int)_error;
            if (adjust > 0)
            {
                i += adjust;
                _error -= adjust;
            }

            if (m_isAdd)
            {
                iData.SelfSession.AddHp(i);
            }
            else
            {
                iData.SelfSession.RemoveHp(i, false, iData.SelfSessionData);
            }
        }
    }
}

/// <summary>
/// 改变攻击属性
/// </summary>
public class BuffAttributeTypeTrigger : Trigger
{
    public BuffAttributeType AttributeType;

    /// <summary>
    /// Reads only an integer that is cast to BuffAttributeType. This class adds no enter, update or
    /// exit behaviour of its own.
    /// </summary>
    protected override void OnInit(Queue<string> args)
    {
        AttributeType = (BuffAttributeType) int.Parse(args.Dequeue());
    }
}

/// <summary>
/// Base class for stat modifiers that stack. Each AccumulativeEvent applies one stack. Each stack's
/// percent is recorded individually and the specific values are summed, so a subclass's
/// InternalExit can subtract exactly what was applied.
/// </summary>
public class BuffChangeBaseDataTrigger : BuffTrigger
{
    protected float m_changePercent; //改变百分比
    protected List<float> m_curChangePercentList; //当前改变百分比
    protected float m_changeSpecificValue; //改变具体值
    protected float m_curChangeSpecificValue; //当前改变的总和
    protected bool m_isAdd; //是否为增加 否则为降低
    private int m_times;

    public float ChangePercent { get { return m_changePercent; } }
    public float ChangeSpecificValue { get { return m_changeSpecificValue; } }
    public bool IsAdd { get { return m_isAdd; } }
    /// <summary>
    /// Arguments after the generic ones: "1" for add, the percent, and the specific value.
    /// </summary>
    protected override void OnInit(Queue<string> args)
    {
        ParseGenericArgs(args);
        m_isAdd = args.Dequeue() == "1";
        m_changePercent = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
        m_changeSpecificValue = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
        m_curChangePercentList = new List<float>();
        m_curChangeSpecificValue = 0;
        m_times = 0;
    }

    /// <summary>
    /// Clears any record from a previous run, applies the first stack, then replays every
    /// accumulation that arrived before iData was available.
    /// </summary>
    protected override void InternalEnter(int frameIndex)
    {
        base.InternalEnter(frameIndex);
        m_curChangePercentList.Clear();
        m_curChangeSpecificValue = 0;
        AccumulativeEvent();

        for (int i = 0; i < m_times; i++)
        {
            AccumulativeEvent();
        }
        m_times = 0;
    }

    /// <summary>
    /// If the trigger data has not been assigned yet, the stack is only counted. InternalEnter
    /// applies it later.
    /// </summary>
    public override void Accumulative(TriggerData data, int frameIndex)
    {
        base.Accumulative(data, frameIndex);
        if (iData == null)
        {
            m_times ++;
            return;
        }
        AccumulativeEvent();
    }

    public virtual void AccumulativeEvent()
    {
        if (iData.SelfSessionData == null || iData.SelfSessionData.IsDeath) return;
    }

    /// <summary>
    /// Gives the clone its own empty per-stack list, so the stacks recorded by the clone stay
    /// separate from those of the source trigger.
    /// </summary>
    public override ITrigger Clone()
    {
        BuffChangeBaseDataTrigger trigger = (BuffChangeBaseDataTrigger)base.Clone();
        trigger.m_curChangePercentList = new List<float>();
        return trigger;
    }
}

/// <summary>
/// 改变基础属性
/// </summary>
public class BuffChangeAttackTrigger : BuffChangeBaseDataTrigger
{
    /// <summary>
    /// For example, a percent of 0.1 and a value of 5 over three stacks records [0.1, 0.1, 0.1] and
    /// a sum of 15. Exit removes each 0.1 once and 15 once.
    /// </summary>
    public override void AccumulativeEvent()
    {
        base.AccumulativeEvent();

        if (m_changePercent != 0)
        {
            iData.SelfEntitySession.Data.AddAttackPercent(m_changePercent);
            m_curChangePercentList.Add(m_changePercent);
        }

        if (m_changeSpecificValue != 0)
        {
            iData.SelfEntitySession.Data.AddAttackSpecificValue(m_changeSpecificValue);
            m_curChangeSpecificValue += m_changeSpecificValue;
        }
    }

    protected override void InternalExit()
    {
        for (int i = 0; i < m_curChangePercentList.Count; i++)
        {
            iData.SelfEntitySession.Data.RemoveAttackPercent(m_curChangePercentList[i]);
        }
        if (m_curChangeSpecificValue != 0)
        {
            iData.SelfEntitySession.Data.RemoveAttackSpecificValue(m_curChangeSpecificValue);
        }
    }
}

/// <summary>
/// 改变基础属性
/// </summary>
public class BuffChangeModelTrigger : BuffChangeBaseDataTrigger
{
    /// <summary>
    /// After each stack, SetModelScale is called so the new model values take effect immediately.
    /// </summary>
    public override void AccumulativeEvent()
    {
        base.AccumulativeEvent();

        if (m_changePercent != 0)
        {
            iData.SelfEntitySession.Data.AddModelPercent(m_changePercent);
            m_curChangePercentList.Add(m_changePercent);
        }

        if (m_changeSpecificValue != 0)
        {
            iData.SelfEntitySession.Data.AddModelSpecificValue(m_changeSpecificValue);
            m_curChangeSpecificValue += m_changeSpecificValue;
        }
        iData.SelfSession.SetModelScale();
    }

    /// <summary>
    /// The scale is refreshed after removal too, so the model returns to its unbuffed size.
    /// </summary>
    protected override void InternalExit()
    {
        for (int i = 0; i < m_curChangePercentList.Count; i++)
        {
            iData.SelfEntitySession.Data.RemoveModelPercent(m_curChangePercentList[i]);
        }
        if (m_curChangeSpecificValue != 0)
        {
            iData.SelfEntitySession.Data.RemoveModelSpecificValue(m_curChangeSpecificValue);
        }
        iData.SelfSession.SetModelScale();
    }
}

/// <summary>
/// 改变攻击速度
/// </summary>
public class BuffChangeAttackSpeedTrigger : BuffChangeBaseDataTrigger
{
    /// <summary>
    /// Same stacking pattern, applied to the entity data's attack-speed percent and specific value.
    /// </summary>
    public override void AccumulativeEvent()
    {
        base.AccumulativeEvent();

        if (m_changePercent != 0)
        {
            iData.SelfEntitySession.Data.AddAttackSpeedPercent(m_changePercent);
            m_curChangePercentList.Add(m_changePercent);
        }

        if (m_changeSpecificValue != 0)
        {
            iData.SelfEntitySession.Data.AddAttackSpeedSpecificValue(m_changeSpecificValue);
            m_curChangeSpecificValue += m_changeSpecificValue;
        }
    }

    protected override void InternalExit()
    {
        for (int i = 0; i < m_curChangePercentList.Count; i++)
        {
            iData.SelfEntitySession.Data.RemoveAttackSpeedPercent(m_curChangePercentList[i]);
        }
        if (m_curChangeSpecificValue != 0)
        {
            iData.SelfEntitySession.Data.RemoveAttackSpeedSpecificValue(m_curChangeSpecificValue);
        }
    }
}

/// <summary>
/// 改变攻击范围
/// </summary>
public class BuffChangeAttackRangeTrigger : BuffChangeBaseDataTrigger
{
    /// <summary>
    /// Same stacking pattern, applied to attack range.
    /// </summary>
    public override void AccumulativeEvent()
    {
        base.AccumulativeEvent();

        if (m_changePercent != 0)
        {
            iData.SelfEntitySession.Data.AddAttackRangePercent(m_changePercent);
            m_curChangePercentList.Add(m_changePercent);
        }

        if (m_changeSpecificValue != 0)
        {
            iData.SelfEntitySession.Data.AddAttackRangeSpecificValue(m_changeSpecificValue);
            m_curChangeSpecificValue += m_changeSpecificValue;
        }
    }

    protected override void InternalExit()
    {
        for (int i = 0; i < m_curChangePercentList.Count; i++)
        {
            iData.SelfEntitySession.Data.RemoveAttackRangePercent(m_curChangePercentList[i]);
        }
        if (m_curChangeSpecificValue != 0)
        {
            iData.SelfEntitySession.Data.RemoveAttackRangeSpecificValue(m_curChangeSpecificValue);
        }
    }
}

/// <summary>
/// 改变警戒范围
/// </summary>
public class BuffChangeAlertRangeTrigger : BuffChangeBaseDataTrigger
{
    /// <summary>
    /// Same stacking pattern, applied to alert range.
    /// </summary>
    public override void AccumulativeEvent()
    {
        base.AccumulativeEvent();

        if (m_changePercent != 0)
        {
            iData.SelfEntitySession.Data.AddAlertRangePercent(m_changePercent);
            m_curChangePercentList.Add(m_changePercent);
        }

        if (m_changeSpecificValue != 0)
        {
            iData.SelfEntitySession.Data.AddAlertRangeSpecificValue(m_changeSpecificValue);
            m_curChangeSpecificValue += m_changeSpecificValue;
        }
    }

    protected override void InternalExit()
    {
        for (int i = 0; i < m_curChangePercentList.Count; i++)
        {
            iData.SelfEntitySession.Data.RemoveAlertRangePercent(m_curChangePercentList[i]);
        }
        if (m_curChangeSpecificValue != 0)
        {
            iData.SelfEntitySession.Data.RemoveAlertRangeSpecificValue(m_curChangeSpecificValue);
        }
    }
}

/// <summary>
/// 改变血量上限
/// </summary>
public class BuffChangeHpLimitTrigger : BuffChangeBaseDataTrigger
{
    /// <summary>
    /// SetHpLimit is called after each stack and after exit so the session picks up the changed hp
    /// limit.
    /// </summary>
    public override void AccumulativeEvent()
    {
        base.AccumulativeEvent();

        if (m_changePercent != 0)
        {
            iData.SelfEntitySession.Data.AddHpLimitPercent(m_changePercent);
            m_curChangePercentList.Add(m_changePercent);
        }

        if (m_changeSpecificValue != 0)
        {
            iData.SelfEntitySession.Data.AddHpLimitSpecificValue(m_changeSpecificValue);
            m_curChangeSpecificValue += m_changeSpecificValue;
        }
        iData.SelfSession.SetHpLimit();
    }

    protected override void InternalExit()
    {
        for (int i = 0; i < m_curChangePercentList.Count; i++)
        {
            iData.SelfEntitySession.Data.RemoveHpLimitPercent(m_curChangePercentList[i]);
        }
        if (m_curChangeSpecificValue != 0)
        {
            iData.SelfEntitySession.Data.RemoveHpLimitSpecificValue(m_curChangeSpecificValue);
        }
        iData.SelfSession.SetHpLimit();
    }
}

#endregion
}
