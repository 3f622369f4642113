/*
 * Shows a tip on the main view and refreshes the displayed player name whenever the rename signal
 * fires.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MonoEngine;
using strange.extensions.context.api;
using BelriLix;

namespace CellWar
{
	public class MainMediator : MediatorBase
	{
        [Inject]
        public MainView view { get; set; }
        [Inject]
        public MainSignal signal { get; set; }

        public MainMediator()
        {
        }

        public override void OnRegister()
        {
            Singleton<PlayerSignal>.Instance.RenameSignal.AddListener(RenameSuccess);
        }

        /// <summary>
        /// Removes the listener added in OnRegister so a removed mediator gets no more rename
        /// calls.
        /// </summary>
        public override void OnRemove()
        {
            Singleton<PlayerSignal>.Instance.RenameSignal.RemoveListener(RenameSuccess);
        }
    
        void RenameSuccess()
        {
            UICommonTool.TipEvent("改名成功", view.transform);
            view.functionView.SetPlayerName();
        }

        void OnDestroy()
        {
            // Also destroys MainViewSpace's object with this mediator.
            GameObject.Destroy(view.MainViewSpace.gameObject);
        }
    }
}
