/*
 * Wires the main-screen context: starting it runs MainStartCmd and ending it runs MainEndCmd.
 * MainView is paired with MainMediator, and MainSignal is injected as the same instance that
 * BelriLix.Singleton provides.
 */
using strange.extensions.context.api;
using strange.extensions.implicitBind;
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 主界面上下文
    /// </summary>
    public class MainContext : BelriLix.ContextBase
    {
        public MainContext(MonoBehaviour _view)
            : base(_view)
        {
        }

        protected override void mapBindings()
        {
            base.mapBindings();

            commandBinder.Bind(ContextStart).To<MainStartCmd>();
            commandBinder.Bind(ContextEnd).To<MainEndCmd>();

            injectionBinder.Bind<MainSignal>().SetValue(BelriLix.Singleton<MainSignal>.Instance).ToSingleton();

            mediationBinder.Bind<MainView>().To<MainMediator>();
        }
    }
}
