/*
 * Ties the injected player logic's network handlers to this mediator's registration, subscribing
 * them in OnRegister and unsubscribing them in OnRemove. FightSuccessEvent starts a transition to
 * the battle scene and defers teardown to CloseContext. CloseContext runs when the scene
 * transition begins: it clears the tower pool, closes four UI contexts, then unsubscribes itself
 * so later transitions don't call it again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BelriLix;
using cocosocket4unity;
using strange.extensions.context.impl;

namespace CellWar
{
    public class PlayerMediator : MediatorBase
    {
        [Inject] public IPlayerLogic logic { get; set; }
        [Inject] public PlayerView view { get; set; }

        public PlayerMediator()
        {
        }

        public override void OnRegister()
        {
            logic.RegisterNetMsg();
        }

        public override void OnRemove()
        {
            logic.RemoveNetMsg();
        }

        //战斗

		void FightSuccessEvent(){

            EventDispatcher.AddEventListener(EventID.SCENE_TRANSITION_BEGIN,CloseContext);
            Singleton<GameSceneManager>.Instance.PerformTransition("BattleScene");
        }
        void FightSuccessCoroutine(){
        }

        void CloseContext(){
            PoolManager.Remove("PrewarTower");

            Singleton<ContextManager>.Instance.Close<PrewarMatchEntry>(true);
            Singleton<ContextManager>.Instance.Close<PrewarReadyEntry>(true);
            Singleton<ContextManager>.Instance.Close<RankingEntry>(true);
            Singleton<ContextManager>.Instance.Close<MainEntry>(true);

            EventDispatcher.RemoveEventListener(EventID.SCENE_TRANSITION_BEGIN,CloseContext);
        }

    }
}
