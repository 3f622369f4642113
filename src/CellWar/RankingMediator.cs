/*
 * Connects the ranking screen to network and game events. On register it hooks the server's
 * message handlers and the signal listeners, and on removal it unhooks the same set, so each
 * AddListener in OnRegister has a matching RemoveListener in OnRemove. Ranking and own-rank
 * updates are passed on to the view. A scene transition closes the ranking context, and match or
 * reconnect callbacks unlock the view's match button. The ranking list is requested at most once
 * every 600 seconds of game time.
 */
using BelriLix;
using ProtoVO;

namespace CellWar
{
    public class RankingMediator : MediatorBase
    {
        /// <summary>
        /// 视图
        /// </summary>
        [Inject]
        public RankingView ViewContext { get; set; }

        /// <summary>
        /// 服务器
        /// </summary>
        [Inject]
        public RankingServer server { get; set; }

        [Inject]
        public RankingSignal signle { get; set; }

        #region 生命周期函数
        //注册
        public override void OnRegister()
        {
            base.OnRegister();
            server.RegisterNetMsg();
            Singleton<RankingSignal>.Instance.RankingListUpdateSignal.AddListener(RankingListUpdate);
            Singleton<PlayerSignal>.Instance.MyRankUpdateSignal.AddListener(MyRankUpdate);

            EventDispatcher.AddEventListener(EventID.SCENE_TRANSITION_BEGIN, CloseContext);

            Singleton<PlayerSignal>.Instance.ApplyMatchCallBack.AddListener(ApplyMatchCallBackEvent);
            Singleton<NetSignal>.Instance.TcpReconnentedSignal.AddListener(TcpReconnentedEvent);

            // Throttles the request using a timestamp kept in GameData, which outlives this
            // mediator. For example, if the last request was at 100 s and the screen reopens at
            // 500 s, the gap is 400, so no request is sent and the view shows the list already
            // stored in GameData.
            if(UnityEngine.Time.time - Singleton<GameData>.Instance.GetRankListGap >= 600)
            {
                Singleton<GameData>.Instance.GetRankListGap = UnityEngine.Time.time;
                server.SendGetRankingList();
            }
        }

        //移除
        public override void OnRemove()
        {
            base.OnRemove();
            server.RemoveNetMsg();
            Singleton<RankingSignal>.Instance.RankingListUpdateSignal.RemoveListener(RankingListUpdate);
            Singleton<PlayerSignal>.Instance.MyRankUpdateSignal.RemoveListener(MyRankUpdate);

            EventDispatcher.RemoveEventListener(EventID.SCENE_TRANSITION_BEGIN, CloseContext);

            Singleton<PlayerSignal>.Instance.ApplyMatchCallBack.RemoveListener(ApplyMatchCallBackEvent);
            Singleton<NetSignal>.Instance.TcpReconnentedSignal.RemoveListener(TcpReconnentedEvent);
        }
        #endregion

        private void RankingListUpdate()
        {
            ViewContext.UpdateRankList();
        }

        private void MyRankUpdate()
        {
            ViewContext.UpdateMyRankInfo();
        }

        #region 私有方法
        //关闭上下文
        private void CloseContext()
        {
            Singleton<ContextManager>.Instance.Close<RankingEntry>(true);
            // Unhooks itself at once, so another scene-transition event before OnRemove runs does
            // not close the context a second time.
            EventDispatcher.RemoveEventListener(EventID.SCENE_TRANSITION_BEGIN, CloseContext);
        }

        private void ApplyMatchCallBackEvent()
        {
            Singleton<ContextManager>.Instance.OpenNoCanvasUI<PrewarMatchEntry>(string.Empty, UISortType.BottomUI);
            // Clears the flag set by RankingView.CanEnterGame, so the match button works again
            // once the match screen is open.
            ViewContext.IsMatchBtnClick = false;
        }

        private void TcpReconnentedEvent()
        {
            ViewContext.IsMatchBtnClick = false;
        }
        #endregion
    }
}
