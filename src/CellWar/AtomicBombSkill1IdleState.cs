/*
 * Marks the session data as AtomicBombSkill1Idle on entry and forwards enter, exit and every
 * running tick to the Skill1Idle hooks of the owner cast to YuanZiDanSession.
 */
using UnityEngine;

namespace CellWar
{ 
    public class AtomicBombSkill1IdleState : BelriLix.FsmState<MonsterSession>
    {
        public AtomicBombSkill1IdleState() { }
        public override void OnEnter(MonsterSession owner, MonsterSession other)
        {
            base.OnEnter(owner, other);
            owner.SessionData.SessionState = SessionStateType.AtomicBombSkill1Idle;
            // An owner that is not a YuanZiDanSession throws InvalidCastException here, before the
            // enter hook runs.
            YuanZiDanSession yz = (YuanZiDanSession)owner;
            yz.OnSkill1IdleEnter(other);
        }

        public override void OnExit(MonsterSession owner, MonsterSession other)
        {
            base.OnExit(owner, other);
            YuanZiDanSession yz = (YuanZiDanSession)owner;
            yz.OnSkill1IdleExit(other);
        }

        public override void OnRuning()
        {
            base.OnRuning();
            if (m_owner != null)
            {
                YuanZiDanSession yz = (YuanZiDanSession)m_owner;
                yz.OnSkill1IdleRuning(m_other);
            }
        }
    }
}
