/*
 * Hit-reaction state: entry tags the session data as BeHit, and enter, exit and running ticks call
 * the owner's BeHit hooks, which each monster subclass may override.
 */
using UnityEngine;

namespace CellWar
{ 
    public class BeHitState : BelriLix.FsmState<MonsterSession>
    {
        public BeHitState() { }
        public override void OnEnter(MonsterSession owner, MonsterSession other)
        {
            base.OnEnter(owner, other);
            owner.SessionData.SessionState = SessionStateType.BeHit;
            owner.OnBeHitEnter(other);
        }

        public override void OnExit(MonsterSession owner, MonsterSession other)
        {
            base.OnExit(owner, other);
            owner.OnBeHitExit(other);
        }

        public override void OnRuning()
        {
            base.OnRuning();
            // Ticks use the base state's stored owner and are skipped while it is null.
            if (m_owner != null)
            {
                m_owner.OnBeHitRuning(m_other);
            }
        }
    }
}
