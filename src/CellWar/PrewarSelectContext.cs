/*
 * Wires the pre-battle selection context. The start and end commands run once each, to load and
 * release the selection view. The model and server are bound as singletons, the signal binding
 * reuses the global PrewarSelectSignal instance, and the view is mediated by PrewarSelectMediator.
 */
using UnityEngine;
using BelriLix;
using DG.Tweening;
using ConfigData;
using strange.extensions.signal.impl;

namespace CellWar
{
    public class PrewarSelectContext : ContextBase
    {
        public PrewarSelectContext(MonoBehaviour _view) : base(_view)
        {
        }
        protected override void mapBindings()
        {
            base.mapBindings();

            commandBinder.Bind(ContextStart).To<PrewarSelectStartCmd>().Once();
            commandBinder.Bind(ContextEnd).To<PrewarSelectEndCmd>().Once();

            //数据相关
            injectionBinder.Bind<PrewarSelectModel>().ToSingleton();

            //信号
            injectionBinder.Bind<PrewarSelectSignal>().ToValue(Singleton<PrewarSelectSignal>.Instance).ToSingleton();

            //服务
            injectionBinder.Bind<PrewarSelectServer>().ToSingleton();
            // The logic interface resolves to the network version; PrewarSelectLogicLocal is an
            // alternative that only changes GameData.
            injectionBinder.Bind<IPrewarSelectLogic>().To<PrewarSelectLogicNet>();

            mediationBinder.Bind<PrewarSelectView>().To<PrewarSelectMediator>();
        }

        public override void RemoveView(object view)
        {
            base.RemoveView(view);
        }
    }
}
