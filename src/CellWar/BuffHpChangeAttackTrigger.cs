/*
 * Raises the owner's attack percent in steps as it loses HP, using the same step formula as the
 * attack speed trigger. Whenever the rounded result changes, it swaps the old amount for the new
 * one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using BelriLix;

namespace CellWar
{
    /// <summary>
    /// 根据缺失血量百分比改变伤害
    /// </summary>
    public class BuffHpChangeAttackTrigger : BuffTrigger
    {
        private float m_oldAddPercent;
        private float m_hpParameter;
        private float m_demageParameter;

        private MonsterSessionData m_selfData;

        protected override void OnInit(Queue<string> args)
        {
            StartFrameCount = int.Parse(args.Dequeue());
            EndFrameCount = int.Parse(args.Dequeue());

            m_hpParameter = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_demageParameter = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
        }

        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);

            // Stays null for owners that are not monsters, which turns updates into no-ops.
            m_selfData = iData.SelfEntitySession.Data as MonsterSessionData;
        }

        protected override void InternalUpdate(int frameIndex)
        {
            if (m_selfData == null)
            {
                return;
            }

            int lostHp = m_selfData.FullHp - m_selfData.Hp;
            float damagePercent = 0;
            if (lostHp > 0)
            {
                float lostHpPercent = FloatTool.Round((float)lostHp / (float)m_selfData.FullHp, 2);
                // Steps are the lost-HP fraction divided by the hp parameter, rounded to an
                // integer. Losing half of FullHp with hp parameter 0.25 gives 2 steps, and a
                // damage parameter of 0.1 then gives 0.2.
                float parameter = FloatTool.RoundToInt(lostHpPercent / m_hpParameter);

                damagePercent = FloatTool.Round(parameter * m_demageParameter, 2);
            }

            if (damagePercent != m_oldAddPercent)
            {
                // A zero amount is never removed, and healing back to full adds 0.
                if (m_oldAddPercent != 0)
                {
                    m_selfData.RemoveAttackPercent(m_oldAddPercent);
                }
                m_selfData.AddAttackPercent(damagePercent);

                m_oldAddPercent = damagePercent;
            }
        }
    }
}
