/*
 * An ECS system that runs skills for every SkillComponent on each update. Queued casts are
 * dequeued, fetched from SkillManager by SkillId, given this system's lifecycle handlers and
 * started at the current battle frame. They are then added to RuningSkills. Each running skill
 * then advances one frame, and skills whose cooldown has ended leave the list. The handlers pass
 * events to the owner's session: the unit is marked as attacked, the skill animation states are
 * reset, and skills with ids below SkillIdArea switch the unit to AttackState and clear its
 * running list when their cooldown ends.
 */
using UnityEngine;
using SimpleECS;
using SimpleSys;
using BelriLix;
namespace CellWar
{
    /// <summary>
    /// 技能系统
    /// </summary>
    public class SkillSystem : EntitySystem
    {
        public SkillSystem()
        {

        }
        public override void Initialize(int id)
        {
            base.Initialize(id);
            // Registers Process to run for each SkillComponent on every update.
            AddUpdate<SkillComponent>(Process);
        }

        private void Process(SkillComponent component)
        {
            // In the DestroyShield state, queued casts are dropped before they start. Skills that
            // are already running keep updating.
            if (component.SessionData != null &&
                component.SessionData.SessionState == SessionStateType.DestroyShield)
            {
                component.WaitForRunSkills.Clear();
            }
            //运行
            while (component.WaitForRunSkills.Count>0)
            {
                InstanceData instData = component.WaitForRunSkills.Dequeue();
                SkillInstance skill=SkillManager.Instance.GetInstance(instData.SkillId);
                // Handlers are set again on every fetch, so an instance that has been used before
                // still reports to this system.
                skill.OnEnter = OnEnter;
                skill.OnLogicExecuted = OnLogicExecuted;
                skill.OnFirstStageEnd = OnFirstStageEnd;
                skill.OnUpdate = OnUpdate;
                skill.OnExit = OnExit;
                skill.OnCdEnd = OnCdEnd;
                skill.OnTriggerEnter = OnTriggerEnter;
                skill.OnTriggerExit = OnTriggerExit;
                // Skills start at BattleData's frame count, and the loop below advances them one
                // frame per Process call.
                skill.Start(instData, BattleData.Instance.FrameCount);
                component.RuningSkills.Add(skill);
            }
            // Walks backwards because a skill's update can shrink the list. OnCdEnd can clear all
            // of RuningSkills.
            for (int i = component.RuningSkills.Count - 1; i >= 0; i--)
            {
                // For example, with three skills, i = 2 updates and its OnCdEnd clears the list.
                // At i = 1 the count is 0, so 1 > -1 and the loop stops.
                if (i > component.RuningSkills.Count - 1)
                {
                    //执行触发器后，judge结果有关闭本身逻辑，需要终止循环
                    break;
                }
                SkillInstance skill = component.RuningSkills[i];
                if (skill != null)
                {
                    // A skill whose cooldown has ended leaves the list in the same pass, before a
                    // later cast can take its recycled instance out of the pool again.
                    if (skill.IsCdEnd == false)
                    {
                        skill.UpdateTriggers(BattleData.Instance.FrameCount, 1);
                    }
                    // The index check keeps RemoveAt within range when the update just cleared the
                    // list.
                    if (skill.IsCdEnd && i < component.RuningSkills.Count)
                    {
                        component.RuningSkills.RemoveAt(i);
                    }
                }
                else
                {
                    // Null entries are logged with their index and removed.
                    Debug.LogWarning(string.Format("skill:{0} null", i));
                    component.RuningSkills.RemoveAt(i);
                }
                
            }
        }

        /// <summary>
        /// Marks the owner as attacked, resets the three skill animation states and notifies the
        /// session that the skill has started.
        /// </summary>
        private void OnEnter(TriggerData data)
        {
            InstanceData instData = (InstanceData)data;
            instData.SelfSession.SessionData.IsAttacked = true;
            AnimationComponent anim = instData.SelfSession.GetElement<AnimationComponent>();
            if (anim != null)
            {
                anim.CurrentSkill = instData.Skill;
                AnimatorSystem.InitAnimationElapsed(anim, "Base Layer.Skill1");
                AnimatorSystem.InitAnimationElapsed(anim, "Base Layer.Skill2");
                AnimatorSystem.InitAnimationElapsed(anim, "Base Layer.Skill3");
            }
            // Ids below SkillIdArea force the AttackState transition. Ids at or above it leave the
            // state machine alone.
            if (instData.SkillId < BattleData.Instance.SkillIdArea)
            {
                instData.SelfSession.Fsm.ChangeState<AttackState>(instData.SelfSession, null);
            }
            instData.SelfSession.OnSkillEnter(instData);
        }
        /// <summary>
        /// These empty handlers are still assigned in Process, so the skill's callbacks are
        /// non-null.
        /// </summary>
        private void OnLogicExecuted(TriggerData data)
        {
        }
        private void OnFirstStageEnd(InstanceData data)
        {
        }
        private void OnUpdate(InstanceData data)
        {
            // Unlike OnEnter and OnExit, this handler checks for a missing session and skips it.
            if (data.SelfSession != null)
            {
                data.SelfSession.OnSkillUpdate(data);
            }
        }
        /// <summary>
        /// Mirrors OnEnter: it records exit info on the same three animation states and then tells
        /// the session that the skill has ended.
        /// </summary>
        private void OnExit(TriggerData data)
        {
            InstanceData instData = (InstanceData)data;
            AnimationComponent anim = instData.SelfSession.GetElement<AnimationComponent>();
            if (anim != null)
            {
                anim.CurrentSkill = instData.Skill;
                AnimatorSystem.SetAnimationExitInfo(anim, "Base Layer.Skill1");
                AnimatorSystem.SetAnimationExitInfo(anim, "Base Layer.Skill2");
                AnimatorSystem.SetAnimationExitInfo(anim, "Base Layer.Skill3");
            }
            instData.SelfSession.OnSkillExit(instData);
        }
        private void OnCdEnd(InstanceData data)
        {
            // For a skill below SkillIdArea, the whole RuningSkills list is cleared, not just this
            // skill. This is why the loop in Process checks its bounds.
            if (data.SkillId < BattleData.Instance.SkillIdArea &&
                data.SkillComponent != null)
            {
                data.SkillComponent.RuningSkills.Clear();
            }
            data.SelfSession.OnSkillCdEnd(data);
        }

        private void OnTriggerEnter(ITrigger trigger)
        {
            Trigger t = trigger as Trigger;
            InstanceData stdata = (InstanceData)t.Data;
            // Only the trigger's data is null-checked. The session receives the original ITrigger.
            if (stdata != null)
            {
                stdata.SelfSession.OnFightTriggerEnter(trigger);
            }
        }

        private void OnTriggerExit(ITrigger trigger)
        {
            Trigger t = trigger as Trigger;
            InstanceData stdata = (InstanceData)t.Data;
            if (stdata != null)
            {
                stdata.SelfSession.OnFightTriggerExit(trigger);
            }
        }
    }
}
