/*
 * Wires the player feature into the StrangeIoC context. It maps the matchmaking, room entry, local
 * action, fight over and frame data signals to commands and binds PlayerView to PlayerMediator. It
 * also injects the shared PlayerSignal, one PlayerServer and the networked IPlayerLogic.
 * RemoveView unbinds the same six signal bindings.
 */
using BelriLix;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;

namespace CellWar
{
    public class PlayerContext : ContextBase
    {
        public PlayerContext(MonoBehaviour _view) : base(_view)
        {
        }

        protected override void mapBindings()
        {
            base.mapBindings();
            commandBinder.Bind(ContextStart).To<PlayerStartCmd>().Once();
            commandBinder.Bind(ContextEnd).To<PlayerEndCmd>().Once();
            // NetBusinessManager.UpdateMatch dispatches ApplayFight and CreatFightRoomSignal, so
            // matchmaking reaches IPlayerLogic through these commands.
            commandBinder.Bind(Singleton<MainSignal>.Instance.ApplayFight).To<PlayerRequestMatchCmd>();
            commandBinder.Bind(Singleton<MainSignal>.Instance.CancleFight).To<PlayerRequestCancelMatchCmd>();
            commandBinder.Bind(Singleton<MapSignal>.Instance.CreatFightRoomSignal).To<PlayerRequestEnterRoomCmd>();
            // MonsterLogicLocal dispatches on LocalActionSignal, so local monster and race actions
            // reach frame parsing through this binding.
            commandBinder.Bind(Singleton<PlayerSignal>.Instance.LocalActionSignal).To<PlayerLocalEventCmd>();
            commandBinder.Bind(Singleton<PlayerSignal>.Instance.FightOverSignal).To<FightOverCmd>();
            commandBinder.Bind(Singleton<PlayerSignal>.Instance.GetFrameData).To<PlayerRequestFrameDataCmd>();

            // Binding the singleton value keeps the injected PlayerSignal and the directly used
            // one the same object.
            injectionBinder.Bind<PlayerSignal>().ToValue(Singleton<PlayerSignal>.Instance).ToSingleton();
            injectionBinder.Bind<PlayerServer>().ToSingleton();
            injectionBinder.Bind<IPlayerLogic>().To<PlayerLogicNet>();
            mediationBinder.Bind<PlayerView>().To<PlayerMediator>();
        }

        public override void RemoveView(object view)
        {
            base.RemoveView(view);
            // The start and end bindings stay in place; only the signal bindings made in
            // mapBindings are removed here.
            commandBinder.Unbind(Singleton<MainSignal>.Instance.ApplayFight);
            commandBinder.Unbind(Singleton<MainSignal>.Instance.CancleFight);
            commandBinder.Unbind(Singleton<MapSignal>.Instance.CreatFightRoomSignal);
            commandBinder.Unbind(Singleton<PlayerSignal>.Instance.LocalActionSignal);
            commandBinder.Unbind(Singleton<PlayerSignal>.Instance.FightOverSignal);
            commandBinder.Unbind(Singleton<PlayerSignal>.Instance.GetFrameData);
        }
    }
}
