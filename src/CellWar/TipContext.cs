/*
 * Sets up the tip context. The start command creates the TipView object. The model, the shared
 * TipSignal instance and the server are injected as singletons, and TipMediator is attached to
 * TipView.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class TipContext : ContextBase
    {
        public TipContext(MonoBehaviour _view) : base(_view)
        {

        }

        protected override void mapBindings()
        {
            base.mapBindings();

            // Once makes the start and end commands each run a single time.
            commandBinder.Bind(ContextStart).To<TipStartCmd>().Once();
            commandBinder.Bind(ContextEnd).To<TipEndCmd>().Once();


            injectionBinder.Bind<TipModel>().ToSingleton();
            injectionBinder.Bind<TipSignal>().ToValue(Singleton<TipSignal>.Instance).ToSingleton();
            injectionBinder.Bind<TipServer>().ToSingleton();

            mediationBinder.Bind<TipView>().To<TipMediator>();
        }

        public override void RemoveView(object view)
        {
            base.RemoveView(view);
        }
    }
}
