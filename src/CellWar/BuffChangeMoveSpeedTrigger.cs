/*
 * Follows the same stacking scheme as the other base-data triggers, applied to move speed. Each
 * accumulation adds the configured percent and flat value to the entity's data, and exit removes
 * them again.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class BuffChangeMoveSpeedTrigger : BuffChangeBaseDataTrigger
    {
        public override void AccumulativeEvent()
        {
            base.AccumulativeEvent();

            if (m_changePercent != 0)
            {
                iData.SelfEntitySession.Data.AddMoveSpeedPercent(m_changePercent);
                m_curChangePercentList.Add(m_changePercent);
            }

            if (m_changeSpecificValue != 0)
            {
                iData.SelfEntitySession.Data.AddMoveSpeedSpecificValue(m_changeSpecificValue);
                m_curChangeSpecificValue += m_changeSpecificValue;
            }
        }

        protected override void InternalExit()
        {
            for (int i = 0; i < m_curChangePercentList.Count; i++)
            {
                iData.SelfEntitySession.Data.RemoveMoveSpeedPercent(m_curChangePercentList[i]);
            }
            if (m_curChangeSpecificValue != 0)
            {
                // One call removes the summed flat value, so two stacks of 5 are removed as 10.
                iData.SelfEntitySession.Data.RemoveMoveSpeedSpecificValue(m_curChangeSpecificValue);
            }
        }
    }
}
