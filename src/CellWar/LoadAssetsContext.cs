/*
 * Sets up the loading context: its start and end events run LoadAssetsStartCmd and
 * LoadAssetsEndCmd, and LoadAssetsView is mediated by LoadAssetsMediator.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class LoadAssetsContext : ContextBase
    {
        public LoadAssetsContext(MonoBehaviour _view) : base(_view)
        {
        }

        protected override void mapBindings()
        {
            base.mapBindings();

            commandBinder.Bind(ContextStart).To<LoadAssetsStartCmd>();
            commandBinder.Bind(ContextEnd).To<LoadAssetsEndCmd>();

            // Injects the existing singleton instance, so the injected signal is the same object
            // that code reaching Singleton<LoadAssetsSignal>.Instance uses.
            injectionBinder.Bind<LoadAssetsSignal>().SetValue(Singleton<LoadAssetsSignal>.Instance).ToSingleton();

            mediationBinder.Bind<LoadAssetsView>().To<LoadAssetsMediator>();
        }
    }
}
