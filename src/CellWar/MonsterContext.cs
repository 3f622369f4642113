/*
 * Wires the monster feature into the StrangeIoC context. It maps the monster, race, atomic and
 * formation-buff signals to their commands and binds MonsterView to MonsterMediator. It also
 * injects the shared MonsterSignal, one MonsterServer and the networked IMonsterLogic. RemoveView
 * undoes the signal-to-command bindings that mapBindings adds.
 */
using BelriLix;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;

namespace CellWar
{
    public class MonsterContext : ContextBase
    {
        public MonsterContext(MonoBehaviour view) : base(view)
        {
        }

        protected override void mapBindings()
        {
            base.mapBindings();
            // Start and end commands are bound with Once, so each runs a single time for this
            // context.
            commandBinder.Bind(ContextStart).To<MonsterStartCmd>().Once();
            commandBinder.Bind(ContextEnd).To<MonsterEndCmd>().Once();
            // These signals live on global singletons, so any code that dispatches on them reaches
            // these commands for as long as the bindings exist.
            commandBinder.Bind(Singleton<MonsterSignal>.Instance.RequestCreateMonster).To<RequestCreateMonsterCmd>();
            commandBinder.Bind(Singleton<MapSignal>.Instance.CreatRaceSignal).To<RequestCreateRaceCmd>();
            commandBinder.Bind(Singleton<MonsterSignal>.Instance.MagicSignal).To<RequestPlayMagicCmd>();
            commandBinder.Bind(Singleton<MonsterSignal>.Instance.RaceMoveSignal).To<RequestRaceMoveCmd>();
            commandBinder.Bind(Singleton<MonsterSignal>.Instance.AtomicBuildSignal).To<RequestAtomicBuildCmd>();
            commandBinder.Bind(Singleton<MonsterSignal>.Instance.AtomicShootSignal).To<RequestAtomicShootCmd>();
            commandBinder.Bind(Singleton<FormationSignal>.Instance.BuyFormationBuffSignal).To<PurchaseBattleBuffCmd>();
            mediationBinder.Bind<MonsterView>().To<MonsterMediator>();
            // Binding the singleton value means the injected MonsterSignal is the same object that
            // views dispatch on directly.
            injectionBinder.Bind<MonsterSignal>().ToValue(Singleton<MonsterSignal>.Instance).ToSingleton();
            injectionBinder.Bind<MonsterServer>().ToSingleton();
            // MonsterLogicLocal also implements IMonsterLogic. Binding it here instead would turn
            // requests into local PlayerSignal actions rather than network sends.
            injectionBinder.Bind<IMonsterLogic>().To<MonsterLogicNet>();
        }

        public override void RemoveView(object view)
        {
            base.RemoveView(view);
            // Each Unbind mirrors a Bind in mapBindings. A signal bound there but not unbound here
            // keeps its command attached to the shared singleton after the view is removed.
            commandBinder.Unbind(Singleton<MonsterSignal>.Instance.RequestCreateMonster);
            commandBinder.Unbind(Singleton<MapSignal>.Instance.CreatRaceSignal);
            commandBinder.Unbind(Singleton<MonsterSignal>.Instance.MagicSignal);
            commandBinder.Unbind(Singleton<MonsterSignal>.Instance.RaceMoveSignal);
            commandBinder.Unbind(Singleton<MonsterSignal>.Instance.AtomicBuildSignal);
            commandBinder.Unbind(Singleton<MonsterSignal>.Instance.AtomicShootSignal);
            commandBinder.Unbind(Singleton<FormationSignal>.Instance.BuyFormationBuffSignal);
        }
    }
}
