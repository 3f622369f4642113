/*
 * Idle state: entry tags the session data as Idle and hooks go to the owner's Idle methods;
 * ShaChongSession runs its whole charge cycle inside OnIdleRuning.
 */
using UnityEngine;

namespace CellWar
{ 
    public class Idletate : BelriLix.FsmState<MonsterSession>
    {
        public Idletate() { }
        public override void OnEnter(MonsterSession owner, MonsterSession other)
        {
            base.OnEnter(owner, other);
            owner.SessionData.SessionState = SessionStateType.Idle;
            owner.OnIdleEnter(other);
        }

        public override void OnExit(MonsterSession owner, MonsterSession other)
        {
            base.OnExit(owner, other);
            owner.OnIdleExit(other);
        }

        public override void OnRuning()
        {
            base.OnRuning();
            if (m_owner != null)
            {
                m_owner.OnIdleRuning(m_other);
            }
        }
    }
}
