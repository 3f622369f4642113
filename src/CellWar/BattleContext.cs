/*
 * Sets up the dependency wiring for the battle module. The context start and end events each run
 * their command once, and two battle signals start the return-to-main and formation-buff commands.
 * The signal hubs and a new BattleModel are injected as singletons, and the battle and formation
 * views get their mediators. RemoveView takes the two signal-to-command bindings off again.
 */
using strange.extensions.context.impl;
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class BattleContext : ContextBase
    {
        public BattleContext(MonoBehaviour _view) : base(_view)
        {
        }

        protected override void mapBindings()
        {
            base.mapBindings();
            //Command绑定
            commandBinder.Bind(ContextStart).To<BattleStartCmd>().Once();
            commandBinder.Bind(ContextEnd).To<BattleEndCmd>().Once();
            commandBinder.Bind(Singleton<BattleSignal>.Instance.SettlementToReturnSignal).To<BattleReturnCmd>();
            commandBinder.Bind(Singleton<BattleSignal>.Instance.StartFormationBuffSignal).To<FormationStartCmd>();


            //信号绑定
            injectionBinder.Bind<BattleSignal>().SetValue(Singleton<BattleSignal>.Instance).ToSingleton();
            // A new BattleModel is made each time bindings are mapped, so every BattleContext
            // injects its own model instance.
            injectionBinder.Bind<BattleModel>().SetValue(new BattleModel()).ToSingleton();

            // Injection hands out the Singleton<FormationSignal> instance itself, so
            // FormationMediator's injected signal and Singleton<FormationSignal>.Instance are the
            // same object.
            injectionBinder.Bind<FormationSignal>().SetValue(Singleton<FormationSignal>.Instance).ToSingleton();

            // View绑定
            mediationBinder.Bind<BattleView>().To<BattleMediator>();
            mediationBinder.Bind<FormationView>().To<FormationMediator>();
        }
		public override void RemoveView(object view)
        {
            base.RemoveView(view);
            // Only these two bindings are removed here; the start and end bindings use Once and
            // need no unbinding.
            commandBinder.Unbind(Singleton<BattleSignal>.Instance.SettlementToReturnSignal);
            commandBinder.Unbind(Singleton<BattleSignal>.Instance.StartFormationBuffSignal);
        }
    }
}
