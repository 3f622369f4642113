/*
 * Connects the matching view to global player and network signals. Handlers are added in
 * OnRegister and removed in OnRemove, so none fire after the mediator goes away. A cancel closes
 * only the matching screen. A successful match plays the view's success animation and starts the
 * transition to the battle scene. When that transition begins, the tower pool is removed and the
 * match, ready, ranking and main screens are closed.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using BelriLix;

namespace CellWar
{
	public class PrewarMatchMediator : MediatorBase
	{
		[Inject]
		public PrewarMatchView view { get; set; }

		public override void OnRegister()
		{
			base.OnRegister();

            Singleton<PlayerSignal>.Instance.CancelMatchFight.AddListener(CancelFightEvent);
            Singleton<PlayerSignal>.Instance.ApplyMatchError.AddListener(ApplyMatchErrorEvent);
            Singleton<PlayerSignal>.Instance.EnterGameServer.AddListener(FightSuccessEvent);
            Singleton<NetSignal>.Instance.TcpReconnentedSignal.AddListener(TcpReconnentedEvent);
        }

		public override void OnRemove()
		{
			base.OnRemove();

            Singleton<PlayerSignal>.Instance.CancelMatchFight.RemoveListener(CancelFightEvent);
            Singleton<PlayerSignal>.Instance.ApplyMatchError.RemoveListener(ApplyMatchErrorEvent);
            Singleton<PlayerSignal>.Instance.EnterGameServer.RemoveListener(FightSuccessEvent);
            Singleton<NetSignal>.Instance.TcpReconnentedSignal.RemoveListener(TcpReconnentedEvent);
        }

        private void CancelFightEvent()
        {
            Singleton<ContextManager>.Instance.Close<PrewarMatchEntry>(true);
        }

        private void ApplyMatchErrorEvent()
        {
        }

        private void FightSuccessEvent()
        {
            view.MatchFightSuccess();
            // Added before the transition starts, so CloseContext runs once the transition's begin
            // event is raised.
            EventDispatcher.AddEventListener(EventID.SCENE_TRANSITION_BEGIN, CloseContext);
            Singleton<GameSceneManager>.Instance.PerformTransition("BattleScene");
        }

        private void TcpReconnentedEvent()
        {
            // After a reconnect the cancel button is unlocked so the player can cancel again.
            view.IsCancelClick = false;
        }

        private void FightSuccessCoroutine()
        {
            
        }

        private void CloseContext()
        {
            PoolManager.Remove("PrewarTower");
            Singleton<ContextManager>.Instance.Close<PrewarMatchEntry>(true);
            Singleton<ContextManager>.Instance.Close<PrewarReadyEntry>(true);
            Singleton<ContextManager>.Instance.Close<RankingEntry>(true);
            Singleton<ContextManager>.Instance.Close<MainEntry>(true);
            // Unsubscribing itself makes the teardown run once per successful match.
            EventDispatcher.RemoveEventListener(EventID.SCENE_TRANSITION_BEGIN, CloseContext);
        }
    }
}
