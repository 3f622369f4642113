/*
 * Lets a player buy one offered formation buff with energy, optionally replacing an owned
 * formation. m_buyId indexes FormationBuffList, and m_ownId indexes the priority-ordered list from
 * GetFormationData. A negative m_ownId means nothing is replaced.
 */
using UnityEngine;
using BelriLix;
using ConfigData;

namespace CellWar
{
    [System.Serializable]
    public class PurchaseBattleBuffAction : NetAction
    {
        private int m_buyId;
        private int m_ownId;
        private PlayerSessionData m_playerSessionData;

        public PurchaseBattleBuffAction(long playerId, int buyId, int ownId)
        {
            PlayerId = playerId;
            m_buyId = buyId;
            m_ownId = ownId;
            m_playerSessionData = Singleton<BattleData>.Instance.PlayerDataList[PlayerId];
        }

        public override void Execute()
        {
            // The offer index is bounds-checked. m_ownId is checked only from above, because a
            // negative value means adding without replacing.
            if (m_buyId < 0 || m_buyId >= m_playerSessionData.FormationBuffList.Count)
            {
                return;
            }

            if (m_ownId >= m_playerSessionData.formationManager.GetFormationData().Count)
            {
                return;
            }

            FormationBuffData buffData = m_playerSessionData.FormationBuffList[m_buyId];
            FormationConfigData configData = Singleton<ConfigDataManager<FormationConfigData>>.Instance
                .GetConfigData(buffData.formationID);

            // A formation that is already owned and not being replaced is rejected before any
            // energy is spent.
            var owned = m_playerSessionData.formationManager.GetFormationData();
            for (int i = 0; i < owned.Count; i++)
            {
                if (i != m_ownId && owned[i].formationID == buffData.formationID)
                {
                    return;
                }
            }

            // The energy check reuses CanCreateRace with the formation's Cost, and only the local
            // player sees the tip.
            if (!m_playerSessionData.CanCreateRace(configData.Cost))
            {
                if (PlayerId == Singleton<GameData>.Instance.MyId)
                {
                    UICommonTool.TipEvent("能量不足", Singleton<ContextManager>.Instance.TopUICanvas);
                }
                return;
            }

            m_playerSessionData.RemoveEnergy(configData.Cost);
            // The bought offer moves to the end of the offer list.
            m_playerSessionData.FormationBuffList.RemoveAt(m_buyId);
            m_playerSessionData.FormationBuffList.Add(buffData);
            var list = m_playerSessionData.formationManager.GetFormationData();

            // Removal runs before adding, so the replaced formation frees its priority key.
            // Example: with owned [A, B] and m_ownId 1, buying C removes B and adds C, and one
            // rebuild then applies both changes.
            if (m_ownId >= 0)
            {
                m_playerSessionData.formationManager.RemoveFormationBuffData(list[m_ownId].formationID);
            }

            // AddFormationBuffData returns false without adding if the formation is already owned.
            m_playerSessionData.formationManager.AddFormationBuffData(buffData.formationID, buffData.buffID);
            // Neither AddFormationBuffData nor RemoveFormationBuffData rebuilds, so the formations
            // are recomputed once here.
            m_playerSessionData.formationManager.BuildFormation();
            Singleton<FormationSignal>.Instance.PurchaseFormationCallBackSignal.Dispatch(PlayerId, buffData);
        }
    }
}
