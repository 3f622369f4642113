/*
 * Sends deck save and deck selection requests and applies the replies to GameData's cached deck
 * list, then raises the shared selection signals. Each request is kept in a field so its callback
 * can read back what was sent. A second request sent before the first reply arrives overwrites
 * that field. RegisterNetMsg must run before saving, so that SaveCardCallback receives
 * RACE_SAVE_CARD_DECK; RemoveNetMsg removes that handler.
 */
using BelriLix;
using cocosocket4unity;
using Network;
using ProtoVO;
using UnityEngine;

namespace CellWar
{
    public class PrewarSelectServer : ServerBase
    {
        /// <summary>
        /// Last save request sent; SaveCardCallback rebuilds the cached deck from it, so it must be
        /// set before the reply arrives.
        /// </summary>
        private C2SSaveCardDeck saveCard;

        private C2SUseCardDeck cardIndex;

        [Inject]
        public PrewarSelectSignal signal { get; set; }

        public void RegisterNetMsg()
        {
            Singleton<NetManager>.Instance.AddMsgEvent(Game.RACE_SAVE_CARD_DECK, SaveCardCallback);
        }

        public void RemoveNetMsg()
        {
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.RACE_SAVE_CARD_DECK);
        }

        public void SaveCard(CardGroupInfo cardGroup)
        {
            saveCard = new C2SSaveCardDeck();
            saveCard.cardDeckInfo = new CardDeckInfo();
            saveCard.cardDeckInfo.index = cardGroup.index;
            // A saved deck is always sent as in use, and the callback makes it the only deck in
            // use.
            saveCard.cardDeckInfo.inUse = true;
            for (int i = 0; i < cardGroup.monsterIdList.Count; i++)
            {
                saveCard.cardDeckInfo.monsterId.Add(cardGroup.monsterIdList[i]);
            }
            for (int i = 0; i < cardGroup.magicIdList.Count; i++)
            {
                saveCard.cardDeckInfo.magicId.Add(cardGroup.magicIdList[i]);
            }
            Singleton<NetManager>.Instance.Send(Game.RACE_SAVE_CARD_DECK,false, saveCard);
        }

        /// <summary>
        /// The reply body is not read; the stored request decides the result. The group with a
        /// matching index gets its id lists replaced and is marked in use, and every other group is
        /// marked unused. For example, saving index 2 among decks 0, 1 and 2 leaves only deck 2 in
        /// use.
        /// </summary>
        private void SaveCardCallback(ByteBuf msg)
        {
            for (int i = 0; i < Singleton<GameData>.Instance.CardGroupList.Count; i++)
            {
                if (Singleton<GameData>.Instance.CardGroupList[i].index == saveCard.cardDeckInfo.index)
                {
                    Singleton<GameData>.Instance.CardGroupList[i].monsterIdList.Clear();
                    Singleton<GameData>.Instance.CardGroupList[i].magicIdList.Clear();
                    for (int j = 0; j < saveCard.cardDeckInfo.monsterId.Count; j++)
                    {
                        Singleton<GameData>.Instance.CardGroupList[i].monsterIdList.Add(saveCard.cardDeckInfo.monsterId[j]);
                    }
                    for (int j = 0; j < saveCard.cardDeckInfo.magicId.Count; j++)
                    {
                        Singleton<GameData>.Instance.CardGroupList[i].magicIdList.Add(saveCard.cardDeckInfo.magicId[j]);
                    }
                    Singleton<GameData>.Instance.CardGroupList[i].isUsing = true;
                }
                else
                {
                    Singleton<GameData>.Instance.CardGroupList[i].isUsing = false;
                }
            }
            signal.SaveCardSignal.Dispatch();
        }

        public void UsingCardGroup(int page)
        {
            cardIndex = new C2SUseCardDeck();
            // The page number is sent as the deck index, and the selection callback later matches
            // groups against it.
            cardIndex.index = page;
            Singleton<NetManager>.Instance.Send(Game.RACE_CARD_DECK_USE,false, cardIndex);
        }
        private void UsingCardGroupCallback(ByteBuf msg)
        {
            for (int i = 0; i < Singleton<GameData>.Instance.CardGroupList.Count; i++)
            {
                // Marks only the group whose index equals the sent index; if none matches, every
                // group ends up unused.
                Singleton<GameData>.Instance.CardGroupList[i].isUsing = Singleton<GameData>.Instance.CardGroupList[i].index == cardIndex.index;
            }
            signal.UsingCardGroupSignal.Dispatch();
        }
    }
}
