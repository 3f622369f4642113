/*
 * Shield-breaking state: entry tags the session data as DestroyShield, and enter, exit and running
 * ticks go to the DestroyShield hooks of the owner cast to BangQiuJingGuanSession.
 */
using UnityEngine;

namespace CellWar
{ 
    public class DestroyShieldState : BelriLix.FsmState<MonsterSession>
    {
        public DestroyShieldState() { }
        public override void OnEnter(MonsterSession owner, MonsterSession other)
        {
            base.OnEnter(owner, other);
            owner.SessionData.SessionState = SessionStateType.DestroyShield;
            // The cast ties this state to BangQiuJingGuanSession; registering it on any other
            // MonsterSession throws InvalidCastException on enter, exit and running.
            BangQiuJingGuanSession ba= (BangQiuJingGuanSession)owner;
            ba.OnDestroyShieldEnter(other);
        }

        public override void OnExit(MonsterSession owner, MonsterSession other)
        {
            base.OnExit(owner, other);
            BangQiuJingGuanSession ba = (BangQiuJingGuanSession)owner;
            ba.OnDestroyShieldExit(other);
        }

        public override void OnRuning()
        {
            base.OnRuning();
            if (m_owner != null)
            {
                BangQiuJingGuanSession ba = (BangQiuJingGuanSession)m_owner;
                ba.OnDestroyShieldRuning(m_other);
            }
        }
    }
}
