/*
 * Sets up the rename dialog's context. The start command loads the dialog prefab and the end
 * command releases its bundle. The model, the shared ReNameSignal instance and the server are
 * injected as singletons into ReNameMediator.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class ReNameContext : ContextBase
    {
        public ReNameContext(MonoBehaviour _view) : base(_view)
        {

        }

        protected override void mapBindings()
        {
            base.mapBindings();

            // Once makes the start and end command bindings each run a single time.
            commandBinder.Bind(ContextStart).To<ReNameStartCmd>().Once();
            commandBinder.Bind(ContextEnd).To<ReNameEndCmd>().Once();


            injectionBinder.Bind<ReNameModel>().ToSingleton();
            injectionBinder.Bind<ReNameSignal>().ToValue(Singleton<ReNameSignal>.Instance).ToSingleton();
            injectionBinder.Bind<ReNameServer>().ToSingleton();

            mediationBinder.Bind<ReNameView>().To<ReNameMediator>();
            mediationBinder.Bind<ReNameSignal>().To<ReNameMediator>();
            mediationBinder.Bind<ReNameServer>().To<ReNameMediator>();
        }

        public override void RemoveView(object view)
        {
            base.RemoveView(view);
        }
    }
}
