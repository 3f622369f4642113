/*
 * Movement state: entry tags the session data as Walk, and enter, exit and running ticks call the
 * owner's Walk hooks, which each monster subclass may override.
 */
using UnityEngine;

namespace CellWar
{ 
    public class WalkState : BelriLix.FsmState<MonsterSession>
    {
        public WalkState() { }
        public override void OnEnter(MonsterSession owner, MonsterSession other)
        {
            base.OnEnter(owner, other);
            owner.SessionData.SessionState = SessionStateType.Walk;
            owner.OnWalkEnter(other);
        }

        public override void OnExit(MonsterSession owner, MonsterSession other)
        {
            base.OnExit(owner, other);
          
            owner.OnWalkExit(other);
        }

        public override void OnRuning()
        {
            base.OnRuning();
            // Ticks use the base state's stored owner and are skipped while it is null.
            if (m_owner != null)
            {
                m_owner.OnWalkRuning(m_other);
            }
        }
    }
}
