/*
 * Records a player and race id for an evolution command and caches the player's session data at
 * construction; Execute does nothing.
 */
using UnityEngine;
using BelriLix;
using ConfigData;
using LitJson;

namespace CellWar
{
	[System.Serializable]
	public class RaceEvolutionAction : NetAction
	{
		#region fields
		private int m_raceId;
		private PlayerSessionData m_playerSessionData;

		public RaceEvolutionAction(long playerId, int raceId)
		{
			m_raceId = raceId;
			PlayerId = playerId;
			m_playerSessionData = Singleton<BattleData>.Instance.PlayerDataList[playerId];
		}
		#endregion
		public override void Execute()
		{
		}
	}
}
