/*
 * Shared holder of the ranking signals; the server dispatches RankingListUpdateSignal after
 * storing a new list.
 */
using UnityEngine;
using BelriLix;

namespace CellWar
{
	public class RankingSignal:Singleton<RankingSignal>
    {
        #region view2mediator
        public strange.extensions.signal.impl.Signal RankingListUpdateSignal = new strange.extensions.signal.impl.Signal();
        public strange.extensions.signal.impl.Signal GetRankingListSignal = new strange.extensions.signal.impl.Signal();
        #endregion
    }
}
