/*
 * Casts a player's magic at a target position when the player has enough mana, playing it on the
 * magic monster that belongs to the player's camp. The constructor resolves the skill id from the
 * player's owned magic.
 */
using UnityEngine;
using BelriLix;
using ConfigData;

namespace CellWar
{
    [System.Serializable]
    public class PlayMagicAction : NetAction
    {
        #region fields
        private int m_magicId;
        private int m_skillId;
        private Vector3 m_trgetPos;
        private PlayerSessionData m_playerSessionData;

        public PlayMagicAction(long playerId, int magicId, Vector3 targetPos)
        {
            PlayerId = playerId;
            m_magicId = magicId;
            m_trgetPos = targetPos;
            m_playerSessionData = Singleton<BattleData>.Instance.PlayerDataList[PlayerId];
            // If the magic is not in the player's CurMagicDic, m_skillId stays 0.
            if (m_playerSessionData.CurMagicDic.ContainsKey(magicId))
            {
                m_skillId = m_playerSessionData.CurMagicDic[magicId].SkillId;
            }
        }
        #endregion
        public override void Execute()
        {
            var curMagicConfig = Singleton<ConfigDataManager<MagicConfigData>>.Instance.GetConfigData(m_magicId);
            // The mana cost is the magic config's DeployCost, and the tip is dispatched for any
            // player who cannot pay.
            if(!m_playerSessionData.CanPlayMagicSkill(curMagicConfig.DeployCost))
            {
				Singleton<BattleSignal>.Instance.EnergyTipSignal.Dispatch("精神力不足");
                return;
            }

            // The caster is whichever of the two magic monsters shares the player's camp. Mana is
            // deducted after this choice even when neither camp matches.
            if (m_playerSessionData.Camp == Singleton<BattleData>.Instance.MyMagicMonster.SessionData.Camp)
            {
                Singleton<BattleData>.Instance.MyMagicMonster.PlayFaShuSkill(m_skillId, m_trgetPos);
            }
            else if (m_playerSessionData.Camp == Singleton<BattleData>.Instance.EnemyMagicMonster.SessionData.Camp)
            {
                Singleton<BattleData>.Instance.EnemyMagicMonster.PlayFaShuSkill(m_skillId, m_trgetPos);
            }
            m_playerSessionData.RemoveMana(curMagicConfig.DeployCost);
        }
    }
}
