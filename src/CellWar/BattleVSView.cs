/*
 * View for the VS intro. In Awake it sizes the background to the game screen, starts the battle
 * music and writes the two players' names. It reports clicks and the end of its Start animation
 * through two signals. Update polls the Animator until the Start state has completed, then
 * dispatches StartAnimEndSignal a single time.
 */
using BelriLix;
using MonoEngine;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CellWar
{
    public class BattleVSView : ViewBase
    {
        private RectTransform m_background;
        public Signal StartAnimEndSignal = new Signal();
        public Signal ClickSignal = new Signal();
        private Animator anim;
        private EventTriggerBase eventTrigger;
        /// <summary>
        /// Cleared after StartAnimEndSignal fires, so Update stops polling and the signal goes out
        /// only once.
        /// </summary>
        private bool run = true;
        private Text homeNameText;
        private Text awayNameText;

        protected override void Awake()
        {
            base.Awake();
            m_background = transform.Find("Background").GetComponent<RectTransform>();
            m_background.sizeDelta = Singleton<ContextManager>.Instance.GameScreen;
            Singleton<MusicManager>.Instance.PlayBGM("BGM_Battle_Loop");
            Singleton<MusicManager>.Instance.PlayAudio("Audio_Ui_BattleBegan1");

            homeNameText = transform.Find("HomeRoot/Home/HomeName").GetComponent<Text>();
            awayNameText = transform.Find("AwayRoot/Home/HomeName").GetComponent<Text>();

            // The entry keyed by the local player's id fills the home name. Every other entry
            // writes the away name, so with several opponents the last one iterated is what
            // remains.
            Dictionary<long, PlayerSessionData> sessions = Singleton<BattleData>.Instance.PlayerDataList;
            foreach (var item in sessions)
            {
                if (item.Key == Singleton<GameData>.Instance.MyId)
                {
                    homeNameText.text = item.Value.Name;
                }
                else
                {
                    awayNameText.text = item.Value.Name;
                }
            }

            anim = GetComponent<Animator>();
            eventTrigger = EventTriggerBase.Get(transform);
            eventTrigger.onClick = delegate (GameObject a, UnityEngine.EventSystems.PointerEventData b)
            {
                OnClick();
            };
        }

        public void PlayAnimation(string stateName)
        {
            anim.Play(stateName);
        }

        /// <summary>
        /// Hiding works by playing the End state; the mediator waits 0.5 s after this before
        /// closing the context.
        /// </summary>
        public void Inactive()
        {
            PlayAnimation(BattleVSStateName.EndState);
        }

        void Update()
        {
            if (!run)
            {
                return;
            }
            // Checks layer 0 only. normalizedTime reaches 1 when one full pass of the Start state
            // has played, and IsName keeps the End state from triggering this.
            AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
            if (info.IsName(BattleVSStateName.StartState) && info.normalizedTime >= 1)
            {
                run = false;
                StartAnimEndSignal.Dispatch();
            }
        }

        private void OnClick()
        {
            ClickSignal.Dispatch();
        }
    }
}
