/*
 * Tags the session data as Destroy but forwards enter, exit and running ticks to the owner's death
 * hooks, the same ones DeathState calls, so any death-hook override also runs here.
 */
using UnityEngine;

namespace CellWar
{ 
    public class DestroyState : BelriLix.FsmState<MonsterSession>
    {
        public DestroyState() { }
        public override void OnEnter(MonsterSession owner, MonsterSession other)
        {
            base.OnEnter(owner, other);
            owner.SessionData.SessionState = SessionStateType.Destroy;
            owner.OnDeathEnter(other);
        }

        public override void OnExit(MonsterSession owner, MonsterSession other)
        {
            base.OnExit(owner, other);
            owner.OnDeathExit(other);
        }

        public override void OnRuning()
        {
            base.OnRuning();
            if (m_owner != null)
            {
                m_owner.OnDeathRuning(m_other);
            }
        }
    }
}
