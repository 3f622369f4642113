/*
 * Generic attack state: entry tags the session data as Attack, and enter, exit and running ticks
 * call the owner's own attack hooks, so each monster subclass supplies the behaviour.
 */
using UnityEngine;

namespace CellWar
{ 
    public class AttackState : BelriLix.FsmState<MonsterSession>
    {
        public AttackState() { }
        public override void OnEnter(MonsterSession owner, MonsterSession other)
        {
            base.OnEnter(owner, other);
            owner.SessionData.SessionState = SessionStateType.Attack;
            owner.OnAttackEnter(other);
        }

        public override void OnExit(MonsterSession owner, MonsterSession other)
        {
            base.OnExit(owner, other);
            owner.OnAttackExit(other);
        }

        public override void OnRuning()
        {
            base.OnRuning();
            // Ticks use the base state's stored owner and are skipped while it is null.
            if (m_owner != null)
            {
                m_owner.OnAttackRuning(m_other);
            }
        }
    }
}
