/*
 * Connects FormationView to the formation signals. Purchase results and the buff and formation
 * refresh signals go to view handlers, and the view's purchase requests become
 * BuyFormationBuffSignal dispatches. The view's NetWaiting flag allows one pending purchase at a
 * time: it is set when a request is sent and cleared here only when UDP reconnects.
 */
using BelriLix;
using ProtoVO;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace CellWar
{
    public class FormationMediator : MediatorBase
    {
        [Inject]
        public FormationView view { get; set; }
        [Inject]
        public FormationSignal signal { get; set; }

        public override void OnRegister()
        {
            signal.PurchaseFormationCallBackSignal.AddListener(view.PurchaseFormationCallBack);
            signal.AutoRefreshBuffSignal.AddListener(view.AutoRefreshBuffEvent);
            signal.RefreshCurFormationSignal.AddListener(view.RefreshCurFormationEvent);
            signal.RefreshEnemyBuffSignal.AddListener(view.RefreshEnemyFormationEvent);
            view.PurchaseSignal.AddListener(PurchaseBuffEvent);
            Singleton<NetSignal>.Instance.UdpReconnentedSignal.AddListener(UdpReconnentedEvent);
        }

        /// <summary>
        /// Removes exactly the listeners OnRegister added, so the signal singletons stop calling
        /// into this view after removal.
        /// </summary>
        public override void OnRemove()
        {
            signal.PurchaseFormationCallBackSignal.RemoveListener(view.PurchaseFormationCallBack);
            signal.AutoRefreshBuffSignal.RemoveListener(view.AutoRefreshBuffEvent);
            signal.RefreshCurFormationSignal.RemoveListener(view.RefreshCurFormationEvent);
            signal.RefreshEnemyBuffSignal.RemoveListener(view.RefreshEnemyFormationEvent);
            view.PurchaseSignal.RemoveListener(PurchaseBuffEvent);
            Singleton<NetSignal>.Instance.UdpReconnentedSignal.RemoveListener(UdpReconnentedEvent);
        }


        /// <summary>
        /// While a purchase is pending, further requests return at once without dispatching.
        /// Otherwise the view saves the pending ids, and data carries buyId as Id, ownId as Index
        /// and the local player id as Lid.
        /// </summary>
        private void PurchaseBuffEvent(int buyId, int ownId)
        {
            if (view.NetWaiting)
            {
                return;
            }
            view.NetWaiting = true;
            view.PurchaseDataSave(buyId, ownId);
            MvcSignalData data = new MvcSignalData();
            data.Id = buyId;
            data.Index = ownId;
            data.Lid = Singleton<GameData>.Instance.MyId;
            Singleton<FormationSignal>.Instance.BuyFormationBuffSignal.Dispatch(data);
        }

        /// <summary>
        /// After a UDP reconnect the waiting flag is cleared, so a new purchase can be sent even if
        /// the earlier reply never arrived.
        /// </summary>
        private void UdpReconnentedEvent()
        {
            view.NetWaiting = false;
        }
    }
}
