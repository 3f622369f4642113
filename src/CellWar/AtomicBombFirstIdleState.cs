/*
 * A finite-state-machine state for monster sessions: entering it tags the session data as
 * AtomicBombFirstIdle, and enter, exit and each running tick are handed to the FirstIdle hooks of
 * a YuanZiDanSession.
 */
using UnityEngine;

namespace CellWar
{ 
    public class AtomicBombFirstIdleState : BelriLix.FsmState<MonsterSession>
    {
        public AtomicBombFirstIdleState() { }
        public override void OnEnter(MonsterSession owner, MonsterSession other)
        {
            base.OnEnter(owner, other);
            owner.SessionData.SessionState = SessionStateType.AtomicBombFirstIdle;
            // The cast requires the owner to be a YuanZiDanSession; any other MonsterSession
            // throws InvalidCastException here.
            YuanZiDanSession yz = (YuanZiDanSession)owner;
            yz.OnFirstIdleEnter(other);
        }

        public override void OnExit(MonsterSession owner, MonsterSession other)
        {
            base.OnExit(owner, other);
            YuanZiDanSession yz = (YuanZiDanSession)owner;
            yz.OnFirstIdleExit(other);
        }

        public override void OnRuning()
        {
            base.OnRuning();
            if (m_owner != null)
            {
                YuanZiDanSession yz = (YuanZiDanSession)m_owner;
                yz.OnFirstIdleRuning(m_other);
            }
        }
    }
}
