/*
 * Configures the dependency container for the pre-match screen. The start and end commands run
 * once each, and the ready signal and server are singletons. MainSignal is bound to its global
 * instance, and the card logic interface resolves to the network implementation. Each
 * PrewarReadyView gets a PrewarReadyMediator.
 */
using UnityEngine;
using strange.extensions.context.api;
using BelriLix;

namespace CellWar
{
    public class PrewarReadyContext : ContextBase
    {
        public PrewarReadyContext(MonoBehaviour view) : base(view) { }

        protected override void mapBindings()
        {
            base.mapBindings();

            commandBinder.Bind(ContextStart).To<PrewarReadyStartCmd>().Once();
            commandBinder.Bind(ContextEnd).To<PrewarReadyEndCmd>().Once();

			injectionBinder.Bind<PrewarReadySignal>().ToSingleton();
            injectionBinder.Bind<PrewarReadyServer>().ToSingleton();
            injectionBinder.Bind<MainSignal>().SetValue(Singleton<MainSignal>.Instance).ToSingleton();
			injectionBinder.Bind<IPrewarReadyLogic>().To<PrewarReadyLogicNet>();
            mediationBinder.Bind<PrewarReadyView>().To<PrewarReadyMediator>();
        }
    }
}
