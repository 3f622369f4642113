/*
 * While active, raises the owner's attack speed and skill cooldown speed in steps as it loses HP,
 * recomputing the amount on every update. The applied percent is remembered, so each change first
 * removes the previous amount and then adds the new one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using BelriLix;

namespace CellWar
{

    /// <summary>
    /// 根据缺失血量百分比改变攻速
    /// CD时间减少，攻击速度增大
    /// </summary>
    public class BuffHpChangeAttackSpeedTrigger : BuffTrigger
    {
        private float m_oldAddPercent;
        private float m_hpParameter;
        private float m_attackSpeedParameter;

        private MonsterSessionData m_selfData;

        protected override void OnInit(Queue<string> args)
        {
            StartFrameCount = int.Parse(args.Dequeue());
            EndFrameCount = int.Parse(args.Dequeue());

            m_hpParameter = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_attackSpeedParameter = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
        }

        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);

            // Owners that are not monsters leave this null, and updates then do nothing.
            m_selfData = iData.SelfEntitySession.Data as MonsterSessionData;
        }

        protected override void InternalUpdate(int frameIndex)
        {
            if (m_selfData == null)
            {
                return;
            }

            int lostHp = m_selfData.FullHp - m_selfData.Hp;
            float addPercent = 0;
            if (lostHp > 0)
            {
                float lostHpPercent = FloatTool.Round((float)lostHp / (float)m_selfData.FullHp, 2);
                // With FullHp 1000 and Hp 620, the lost fraction is 0.38. A hp parameter of 0.1
                // makes that 4 steps, and an attack speed parameter of 0.05 gives 0.2.
                float parameter = FloatTool.RoundToInt(lostHpPercent / m_hpParameter);

                addPercent = FloatTool.Round(parameter * m_attackSpeedParameter, 2);
            }

            // Changes are applied only when the rounded percent differs; the first change removes
            // the starting value of 0.
            if (addPercent != m_oldAddPercent)
            {
                m_selfData.RemoveAttackSpeedPercent(m_oldAddPercent);
                m_selfData.AddAttackSpeedPercent(addPercent);

                m_selfData.RemoveSkillCdSpeedPercent(m_oldAddPercent);
                m_selfData.AddSkillCdSpeedPercent(addPercent);

                m_oldAddPercent = addPercent;
            }
        }
    }
}
