/*
 * Sets up the map context's bindings: start and end commands, shared model, signal and server
 * instances, IMapLogic as MapLogicNet, and MapMediator for MapView.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace CellWar
{
    public class MapContext : BelriLix.ContextBase
    {
        public MapContext(MonoBehaviour _view) : base(_view)
        {
        }

        protected override void mapBindings()
        {
            base.mapBindings();

            // Once removes each binding after its first firing, so the start and end commands each
            // run a single time per context.
            commandBinder.Bind(ContextStart).To<MapStartCmd>().Once();
            commandBinder.Bind(ContextEnd).To<MapEndCmd>().Once();

            injectionBinder.Bind<MapModel>().ToSingleton();
            injectionBinder.Bind<MapSignal>().ToValue(BelriLix.Singleton<MapSignal>.Instance).ToSingleton();
            injectionBinder.Bind<MapServer>().ToSingleton();

            //地图控制器M
            injectionBinder.Bind<IMapLogic>().To<MapLogicNet>();

            //地图视图V绑定M
            mediationBinder.Bind<MapView>().To<MapMediator>();
        }

        public override void RemoveView(object view)
        {
            base.RemoveView(view);
        }
    }

}
