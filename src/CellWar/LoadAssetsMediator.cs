/*
 * Connects the shared loading signals to the view: while the mediator is registered, InitProgress
 * and UpdateProgress dispatches call the view methods of the same names.
 */
using BelriLix;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CellWar
{
    public class LoadAssetsMediator : MediatorBase
    {
        public LoadAssetsMediator()
        {

        }

        [Inject]
        public LoadAssetsView view { get; set; }
        [Inject]
        public LoadAssetsSignal signal { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();

            signal.InitProgress.AddListener(view.InitProgress);
            signal.UpdateProgress.AddListener(view.UpdateProgress);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            // Removal passes the same view methods as registration, so the listeners added in
            // OnRegister are the ones detached.
            signal.InitProgress.RemoveListener(view.InitProgress);
            signal.UpdateProgress.RemoveListener(view.UpdateProgress);
        }
    }
}
