/*
 * Connects the pre-match view to the card logic, its own signal and global player and network
 * signals. Every listener added in OnRegister is removed in OnRemove. Picking a deck goes through
 * Logic; when UseCardCompleteSignal fires, the card buttons are unlocked and redrawn. A match
 * request sets the match type, and its callback opens the matching screen. The view keeps click
 * locks on the card and match buttons, which the handlers here clear on completion or after a
 * reconnect.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using BelriLix;

namespace CellWar
{
    public class PrewarReadyMediator : MediatorBase
    {
        [Inject]
        public PrewarReadyView View { get; set; }

        [Inject]
        public PrewarReadySignal Signal { get; set; }

        [Inject]
        public IPrewarReadyLogic Logic { get; set; }

        [Inject]
        public MainSignal signal { get; set; }

        List<CardGroupInfo> cardList;

        public override void OnRegister()
        {
            base.OnRegister();

            // Registered first so the server reply handler exists before any card click can send a
            // request.
            Logic.Register();

            View.CardBtnSignal.AddListener(CardButtonClick);
            View.MatchSignal.AddListener(MatchOnClick);
            View.EditorSignal.AddListener(EditorButtnClick);
            View.ReturnSignal.AddListener(ReturnOnClick);

            Signal.UseCardCompleteSignal.AddListener(UseCard);

            // The view is built from the shared card group list in GameData.
            cardList = Singleton<GameData>.Instance.CardGroupList;
            View.Init(cardList);

            Singleton<PlayerSignal>.Instance.ApplyMatchCallBack.AddListener(ApplyMatchCallBackEvent);
            Singleton<PlayerSignal>.Instance.MatchPlayers.AddListener(GetMatchPlayersEvent);
            Singleton<PlayerSignal>.Instance.MatchPlayerStateInfo.AddListener(GetMatchPlayerInfoEvent);
            Singleton<PlayerSignal>.Instance.MyRankUpdateSignal.AddListener(MyRankUpdate);

            Singleton<NetSignal>.Instance.TcpReconnentedSignal.AddListener(TcpReconnentedEvent);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            Logic.Remove();

            View.CardBtnSignal.RemoveListener(CardButtonClick);
            View.MatchSignal.RemoveListener(MatchOnClick);
            View.EditorSignal.RemoveListener(EditorButtnClick);
            View.ReturnSignal.RemoveListener(ReturnOnClick);
            
            Signal.UseCardCompleteSignal.RemoveListener(UseCard);

            Singleton<PlayerSignal>.Instance.ApplyMatchCallBack.RemoveListener(ApplyMatchCallBackEvent);
            Singleton<PlayerSignal>.Instance.MatchPlayers.RemoveListener(GetMatchPlayersEvent);
            Singleton<PlayerSignal>.Instance.MatchPlayerStateInfo.RemoveListener(GetMatchPlayerInfoEvent);
            Singleton<PlayerSignal>.Instance.MyRankUpdateSignal.RemoveListener(MyRankUpdate);

            Singleton<NetSignal>.Instance.TcpReconnentedSignal.RemoveListener(TcpReconnentedEvent);
        }

        private void UseCard()
        {
            List<CardGroupInfo> list = Singleton<GameData>.Instance.CardGroupList;
            // Clears the card button lock so another deck can be picked, then redraws from the
            // updated list.
            View.IsCardBtnClick = false;
            View.UpdateCards(list,true);
        }

        private void CardButtonClick(int cardId)
        {
            Logic.UsingCard(cardId);
        }

        private void MatchOnClick(int peopleNum)
        {
            // Only a one-player request does anything, and only when the view allows entering a
            // game; it then records the match type on the network manager.
            if (peopleNum == 1)
            {
                if (View.CanEnterGame())
                    Singleton<NetBusinessManager>.Instance.MatchType = NetBusinessManager.FightMatchType.MatchRequest;
            }
        }

        private void ApplyMatchCallBackEvent()
        {
            // Opens the matching screen over this one and unlocks the match button.
            Singleton<ContextManager>.Instance.OpenNoCanvasUI<PrewarMatchEntry>(string.Empty, UISortType.BottomUI);
            View.IsMatchBtnClick = false;
        }

        private void GetMatchPlayersEvent()
        {

        }

        private void GetMatchPlayerInfoEvent(bool myCamp,bool join)
        {

        }

        private void MyRankUpdate()
        {
            View.UpdateMyRankInfo();
        }

        private void EditorButtnClick()
        {
            // Pushes and closes this screen before opening deck selection.
            Singleton<ContextManager>.Instance.PushAndCloseContext<PrewarReadyEntry>();
            Singleton<ContextManager>.Instance.OpenNoCanvasUI<PrewarSelectEntry>(string.Empty, UISortType.BottomUI);
        }

        private void ReturnOnClick()
        {
            // Closes this screen, returns to the main screen and plays the exit sound.
            Singleton<ContextManager>.Instance.Close<PrewarReadyEntry>(true);
            Singleton<ContextManager>.Instance.OpenNoCanvasUI<MainEntry>(string.Empty, UISortType.BottomUI);
            Singleton<MusicManager>.Instance.PlayAudio("Audio_Ui_Out");
        }

        private void TcpReconnentedEvent()
        {
            // After a reconnect, both click locks are cleared so the buttons respond again.
            View.IsCardBtnClick = false;
            View.IsMatchBtnClick = false;
        }

    }
}
