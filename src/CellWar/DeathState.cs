/*
 * Death state: entry tags the session data as Death and hands enter, exit and running ticks to the
 * owner's death hooks; ShaChongSession uses those hooks to pick a death clip and later switch to
 * DestroyState.
 */
using UnityEngine;

namespace CellWar
{ 
    public class DeathState : BelriLix.FsmState<MonsterSession>
    {
        public DeathState() { }
        public override void OnEnter(MonsterSession owner, MonsterSession other)
        {
            base.OnEnter(owner, other);
            owner.SessionData.SessionState = SessionStateType.Death;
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
