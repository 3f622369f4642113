/*
 * Drives monster AI for every AIComponent. UpdateSystem decides whether the behaviour ticks on
 * this update. The behaviour then ticks with the component's input and output data. RuningAI acts
 * on the NextState and CurSkillData left in the monster's session data, either by playing a skill
 * or by changing the state machine. While both an attack target and a warning target are alive,
 * the tick runs once every four updates; otherwise it runs on every update. A separate steering
 * calculation, reached through GetNewDir, combines separation, cohesion, alignment and the pull
 * toward MoveTarget, using static scratch fields shared by all units.
 */
using System.Collections.Generic;
using BelriLix;
using SimpleECS;
using UnityEngine;

namespace CellWar
{
    [AddComponentMenu("EntitySystem/AISystem")]
    public class AISystem : EntitySystem
    {
        public override void Initialize(int id)
        {
            base.Initialize(id);
            AddUpdate<AIComponent>(UpdateSystem);
        }

        /// <summary>
        /// Units that are missing, disabled, stopped or still being born are skipped without
        /// touching their counter.
        /// </summary>
        public void UpdateSystem(AIComponent aiComponent)
        {
            if (aiComponent == null || !aiComponent.isActiveAndEnabled || aiComponent.IsStop)
                return;
            if (aiComponent.MonsterData.SessionState == SessionStateType.Birth)
                return;
            
            aiComponent.IntervalCounter++;
            
            // With neither a live attack target nor a live warning target, walk data left from an
            // earlier chase is cleared before the tick.
            if(aiComponent.MonsterData.AttackTargetData == null || aiComponent.MonsterData.AttackTargetData.IsDeath)
            {
                if (aiComponent.MonsterData.WarningTargetData == null || aiComponent.MonsterData.WarningTargetData.IsDeath)
                {
                    aiComponent.Monster.ClearAIWalkData();
                    aiComponent.IntervalCounter = 4;
                }
            }

            // Either target being missing or dead is enough to force an immediate tick; the block
            // above only adds the walk-data reset for the case where both are gone.
            if(aiComponent.MonsterData.AttackTargetData == null || aiComponent.MonsterData.AttackTargetData.IsDeath
                || aiComponent.MonsterData.WarningTargetData == null || aiComponent.MonsterData.WarningTargetData.IsDeath)
            {
                aiComponent.IntervalCounter = 4;
            }

            if (aiComponent.IntervalCounter >= 4)
            {
                // The counter is reset before ticking, so with both targets alive it climbs 1, 2,
                // 3, 4 and the behaviour runs on every fourth call.
                aiComponent.IntervalCounter = 0;
                aiComponent.CurBehavior.Tick(aiComponent.InputData, aiComponent.OutputData);
                RuningAI(aiComponent);
            }
        }

        /// <summary>
        /// Units that are being born, dying, destroyed or losing a shield are left alone. For Walk,
        /// Idle and StandBy the state machine changes only when the current state differs, so a
        /// state is not re-entered on every tick.
        /// </summary>
        void RuningAI(AIComponent component)
        {
            if (component.MonsterData.SessionState == SessionStateType.DestroyShield
                || component.MonsterData.SessionState == SessionStateType.Death
                || component.MonsterData.SessionState == SessionStateType.Birth
                || component.MonsterData.SessionState == SessionStateType.Destroy)
                return;

            // Attack does nothing without CurSkillData. A skill starts when the unit is not yet
            // attacking; while already attacking, it restarts only for combo or continuous skills.
            if (component.MonsterData.NextState == SessionStateType.Attack)
            {// 进攻状态
                if (component.MonsterData.CurSkillData != null)
                {
                    if (component.MonsterData.SessionState != SessionStateType.Attack)
                    {
                        component.Monster.PlaySkill(component.MonsterData.CurSkillData.SkillId);
                    }
                    else if (component.MonsterData.IsSkillCombo || component.MonsterData.IsSkillContinuity)
                    {
                        component.Monster.PlaySkill(component.MonsterData.CurSkillData.SkillId);
                    }
                    else
                    {
                        //frame differ, not need to trigger attack
                        return;
                    }
                }
            }
            else if (component.MonsterData.NextState == SessionStateType.Walk)
            {// 行走状态
                if (component.MonsterData.SessionState != SessionStateType.Walk)
                {
                    component.Monster.Fsm.ChangeState<WalkState>(component.Monster);
                }
            }
            else if (component.MonsterData.NextState == SessionStateType.Idle)
            {// 待机状态
                if (component.MonsterData.SessionState != SessionStateType.Idle)
                {
                    component.Monster.Fsm.ChangeState<Idletate>(component.Monster);
                }
            }
            else if (component.MonsterData.NextState == SessionStateType.StandBy)
            {// 阻挡状态
                if (component.MonsterData.SessionState != SessionStateType.StandBy)
                {
                    component.Monster.Fsm.ChangeState<StandbyState>(component.Monster);
                }
            }
        }

