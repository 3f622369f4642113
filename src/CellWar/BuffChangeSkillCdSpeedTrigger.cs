/*
 * Applies stacking changes to skill cooldown speed on the entity's data and reverses them on exit.
 * It uses the same recorded percent list and summed flat value as the other base-data triggers.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class BuffChangeSkillCdSpeedTrigger : BuffChangeBaseDataTrigger
    {

        public override void AccumulativeEvent()
        {
            base.AccumulativeEvent();

            if (m_changePercent != 0)
            {
                iData.SelfEntitySession.Data.AddSkillCdSpeedPercent(m_changePercent);
                m_curChangePercentList.Add(m_changePercent);
            }

            if (m_changeSpecificValue != 0)
            {
                iData.SelfEntitySession.Data.AddSkillCdSpeedSpecificValue(m_changeSpecificValue);
                m_curChangeSpecificValue += m_changeSpecificValue;
            }
        }

        protected override void InternalExit()
        {
            // Two stacks of 0.1 leave [0.1, 0.1] in the list, so two separate removals run here.
            for (int i = 0; i < m_curChangePercentList.Count; i++)
            {
                iData.SelfEntitySession.Data.RemoveSkillCdSpeedPercent(m_curChangePercentList[i]);
            }
            if (m_curChangeSpecificValue != 0)
            {
                iData.SelfEntitySession.Data.RemoveSkillCdSpeedSpecificValue(m_curChangeSpecificValue);
            }
        }
    }
}
