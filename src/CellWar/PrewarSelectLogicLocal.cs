/*
 * Offline selection logic with no network messages to register. Saving only raises SaveCardSignal
 * and stores no deck data. Choosing a deck marks the group whose index matches as in use, clears
 * every other group, and raises UsingCardGroupSignal.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class PrewarSelectLogicLocal : IPrewarSelectLogic
    {
        [Inject]
        public PrewarSelectSignal signal { get; set; }

        public void Register()
        {
        }

        public void Remove()
        {
        }

        public void SaveCard(CardGroupInfo cardGroup)
        {
            signal.SaveCardSignal.Dispatch();
        }

        public void UsingCard(int index)
        {
            for (int i = 0; i < Singleton<GameData>.Instance.CardGroupList.Count; i++)
            {
                Singleton<GameData>.Instance.CardGroupList[i].isUsing = Singleton<GameData>.Instance.CardGroupList[i].index == index;
            }
            signal.UsingCardGroupSignal.Dispatch();
        }
    }
}
