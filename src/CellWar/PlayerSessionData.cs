/*
 * Tracks one player's energy and mana, the config sets available in battle, and formation state.
 * Energy and mana change through the Add and Remove methods, which raise BattleSignal events with
 * the player Id and the new total, and through Release. The Can checks compare without spending,
 * and Release empties everything for reuse.
 */
using System.Collections.Generic;
using BelriLix;

namespace CellWar
{
    public class PlayerSessionData : EntitySessionDataBase
    {
        public long Id;

        public int Level;
        private int m_curEnergy;
        public int CurEnergy
        {
            get
            {
                return m_curEnergy;
            }
        }
        public void AddEnergy(int value)
        {
            // Adds with no cap; a negative value lowers the total without the clamp that Remove
            // applies.
            m_curEnergy += value;
            Singleton<BattleSignal>.Instance.EnergySignal.Dispatch(Id, m_curEnergy);
        }
        public void RemoveEnergy(int value)
        {
            m_curEnergy -= value;
            // Clamps at 0: 30 energy minus 50 leaves 0, and the signal reports 0.
            if (m_curEnergy < 0)
            {
                m_curEnergy = 0;
            }

            Singleton<BattleSignal>.Instance.EnergySignal.Dispatch(Id, m_curEnergy);
        }


        private int m_curMana;
        public int CurMana
        {
            get
            {
                return m_curMana;
            }
        }
        public void AddMana(int value)
        {
            m_curMana += value;
            Singleton<BattleSignal>.Instance.ManaSignal.Dispatch(Id, m_curMana);
        }
        public void RemoveMana(int value)
        {
            m_curMana -= value;
            if (m_curMana < 0)
            {
                m_curMana = 0;
            }
            Singleton<BattleSignal>.Instance.ManaSignal.Dispatch(Id, m_curMana);
        }

        /// <summary>
        /// Uses &gt;=, so an exact balance passes; these checks deduct nothing.
        /// </summary>
        public bool CanCreateRace(int costEnergy)
        {
            return CurEnergy >= costEnergy;
        }
        public bool CanPlayMagicSkill(int costMana)
        {
            return CurMana >= costMana;
        }
        public bool CanBulidAtomicBomb(int costEnergy)
        {
            return CurEnergy >= costEnergy;
        }

        public Dictionary<int, ConfigData.RaceConfigData> CurRaceDic = new Dictionary<int, ConfigData.RaceConfigData>();
        public Dictionary<int, ConfigData.MonsterConfigData> CurMonsterDic = new Dictionary<int, ConfigData.MonsterConfigData>();
        public Dictionary<int, ConfigData.ItemConfigData> CurItemDic = new Dictionary<int, ConfigData.ItemConfigData>();
        public Dictionary<int, ConfigData.MagicConfigData> CurMagicDic = new Dictionary<int, ConfigData.MagicConfigData>();

        public Dictionary<int, int> CurRaceCostDic = new Dictionary<int, int>();                 //种族对应消耗能量 包含种族加成

        public Dictionary<int, MonsterLimitCountData> CurLimitNum = new Dictionary<int, MonsterLimitCountData>();

        public List<FormationBuffData> FormationBuffList = new List<FormationBuffData>();

        public FormationManager formationManager = new FormationManager();

        public int CurSelectMagicId;

        /// <summary>
        /// Resets energy, mana and selection directly on the fields, so unlike Remove, no
        /// EnergySignal or ManaSignal is dispatched.
        /// </summary>
        public void Release()
        {
            formationManager.Clear();
            CurRaceDic.Clear();
            CurMonsterDic.Clear();
            CurItemDic.Clear();
            CurMagicDic.Clear();
            CurRaceCostDic.Clear();
            CurLimitNum.Clear();
            FormationBuffList.Clear();

            m_curEnergy = 0;
            m_curMana = 0;
            CurSelectMagicId = 0;
        }
    }
}