        /// <summary>
        /// Collects every other monster within dist (inclusive) by scanning all of
        /// BattleData.MonsterDic, so each call costs one pass over all monsters. Entries failing
        /// IsMonster and the unit itself, matched by Id, are excluded.
        /// </summary>
        static List<MonsterSession> GetMonsters(AIComponent component, float dist)
        {
            var monsters = new List<MonsterSession>();
            foreach (var item in Singleton<BattleData>.Instance.MonsterDic.Values)
            {
                if (!item.IsMonster(item.SessionData.ConfigData))
                    continue;
                
                if (item.SessionData.Id == component.MonsterData.Id)
                    continue;

                float distance = Vector3.Distance(item.SessionData.Position, component.Monster.SessionData.Position);
                if (distance <= dist)
                {
                    monsters.Add(item);
                }
            }
            return monsters;
        }

        /// <summary>
        /// These fields are scratch state for the steering sum. Being static, they are shared by
        /// every unit, so one GetNewDir call must finish before the next begins. GetSumDir zeroes
        /// all of them at the start of each call.
        /// </summary>
        static Vector3 m_separationDir = Vector3.zero;
        static Vector3 m_getTogetherDir = Vector3.zero;
        static Vector3 m_alignmentsDir = Vector3.zero;
        static Vector3 m_alignmentDir = Vector3.zero;
        static Vector3 m_sumDir = Vector3.zero;
        static int m_alignmentCount = 0;
        static bool m_isSeparation = false;
        /// <summary>
        /// Adds one unit vector pointing away from each neighbour within 0.5. Example: with self at
        /// (0,0,0), a neighbour at (0.3,0,0) adds (-1,0,0), and two neighbours on opposite sides
        /// cancel out. m_isSeparation is read by GetTogetherNeighbor, so this must run first.
        /// </summary>
        static void SeparationNeighbor(AIComponent component)
        {
            m_isSeparation = false;
            var monsters = GetMonsters(component, 0.5f);
            foreach (var monster in monsters)
            {
                if (!monster.IsMonster(monster.SessionData.ConfigData))
                    continue;
                
                if (monster.SessionData.Id != component.MonsterData.Id)
                {
                    m_isSeparation = true;
                    m_separationDir += (component.Monster.SessionData.Position - monster.SessionData.Position).normalized;
                }
            }
            if (monsters.Count > 0)
            {
                m_sumDir += m_separationDir *= 1f;
            }
        }
        /// <summary>
        /// Cohesion is skipped whenever separation fired. With no neighbours within 1.5, it adds
        /// nothing.
        /// </summary>
        static void GetTogetherNeighbor(AIComponent component)
        {
            if (m_isSeparation)
                return;
            
            // The steer is the full vector from this unit to the neighbours' average position.
            // Example: neighbours at (1,0,0) and (0,1,0), with self at the origin, give centre
            // (0.5,0.5,0), which is added unchanged.
            var center = Vector3.zero;
            var monsters = GetMonsters(component, 1.5f);
            if (monsters.Count > 0)
            {
                foreach (var item in monsters)
                {
                    center += item.SessionData.Position;
                }
                center /= monsters.Count;
                m_getTogetherDir += center - component.Monster.SessionData.Position;
                m_sumDir += m_getTogetherDir *= 1f;
            }
        }
        /// <summary>
        /// Alignment averages the forward vectors of neighbours within 3 and steers by the
        /// difference from the unit's own forward; with no neighbours it adds nothing.
        /// </summary>
        static void AlignmentNeightbor(AIComponent component)
        {
            var monsters = GetMonsters(component, 3f);
            foreach (var item in monsters)
            {
                if (!item.IsMonster(item.SessionData.ConfigData))
                    continue;
                
                if (item.SessionData.Id != component.MonsterData.Id)
                {
                    m_alignmentsDir += item.SessionData.Forward;
                    m_alignmentCount++;
                }
            }
            // The count relies on GetSumDir having zeroed it. Example: neighbour forwards (1,0,0)
            // and (0,0,1) average to (0.5,0,0.5); with own forward (0,0,1), the added alignment is
            // (0.5,0,-0.5).
            if (m_alignmentCount > 0)
            {
                m_alignmentsDir /= m_alignmentCount;
                m_alignmentDir = m_alignmentsDir - component.Monster.SessionData.Forward;
                m_sumDir += m_alignmentDir *= 1f;
            }
        }

        /// <summary>
        /// Runs separation, cohesion and alignment in that order, because cohesion reads the
        /// separation flag. The final term is the raw vector to MoveTarget, not normalised. A
        /// target ten units away therefore contributes length 10, against separation terms of
        /// length 1 each.
        /// </summary>
        static void GetSumDir(AIComponent component)
        {
            m_separationDir = Vector3.zero;
            m_alignmentDir = Vector3.zero;
            m_alignmentsDir = Vector3.zero;
            m_sumDir = Vector3.zero;
            m_alignmentCount = 0;
            m_getTogetherDir = Vector3.zero;

            SeparationNeighbor(component);
            GetTogetherNeighbor(component);
            AlignmentNeightbor(component);

            m_sumDir += component.MonsterData.MoveTarget - component.Monster.SessionData.Position;
        }

        /// <summary>
        /// Returns the accumulated steering vector unnormalised; its length grows with distance to
        /// MoveTarget and with neighbour count.
        /// </summary>
        public static Vector3 GetNewDir(AIComponent component)
        {
            GetSumDir(component);
            return m_sumDir;
        }
    }
}
