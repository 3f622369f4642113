/*
 * Spawn state: entry tags the session data as Birth, and enter, exit and running ticks call the
 * owner's Birth hooks, which each monster subclass may override.
 */
using UnityEngine;

namespace CellWar
{ 
    public class BirthState : BelriLix.FsmState<MonsterSession>
    {
        public BirthState() { }
        public override void OnEnter(MonsterSession owner, MonsterSession other)
        {
            base.OnEnter(owner, other);
            owner.SessionData.SessionState = SessionStateType.Birth;
            owner.OnBirthEnter(other);
        }

        public override void OnExit(MonsterSession owner, MonsterSession other)
        {
            base.OnExit(owner, other);
            owner.OnBirthExit(other);
        }

        public override void OnRuning()
        {
            base.OnRuning();
            // Ticks use the base state's stored owner and are skipped while it is null.
            if (m_owner != null)
            {
                m_owner.OnBirthRuning(m_other);
            }
        }
    }
}
