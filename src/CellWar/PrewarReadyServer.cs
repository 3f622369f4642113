/*
 * Sends the chosen deck to the server. On the reply, it marks that deck as in use in GameData and
 * raises UseCardCompleteSignal.
 */
using UnityEngine;
using BelriLix;
using ProtoVO;
using Network;
using cocosocket4unity;

namespace CellWar
{
    public class PrewarReadyServer : ServerBase
    {
        /// <summary>
        /// Keeps the last request. The reply handler reads its index rather than the reply bytes,
        /// so UsingCardGroup must run before a reply arrives.
        /// </summary>
        private C2SUseCardDeck cardIndex;

        [Inject]
        public PrewarReadySignal signal { get; set; }

        public void RegisterNetMsg()
        {
            Singleton<NetManager>.Instance.AddMsgEvent(Game.RACE_CARD_DECK_USE, UsingCardGroupCallback);
        }

        public void RemoveNetMsg()
        {
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.RACE_CARD_DECK_USE);
        }

        public void UsingCardGroup(int cardId)
        {
            cardIndex = new C2SUseCardDeck();
            cardIndex.index = cardId;
            Singleton<NetManager>.Instance.Send(Game.RACE_CARD_DECK_USE, false, cardIndex);
        }

        private void UsingCardGroupCallback(ByteBuf obj)
        {
            for (int i = 0; i < Singleton<GameData>.Instance.CardGroupList.Count; i++)
            {
                Singleton<GameData>.Instance.CardGroupList[i].isUsing = Singleton<GameData>.Instance.CardGroupList[i].index == cardIndex.index;
            }
            signal.UseCardCompleteSignal.Dispatch();
        }
    }
}
