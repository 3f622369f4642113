/*
 * Offline card-deck logic that uses no network messages, so Register and Remove do nothing.
 */
using UnityEngine;
using BelriLix;
using ProtoVO;

namespace CellWar
{
    public class PrewarReadyLogicLocal : IPrewarReadyLogic
    {
        [Inject]
		public PrewarReadySignal signal { get; set; }

        public void Register()
        {
            
        }

        public void Remove()
        {
            
        }

        /// <summary>
        /// Marks only the deck whose index matches as in use and clears every other, then signals
        /// completion at once. For example, 2 sets just the entry with index 2.
        /// </summary>
        public void UsingCard(int cardIndex)
        {
            for(int i = 0;i < Singleton<GameData>.Instance.CardGroupList.Count;i ++)
            {
                Singleton<GameData>.Instance.CardGroupList[i].isUsing = Singleton<GameData>.Instance.CardGroupList[i].index == cardIndex;
            }
            signal.UseCardCompleteSignal.Dispatch();
        }
    }
}
