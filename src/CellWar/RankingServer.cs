/*
 * Network side of the ranking screen: requests the type-1 ranking list, and on a reply copies it
 * into GameData.rankingItemDatas and raises RankingListUpdateSignal.
 */
using UnityEngine;
using BelriLix;
using ProtoVO;
using cocosocket4unity;
using ConfigData;
using Network;
namespace CellWar
{
    public class RankingServer : ServerBase
    {
        public void RegisterNetMsg()
        {
            Singleton<NetManager>.Instance.AddMsgEvent(Game.RANK_OBJECT_LIST, RankListUpdate);
        }

        public void RemoveNetMsg()
        {
            // Removes the RANK_OBJECT_LIST handler that RegisterNetMsg added.
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.RANK_OBJECT_LIST);
        }

        /// <summary>
        /// Reuses stored entries and appends new ones, ranking by order in the message. With 3
        /// stored and 5 received, listCount is 2, so entries 0 to 2 are overwritten and two are
        /// added with ranks 4 and 5. Stored entries beyond the received count are kept, and the
        /// signal fires for any rank type.
        /// </summary>
        void RankListUpdate(ByteBuf msg)
        {
            S2CRankList sb = ProtoUtil.decode<S2CRankList>(msg);
            if (sb.rankType == 1)
            {
                int listCount = Singleton<GameData>.Instance.rankingItemDatas.Count - 1;
                for (int i = 0, length = sb.rankObjs.Count; i < length; i++)
                {
                    RankingItemData itemData;
                    if (i > listCount)
                    {
                        itemData = new RankingItemData();
                        Singleton<GameData>.Instance.rankingItemDatas.Add(itemData);
                    }
                    else
                    {
                        itemData = Singleton<GameData>.Instance.rankingItemDatas[i];
                    }
                    itemData.id = sb.rankObjs[i].objectId;
                    itemData.name = sb.rankObjs[i].objName;
                    itemData.rank = i + 1;
                    itemData.score = sb.rankObjs[i].score;

                }
            }
            Singleton<RankingSignal>.Instance.RankingListUpdateSignal.Dispatch();
        }

        public void SendGetRankingList()
        {
            C2SRankList req = new C2SRankList();
            req.rankType = 1;
            Singleton<NetManager>.Instance.Send(Game.RANK_OBJECT_LIST, false, req);
        }
    }
}
