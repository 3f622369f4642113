/*
 * Adds the configured monster-creation speed change to the entity's data on every accumulation and
 * takes all of it back on exit. Percent changes are recorded per stack and removed one at a time,
 * while flat changes are summed and removed once.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class BuffChangeMonsterCreateSpeedTrigger : BuffChangeBaseDataTrigger
    {
        public override void AccumulativeEvent()
        {
            base.AccumulativeEvent();
            
            // Zero changes are skipped, so they add no list entry and cause no removal on exit.
            if (m_changePercent != 0)
            {
                iData.SelfEntitySession.Data.AddMonsterCreateSpeedPercent(m_changePercent);
                m_curChangePercentList.Add(m_changePercent);
            }

            if (m_changeSpecificValue != 0)
            {
                iData.SelfEntitySession.Data.AddMonsterCreateSpeedSpecificValue(m_changeSpecificValue);
                m_curChangeSpecificValue += m_changeSpecificValue;
            }
        }

        protected override void InternalExit()
        {
            for (int i = 0; i < m_curChangePercentList.Count; i++)
            {
                iData.SelfEntitySession.Data.RemoveMonsterCreateSpeedPercent(m_curChangePercentList[i]);
            }
            if (m_curChangeSpecificValue != 0)
            {
                iData.SelfEntitySession.Data.RemoveMonsterCreateSpeedSpecificValue(m_curChangeSpecificValue);
            }
        }
    }
}
