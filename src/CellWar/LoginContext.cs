/*
 * Wires the login module's injection context: starting the context loads the login prefab, and the
 * two login request signals run their commands. LoginView is paired with LoginMediator.
 * LoginSignal is bound to the same instance that BelriLix.Singleton hands out, so code that
 * dispatches through the singleton and classes that receive it by injection share one set of
 * signals.
 */
using strange.extensions.context.api;
using strange.extensions.context.impl;

namespace CellWar
{
    public class LoginContext : BelriLix.ContextBase
    {
        public LoginContext(UnityEngine.MonoBehaviour _view)
            : base(_view)
        {
        }

        protected override void mapBindings()
        {
            base.mapBindings();

            commandBinder.Bind(ContextStart).To<LoginStartCmd>();
            #region 信号
            commandBinder.Bind(BelriLix.Singleton<LoginSignal>.Instance.reqLoginSignal).To<ReqLoginCmd>();
            commandBinder.Bind(BelriLix.Singleton<LoginSignal>.Instance.reqSDKLoginSignal).To<ReqSDKLoginCmd>();
            commandBinder.Bind(ContextEnd).To<LoginEndCmd>();
            #endregion

            #region 单例
            injectionBinder.Bind<LoginSignal>().SetValue(BelriLix.Singleton<LoginSignal>.Instance).ToSingleton();
            injectionBinder.Bind<LoginServer>().ToSingleton();

            // Without ToSingleton, each injection builds a fresh LoginLogicNet, and each of those
            // is given the one shared LoginServer.
            injectionBinder.Bind<ILoginLogic>().To<LoginLogicNet>();
            #endregion

            mediationBinder.Bind<LoginView>().To<LoginMediator>();
        }

        public override void RemoveView(object view)
        {
            base.RemoveView(view);
            // The signals live on a process-wide singleton that outlives this context, so their
            // command bindings are dropped with the view; otherwise later dispatches would still
            // run the login commands.
            commandBinder.Unbind(BelriLix.Singleton<LoginSignal>.Instance.reqLoginSignal);
            commandBinder.Unbind(BelriLix.Singleton<LoginSignal>.Instance.reqSDKLoginSignal);
        }
    }
}
