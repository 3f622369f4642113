/*
 * Deals one area hit when the trigger enters. The radius is scaled by the attacker's range
 * modifiers and can be widened by its own shape radius. Every enemy found around DemagePosition
 * takes the same computed damage through DoDamage, and may then receive an optional buff.
 */
namespace CellWar
{
    using System.Collections.Generic;
    using System.Globalization;

    public class DemageCircleTrigger : DemageTrigger
    {

        private float m_radius;
        private bool m_addself;
        private int m_buffId;

        private float m_finalRadius;

        protected override void OnInit(Queue<string> args)
        {
            // The buff id is optional; when it is absent, m_buffId stays 0 and no buff is played.
            StartFrameCount = int.Parse(args.Dequeue());
            m_radius = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_addself = args.Dequeue() == "1";
            if (args.Count > 0)
            {
                m_buffId = int.Parse(args.Dequeue());
            }
        }
        protected override void InternalEnter(int frameIndex)
        {
            var tmpData = (InstanceData)m_data;
            // Example: radius 3, AttackRangePercent 1.2 and a specific value of 0.5 give 4.1; with
            // m_addself and a shape radius of 1, the final radius is 5.1.
            m_finalRadius = m_radius * tmpData.SelfSession.SessionData.AttackRangePercent + tmpData.SelfSession.SessionData.AttackRangeSpecificValue;//范围半径伤害百分比变化
            m_finalRadius += (m_addself ? tmpData.SelfSession.ShapeRadius : 0);//加上现有半径
            // Targets the attacker's InvertCamp; the result is null when no unit is hit, which the
            // check below handles.
            var demageMonsters = GetDemageMonsters(tmpData.SelfSession.SessionData.InvertCamp, tmpData.SelfSession.SessionData.ConfigData.AttackTypeEnum, tmpData.DemagePosition, m_finalRadius);
            if (demageMonsters != null)
            {
                // Damage is computed once and reused for every target.
                int demage = BelriLix.Singleton<BattleData>.Instance.GetDemageValue(tmpData.SelfSession.SessionData.ConfigData.Attack,
                                        tmpData.SkillAttackPercent,
                                        tmpData.SelfSession.SessionData.AttackPercent,
                                        tmpData.SelfSession.SessionData.AttackSpecificValue);//伤害
                for (int i = 0; i < demageMonsters.Count; i++)
                {
                    var tempMonster = demageMonsters[i];
                    DoDamage(tmpData.SelfSessionData, tmpData.Skill, tempMonster.SessionData, demage);

                    // Uses the damage computed above, not the value that BeforeDamage may have
                    // changed inside DoDamage.
                    if (tempMonster.SessionData.Hp - demage >= 0 && m_buffId > 0)
                    {
                          tempMonster.PlayBuff(m_buffId, null);
                    }
                }
            }
        }
    }

}
