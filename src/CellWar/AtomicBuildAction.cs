/*
 * Starts the build step on the YuanZiDanSession whose monster id is carried in EntityId, provided
 * that monster is still alive. The constructor also caches the player's session data.
 */
using UnityEngine;
using BelriLix;
using ConfigData;
using LitJson;

namespace CellWar
{
    [System.Serializable]
    public class AtomicBuildAction : NetAction
    {
        #region fields
        private int m_levelUp;
        private PlayerSessionData m_playerSessionData;

        public AtomicBuildAction(long playerId, int monsterId)
        {
            PlayerId = playerId;
            EntityId = monsterId;
            m_playerSessionData = Singleton<BattleData>.Instance.PlayerDataList[PlayerId];
        }
        #endregion
        public override void Execute()
        {
            // Unknown monster ids are ignored.
            if (!Singleton<BattleData>.Instance.MonsterDic.ContainsKey(EntityId))
            {
                return;
            }
            // The cast throws InvalidCastException if the entry is another session type. A null
            // entry, or a session in Death or Destroy state, is skipped without starting a build.
            YuanZiDanSession curSession = (YuanZiDanSession)Singleton<BattleData>.Instance.MonsterDic[EntityId];
            if (curSession == null || curSession.SessionData.SessionState == SessionStateType.Death || 
                curSession.SessionData.SessionState == SessionStateType.Destroy)
            {
                return;
            }
            curSession.StartBuild();
        }
    }
}
