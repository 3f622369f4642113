/*
 * Standby state: entry tags the session data as StandBy, and enter, exit and running ticks call
 * the owner's Standby hooks, which each monster subclass may override.
 */
using UnityEngine;

namespace CellWar
{
    public class StandbyState: BelriLix.FsmState<MonsterSession>
    {
        public StandbyState() { }
        public override void OnEnter(MonsterSession owner, MonsterSession other)
        {
            base.OnEnter(owner, other);
            owner.SessionData.SessionState = SessionStateType.StandBy;
            owner.OnStandbyEnter(other);
        }

        public override void OnExit(MonsterSession owner, MonsterSession other)
        {
            base.OnExit(owner, other);
            owner.OnStandbyExit(other);
        }

        public override void OnRuning()
        {
            base.OnRuning();
            // Ticks use the base state's stored owner and are skipped while it is null.
            if (m_owner != null)
            {
                m_owner.OnStandByRunning(m_other);
            }
        }
    }
}
