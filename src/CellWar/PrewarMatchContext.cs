/*
 * Configures the dependency container for the matching screen. The start and end commands each run
 * once, and the model and server are shared singletons. The signal is bound to its global
 * instance, so injected and static access reach the same object. Each PrewarMatchView gets a
 * PrewarMatchMediator.
 */
using UnityEngine;
using strange.extensions.context.api;
using BelriLix;
using ConfigData;
using ProtoVO;

namespace CellWar
{
    public class PrewarMatchContext : ContextBase
    {
        public PrewarMatchContext(MonoBehaviour _view) : base(_view) { }

        protected override void mapBindings()
        {
            base.mapBindings();

            commandBinder.Bind(ContextStart).To<PrewarMatchStartCmd>().Once();
            commandBinder.Bind(ContextEnd).To<PrewarMatchEndCmd>().Once();

            injectionBinder.Bind<PrewarMatchModel>().ToSingleton();
            injectionBinder.Bind<PrewarMatchSignal>().ToValue(Singleton<PrewarMatchSignal>.Instance).ToSingleton();
            injectionBinder.Bind<PrewarMatchServer>().ToSingleton();

            mediationBinder.Bind<PrewarMatchView>().To<PrewarMatchMediator>();
        }

        public override void RemoveView(object view)
        {
            base.RemoveView(view);
        }
    }
}
