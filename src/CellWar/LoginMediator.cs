/*
 * Connects LoginView to the login signals and the server. On registration it forwards SDK success
 * to the view, which starts the game login, and listens for the final login feedback. It also
 * registers the server's message handlers and prefills the last saved account; removal undoes all
 * three hookups. A successful login starts the switch to the main scene and closes the login
 * context once the transition begins.
 */
namespace CellWar
{
    public class LoginMediator : BelriLix.MediatorBase
    {
        public LoginMediator()
        {
        }

        [Inject]
        public LoginView view { get; set; }

        [Inject]
        public LoginSignal signal { get; set; }

        [Inject]
        public LoginServer server { get; set; }

        public override void OnRegister()
        {
            signal.loginFeedbackSignal.AddListener(FeedbackEvent);
            signal.OnSDKLoginSuccess.AddListener(view.LoginGame);
            server.RegisterNetMsg();

            // LoginView.LoginGame writes this key on each login attempt.
            if (UnityEngine.PlayerPrefs.HasKey("CellWar_Account"))
            {
                view.SetPlayerName(UnityEngine.PlayerPrefs.GetString("CellWar_Account"));
            }
        }

        public override void OnRemove()
        {
            signal.loginFeedbackSignal.RemoveListener(FeedbackEvent);
            signal.OnSDKLoginSuccess.RemoveListener(view.LoginGame);
            server.RemoveNetMsg();
        }

        private void FeedbackEvent(bool loginSuccess, string message)
        {
            view.MaskLayer(false);
            view.loginSuccess = loginSuccess;
            if (loginSuccess)
            {
                BelriLix.Singleton<TipSignal>.Instance.ClearTipSignal.Dispatch();
                // The listener is added before PerformTransition so the transition's begin event
                // is caught; CloseContext then removes it so it fires only once.
                BelriLix.EventDispatcher.AddEventListener(BelriLix.EventID.SCENE_TRANSITION_BEGIN, CloseContext);
                BelriLix.Singleton<BelriLix.GameSceneManager>.Instance.PerformTransition("MainScene");
            }
            else
            {
                TinySDK.API.SDKTrackEv(TinySDK.TNGameEv.ENTER_GAME, TinySDK.TNRet.FAILED, message);
            }
        }

        private void CloseContext()
        {
            BelriLix.Singleton<BelriLix.ContextManager>.Instance.Close<LoginEntry>(true);
            BelriLix.EventDispatcher.RemoveEventListener(BelriLix.EventID.SCENE_TRANSITION_BEGIN, CloseContext);
        }
    }
}
