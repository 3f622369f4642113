/*
 * Deals a single hit to the trigger's target on enter, if the target exists, is alive, is an enemy
 * of the owner entity and is not invincible. The damage comes from BattleData's calculation on the
 * attacker's attack values and passes through DoDamage, so the attacker's damage hooks apply.
 */
using System.Collections.Generic;

namespace CellWar
{
    public class DemageTargetTrigger : DemageTrigger
    {
        protected override void OnInit(Queue<string> args)
        {
            // Only the start frame is read from the arguments.
            StartFrameCount = int.Parse(args.Dequeue());
        }

        protected override void InternalEnter(int frameIndex)
        {
            InstanceData iData = (InstanceData)m_data;
            if (iData.TargetSessionData != null
                && !iData.TargetSessionData.IsDeath
                && iData.SelfEntitySessionData.IsEnemy(iData.TargetSessionData.Camp)
                && !iData.TargetSession.HasBuffAttribute(BuffAttributeType.Invincible)
                )
            {
                int demage = BelriLix.Singleton<BattleData>.Instance.GetDemageValue(iData.SelfSession.SessionData.ConfigData.Attack,
                                                 iData.SkillAttackPercent,
                                                 iData.SelfSession.SessionData.AttackPercent,
                                                 iData.SelfSession.SessionData.AttackSpecificValue);
                DoDamage(iData.SelfSessionData, iData.Skill, iData.TargetSessionData, demage);
            }
        }
    }
}
