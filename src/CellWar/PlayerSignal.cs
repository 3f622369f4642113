/*
 * Shared StrangeIoC signals, reachable through Singleton<PlayerSignal>.Instance, that carry match,
 * fight and rank events from the network layer to listeners. Each signal is created with the
 * object, so dispatcher and listener must hold the same instance to meet. PlayerServer dispatches
 * ApplyMatchCallBack, CancelMatchFight and MyRankUpdateSignal through the singleton, and
 * ApplyMatchError and FightOverCallBackSignal through its injected instance. The last of these
 * carries the settlement result. The type parameters fix what each Dispatch must pass.
 */
using UnityEngine;
using BelriLix;

namespace CellWar
{
    public class PlayerSignal : Singleton<PlayerSignal>
    {

        public strange.extensions.signal.impl.Signal<WealthType, int> WealthSignal = new strange.extensions.signal.impl.Signal<WealthType, int>();

        public strange.extensions.signal.impl.Signal ApplyMatchCallBack = new strange.extensions.signal.impl.Signal();
        public strange.extensions.signal.impl.Signal MatchPlayers = new strange.extensions.signal.impl.Signal();
        public strange.extensions.signal.impl.Signal<bool, bool> MatchPlayerStateInfo = new strange.extensions.signal.impl.Signal<bool, bool>();

        public strange.extensions.signal.impl.Signal CancelMatchFight = new strange.extensions.signal.impl.Signal();
        public strange.extensions.signal.impl.Signal ApplyMatchError = new strange.extensions.signal.impl.Signal();


        public strange.extensions.signal.impl.Signal EnterGameServer = new strange.extensions.signal.impl.Signal();
        public strange.extensions.signal.impl.Signal EnterFightRoom = new strange.extensions.signal.impl.Signal();

        public strange.extensions.signal.impl.Signal<int> FightOverSignal = new strange.extensions.signal.impl.Signal<int>();
        public strange.extensions.signal.impl.Signal<FightResultData> FightOverCallBackSignal = new strange.extensions.signal.impl.Signal<FightResultData>();

        public strange.extensions.signal.impl.Signal<ProtoVO.PlayerAction> LocalActionSignal = new strange.extensions.signal.impl.Signal<ProtoVO.PlayerAction>();

        public strange.extensions.signal.impl.Signal<MvcSignalData> GetFrameData = new strange.extensions.signal.impl.Signal<MvcSignalData>();

        // 排名更新
        public strange.extensions.signal.impl.Signal MyRankUpdateSignal = new strange.extensions.signal.impl.Signal();

		public strange.extensions.signal.impl.Signal RenameSignal = new strange.extensions.signal.impl.Signal();
    }
}
