/*
 * Connects PrewarSelectView to the save logic. On registration it listens for the view's save
 * request and for the save and group-in-use replies, picks the starting page from the group in use
 * and initialises the sub views; OnRemove removes the same listeners. A save reply either moves
 * the editor to the page it was saving for, or closes the screen and returns to the ready screen
 * or the main UI.
 */
using BelriLix;
using ConfigData;
using ProtoVO;
using System.Collections.Generic;
using UnityEngine;
namespace CellWar
{
    public class PrewarSelectMediator : MediatorBase
    {
        #region  注入
        [Inject]
        public PrewarSelectView view
        {
            get;
            set;
        }

        [Inject]
        public PrewarSelectSignal signal
        {
            get;
            set;
        }

        [Inject]
        public IPrewarSelectLogic prewarSelectLogic {
            get;
            set;
        }
        #endregion

        #region RunLogic

        /// <summary>
        /// 注册时执行，用于监听事件
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            view.SaveSignal.AddListener(SaveCardEvent);
            signal.SaveCardSignal.AddListener(SaveCardCallBack);
            signal.UsingCardGroupSignal.AddListener(UsingCardGroupCallBack);
            Singleton<NetSignal>.Instance.TcpReconnentedSignal.AddListener(TcpReconnentedEvent);

            // Starts on the first card group flagged isUsing; if none is flagged, view.curPage
            // keeps the value it already had.
            for (int i = 0; i < Singleton<GameData>.Instance.CardGroupList.Count; i++)
            {
                if (Singleton<GameData>.Instance.CardGroupList[i].isUsing)
                {
                    view.curPage = Singleton<GameData>.Instance.CardGroupList[i].index;
                    break;
                }
            }

            view.monsterDetailedInfoView.Init();

            view.selectCardGroupView.Init();

            prewarSelectLogic.Register();
        }

        /// <summary>
        /// 移除时执行，用于移除已经监听的事件
        /// </summary>
        public override void OnRemove()
        {
            base.OnRemove();
            view.SaveSignal.RemoveListener(SaveCardEvent);
            signal.SaveCardSignal.RemoveListener(SaveCardCallBack);
            signal.UsingCardGroupSignal.RemoveListener(UsingCardGroupCallBack);
            Singleton<NetSignal>.Instance.TcpReconnentedSignal.RemoveListener(TcpReconnentedEvent);
            // Also destroys the model anchor that the view creates in Awake.
            GameObject.Destroy(view.modelPointRoot.gameObject);
            prewarSelectLogic.Remove();
        }
        #endregion

        /// <summary>
        /// Fired through the view's return button; sends the group being edited to the logic.
        /// </summary>
        private void SaveCardEvent()
        {
            prewarSelectLogic.SaveCard(view.selectCardGroupView.curGardGroup);
        }

        /// <summary>
        /// Clears the view's busy flag first. If the editor was switching pages, view.curPage moves
        /// to the page being selected; otherwise the screen closes and the previous ready screen is
        /// reopened, or the main UI opens when there is none to pop.
        /// </summary>
        private void SaveCardCallBack()
        {
            view.NetWorking = false;
            if (view.selectCardGroupView.inSelectPage)
            {
                view.curPage = view.selectCardGroupView.selectPage;

                view.selectCardGroupView.ShowPage(view.curPage);
            }
            else
            {
                Singleton<ContextManager>.Instance.Close<PrewarSelectEntry>(true);

                var readyPage = Singleton<ContextManager>.Instance.PopAndOpenContext<PrewarReadyEntry>();
                if (readyPage == null)
                {
                    Singleton<ContextManager>.Instance.OpenNoCanvasUI<MainEntry>(string.Empty, UISortType.BottomUI);

                    Singleton<MusicManager>.Instance.PlayAudio("Audio_Ui_Out");
                }
                else
                {
                    Singleton<MusicManager>.Instance.PlayAudio("Audio_UI_Click");
                }
            }
        }

        private void UsingCardGroupCallBack()
        {
            Singleton<ContextManager>.Instance.Close<PrewarSelectEntry>(true);
        }

        /// <summary>
        /// A TCP reconnect clears the busy flag so the return button accepts clicks again.
        /// </summary>
        private void TcpReconnentedEvent()
        {
            view.NetWorking = false;
        }
    }
}
