/*
 * Sets up the ranking screen's dependency context: the model, signal and server are bound as
 * singletons, RankingMediator is attached to the view, and the start and end commands each run
 * once.
 */
using UnityEngine;
using strange.extensions.context.api;
using BelriLix;

namespace CellWar
{
    public class RankingContext : ContextBase
    {
        public RankingContext(MonoBehaviour _view)
            : base(_view)
        {
        }

        protected override void mapBindings()
        {
            base.mapBindings();
            injectionBinder.Bind<RankingModel>().ToSingleton();
            // Binds the shared RankingSignal instance, so the server and anything injected with it
            // use the same signal objects.
            injectionBinder.Bind<RankingSignal>().ToValue(Singleton<RankingSignal>.Instance).ToSingleton();
            injectionBinder.Bind<RankingServer>().ToSingleton();

            mediationBinder.Bind<RankingView>().To<RankingMediator>();
            mediationBinder.Bind<RankingSignal>().To<RankingMediator>();
            mediationBinder.Bind<RankingServer>().To<RankingMediator>();

            commandBinder.Bind(ContextStart).To<RankingStartCmd>().Once();
            commandBinder.Bind(ContextEnd).To<RankingEndCmd>().Once();

        }

        public override void RemoveView(object view)
        {
            base.RemoveView(view);
        }
    }
}
