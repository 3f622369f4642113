/*
 * Wires the tip server's network handler and the TipSignal signals straight to TipView's methods.
 * A dispatched tip id, default error, network fault or clear request is handled by the view.
 * OnRemove removes each listener with the same method group it added.
 */
using BelriLix;
using ProtoVO;

namespace CellWar
{
    public class TipMediator : MediatorBase
    {

        /// <summary>
        /// 视图
        /// </summary>
        [Inject]
        public TipView view { get; set; }
        /// <summary>
        /// 服务器
        /// </summary>
        [Inject]
        public TipServer server { get; set; }

        [Inject]
        /// <summary>
        /// 信号
        /// </summary>
        public TipSignal signal { get; set; }

        //注册
        public override void OnRegister()
        {
            server.RegisterNetMsg();

            signal.DispatchIdSignal.AddListener(view.GetTipIdEvent);
            signal.DispatchSignal.AddListener(view.GetTipEvent);

            signal.NetFaultSignal.AddListener(view.NetFaultEvent);

            signal.ClearTipSignal.AddListener(view.ClearTipEvent);
        }

        //移除
        public override void OnRemove()
        {
            server.RemoveNetMsg();

            signal.DispatchIdSignal.RemoveListener(view.GetTipIdEvent);
            signal.DispatchSignal.RemoveListener(view.GetTipEvent);

            signal.NetFaultSignal.RemoveListener(view.NetFaultEvent);

            signal.ClearTipSignal.RemoveListener(view.ClearTipEvent);
        }
    }
}
