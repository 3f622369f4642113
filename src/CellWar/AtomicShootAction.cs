/*
 * Triggers the skill of a YuanZiDanSession found by monster id. It makes the same checks as
 * AtomicBuildAction, but reads its own m_monsterId field instead of EntityId and sets no player
 * id.
 */
using UnityEngine;
using BelriLix;
using ConfigData;
using System;

namespace CellWar
{
    [Serializable]
    public class AtomicShootAction : NetAction
    {
        #region fields
        private int m_monsterId;
        #endregion
        public AtomicShootAction(int monsterId)
        {
            m_monsterId = monsterId;
        }
        public override void Execute()
        {
            if (!Singleton<BattleData>.Instance.MonsterDic.ContainsKey(m_monsterId))
            {
                return;
            }
            // An entry that is not a YuanZiDanSession makes the cast throw, and dead or destroyed
            // sessions do nothing.
            YuanZiDanSession curSession = (YuanZiDanSession)Singleton<BattleData>.Instance.MonsterDic[m_monsterId];
            if (curSession == null || curSession.SessionData.SessionState == SessionStateType.Death ||
                curSession.SessionData.SessionState == SessionStateType.Destroy)
            {
                return;
            }
            curSession.StartSkill();
        }
    }
}
