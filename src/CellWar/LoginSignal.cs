using System.Collections;

namespace CellWar
{
    /// <summary>
    /// 登陆界面信号类
    /// </summary>
    public class LoginSignal : BelriLix.Singleton<LoginSignal>
    {

        /// <summary>
        /// 请求登陆SDK信号
        /// </summary>
        public strange.extensions.signal.impl.Signal reqSDKLoginSignal = new strange.extensions.signal.impl.Signal();

        /// <summary>
        /// SDK登录成功信号
        /// </summary>
        public strange.extensions.signal.impl.Signal<Hashtable> OnSDKLoginSuccess = new strange.extensions.signal.impl.Signal<Hashtable>();

        /// <summary>
        /// 请求登录游戏信号
        /// </summary>
        public strange.extensions.signal.impl.Signal<Hashtable> reqLoginSignal = new strange.extensions.signal.impl.Signal<Hashtable>();

        /// <summary>
        /// 登录反馈信号
        /// </summary>
        public strange.extensions.signal.impl.Signal<bool, string> loginFeedbackSignal = new strange.extensions.signal.impl.Signal<bool, string>();

        /// <summary>
        /// 重连信号
        /// </summary>
        public strange.extensions.signal.impl.Signal reconnectSignal = new strange.extensions.signal.impl.Signal();
    }
}
