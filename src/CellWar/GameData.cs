/*
 * Singleton holding player-wide state: battle starting values, currency totals, ranking and
 * account fields, the division table and lifecycle hooks. Setting Gold, Crystal or Dust stores the
 * value and then dispatches it on PlayerSignal's wealth signal, so listeners see every write. On
 * first use, GetRankConfigByScore or GetNextDivisionScore copy the division table from the config
 * manager into a list sorted by score. Initialize loads all config, sets up the skill and buff
 * managers, raises OnInitialize and subscribes to the event-system toggle. Release raises
 * OnRelease and unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;
using BelriLix;
using ConfigData;


namespace CellWar
{
    public class GameData : Singleton<GameData>
    {
        /// <summary>
        /// 玩家战斗初始能量
        /// </summary>
        public int PlayerBattleInitEnergy;
        /// <summary>
        /// 玩家战斗初始法力
        /// </summary>
        public int PlayerBattleInitMana;


        public int PlayerGetEnergyCount;

        /// <summary>
        /// 玩家战斗初始行动点；
        /// </summary>
        public int PlayerBattleInitMoveTime;
        /// <summary>
        /// 玩家战斗行动点cd；
        /// </summary>
        public float PlayerBattleMoveTimeCD;


        /// <summary>
        /// 战局时长：一局分为6轮，每轮增幅一次    
        /// </summary>
        public List<int> GameRoundTimeList;

        /// <summary>
        /// Buff时长：Buff时长以此为准
        /// </summary>
        public List<int> BuffTimeList;

        /// <summary>
        /// 资源点的货币类型
        /// </summary>
        public CurrencyType ResourcePointCurrencyType;
        /// <summary>
        /// 资源点的获取数量
        /// </summary>
        public int ResourcePointGetCount;
        /// <summary>
        /// 资源点的获取数量周期
        /// </summary>
        public int ResourcePointGetCurrencyCycle;
        /// <summary>
        /// 资源点无敌Id
        /// </summary>
        public int ResourcePointInvincibleId;

        #region 变量

        private int gold;
        public int Gold
        {
            get { return this.gold; }
            set
            {
                this.gold = value;
                // This dispatches on every set, even when the value is unchanged, and the listener
                // receives the new total, not the difference.
                PlayerSignal.Instance.WealthSignal.Dispatch(WealthType.Gold, this.gold);
            }
        }

        private int crystal;
        public int Crystal
        {
            get { return this.crystal; }
            set
            {
                this.crystal = value;
                PlayerSignal.Instance.WealthSignal.Dispatch(WealthType.Crystal, this.crystal);
            }
        }

        private int dust;
        public int Dust
        {
            get { return this.dust; }
            set
            {
                this.dust = value;
                PlayerSignal.Instance.WealthSignal.Dispatch(WealthType.Dust, this.dust);

            }
        }

        public int CreateTime;

        public string TcpReconnectKey;

        public string gameKey;

        public long MyId = 1;

        public int MyRank;

        public int MyScore;

        public float GetRankListGap = -600f;

        public List<RankingItemData> rankingItemDatas = new List<RankingItemData>();


        public PlayerSessionData SelfSession = new PlayerSessionData();

        public bool IsNewRole;

        public List<NetRaceInfo> UnlockMonsterList;

        public List<CardGroupInfo> CardGroupList;

        public int DisplayModelId;

        #endregion

        public event System.Action OnInitialize;
        public event System.Action OnRelease;

        /// <summary>
        /// 如果你的游戏只有一个EventSystem那么你可以用这个
        /// </summary>
        public UnityEngine.EventSystems.EventSystem EventSysCtrl;

        /// <summary>
        /// Returns the highest division whose Score is at or below score, walking the ascending
        /// list until an entry exceeds it. With Scores 0, 100 and 300, a score of 150 gives the 100
        /// entry and 500 gives the 300 entry. A score below every entry gets the first entry, and
        /// an empty table makes the initial index throw.
        /// </summary>
        public DivisionsConfigData GetRankConfigByScore(int score)
        {
            if (m_divisionConfigList == null)
            {
                InitDivisionConfigList();
            }

            DivisionsConfigData result = m_divisionConfigList[0];
            for (int i = 0, imax = m_divisionConfigList.Count; i < imax; i++)
            {
                if(score < m_divisionConfigList[i].Score)
                {
                    break;
                }

                if(score >= m_divisionConfigList[i].Score)
                {
                    result = m_divisionConfigList[i];
                }
            }
            return result;
        }

        void InitDivisionConfigList()
        {
            // The list is built once and kept, because every caller guards the rebuild with a null
            // check.
            m_divisionConfigList = new List<DivisionsConfigData>();
            Dictionary<int, DivisionsConfigData> configDic = ConfigDataManager<DivisionsConfigData>.Instance.configDataDic;
            foreach (DivisionsConfigData config in configDic.Values)
            {
                m_divisionConfigList.Add(config);
            }

            // Sorting by ascending Score is what lets GetRankConfigByScore stop at the first entry
            // above the score.
            m_divisionConfigList.Sort((o1, o2) => { return o1.Score.CompareTo(o2.Score); });
        }      

        private List<DivisionsConfigData> m_divisionConfigList;

        public int GetNextDivisionScore(int curTypeId)
        {
            if (m_divisionConfigList == null)
            {
                InitDivisionConfigList();
            }

            // Clamps curTypeId + 1 into 1..Count: an id of 0 or below yields 1, and anything
            // reaching Count yields Count. With 5 divisions, an id of 4 gives 5 and an id of 7
            // also gives 5. The clamped value is then looked up as a config id.
            int nextTypeId = curTypeId + 1 <= 0 ? 1 : (curTypeId + 1 >= m_divisionConfigList.Count ? m_divisionConfigList.Count : (curTypeId + 1));

            return ConfigDataManager<DivisionsConfigData>.Instance.GetConfigData(nextTypeId).Score;

        }

        public int RankConfigCount()
        {
            return ConfigDataManager<DivisionsConfigData>.Instance.configDataDic.Count;
        }

        /// <summary>
        /// The current season, row 1 of the season table.
        /// </summary>
        public SeasonConfigData GetSeasonConfig()
        {
            return ConfigDataManager<SeasonConfigData>.Instance.GetConfigData(1);
        }

        /// <summary>
        /// 游戏初始化
        /// </summary>
        public void Initialize()
        {

            // Config loads first, ahead of the skill and buff managers' trigger registration and
            // config loading, and OnInitialize subscribers run only after all of these.
            BelriLix.ConfigDataLoader.LoadAllConfigData();

            SkillManager.Instance.RegiserTrigger();
            SkillManager.Instance.LoadInstanceConfig();
            BuffManager.Instance.RegiserTrigger();
            BuffManager.Instance.LoadInstanceConfig();

            if (OnInitialize != null)
            {
                OnInitialize();
            }

            // This is paired with the removal in Release. The handler only touches EventSysCtrl,
            // which must be assigned for the toggle to have any effect.
            EventDispatcher.AddEventListener<bool>(EventID.EVENT_SYSTEM_CONTROL, ControlEventSystem);
        }
        /// <summary>
        /// 游戏逻辑释放
        /// </summary>
        public void Release()
        {
            if (OnRelease != null)
            {
                OnRelease();
            }

            EventDispatcher.RemoveEventListener<bool>(EventID.EVENT_SYSTEM_CONTROL, ControlEventSystem);
        }


        /// <summary>
        /// Enables or disables the assigned EventSystem from the event's bool. When none is
        /// assigned, the event is ignored.
        /// </summary>
        void ControlEventSystem(bool ctrl)
        {
            if (EventSysCtrl != null)
                EventSysCtrl.enabled = ctrl;
        }
    }
}
