/*
 * Offline login path: Register contacts no server. It fills GameData with five card groups parsed
 * from local config entry 3 and an empty unlock list, then reports success on the login feedback
 * signal straight away. SDKLogin does nothing here.
 */
using System.Collections;
using System.Collections.Generic;

namespace CellWar
{
    /// <summary>
    /// 离线逻辑
    /// </summary>
    public class LoginLogicLocal : ILoginLogic
    {
        public LoginLogicLocal()
        {
        }

        public void SDKLogin()
        {
        }

        public void Register(Hashtable sdkData)
        {
            InitRaceGroupInfo();
            InitUnlockInfo();

            BelriLix.Singleton<LoginSignal>.Instance.loginFeedbackSignal.Dispatch(true, string.Empty);
        }

        private void InitRaceGroupInfo()
        {
            BelriLix.Singleton<GameData>.Instance.CardGroupList = new List<CardGroupInfo>();

            ConfigData.InitConfigData info = BelriLix.Singleton<BelriLix.ConfigDataManager<ConfigData.InitConfigData>>.Instance.GetConfigData(3);
            string dataStr = info.Data;
            // The config Data must hold at least five '|'-separated segments, one per group; any
            // extra segments are ignored.
            string[] target = dataStr.Split('|');
            for (int i = 0; i < 5; i++)
            {
                CardGroupInfo temp = new CardGroupInfo();
                temp.index = i;
                temp.monsterIdList = new List<int>();
                temp.magicIdList = new List<int>();

                SetCardInfo(temp.monsterIdList, temp.magicIdList, target[i]);
                // Only the group at index 1 starts out marked as in use.
                if (i == 1)
                {
                    temp.isUsing = true;
                }
                BelriLix.Singleton<GameData>.Instance.CardGroupList.Add(temp);
            }
        }

        /// <summary>
        /// Sorts comma-separated ids by their first character: ids starting with 3 go to the magic
        /// list and ids starting with 2 go to the monster list. The first id starting with anything
        /// else ends parsing. For "201, 301,202,x,203" the spaces are removed first, which gives
        /// monsters [201, 202] and magic [301]; 203 is dropped because "x" stops the loop. An empty
        /// segment yields one empty id and leaves both lists empty.
        /// </summary>
        private void SetCardInfo(List<int> monsterList, List<int> magicList, string dataStr)
        {
            dataStr = dataStr.Replace(" ", string.Empty);
            string[] monsterIdStrList = dataStr.Split(',');
            foreach (string id in monsterIdStrList)
            {
                if (id.StartsWith("3"))
                {
                    magicList.Add(int.Parse(id));
                }
                else if (id.StartsWith("2"))
                {
                    monsterList.Add(int.Parse(id));
                }
                else
                {
                    break;
                }
            }
        }

        private void InitUnlockInfo()
        {
            BelriLix.Singleton<GameData>.Instance.UnlockMonsterList = new System.Collections.Generic.List<NetRaceInfo>();
        }
    }
}
