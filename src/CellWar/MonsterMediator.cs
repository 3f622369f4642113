/*
 * Connects MonsterView to MonsterSignal. While the mediator is registered, each dispatch of
 * UnifyCreatMonsterSignal calls the view's CreatMonsterEvent.
 */
using BelriLix;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.mediation.impl;
using strange.extensions.mediation.api;
using strange.extensions.command.api;

namespace CellWar
{
    public class MonsterMediator : MediatorBase
    {
        [Inject]
        public MonsterView view { get; set; }

        [Inject]
        public MonsterSignal signal { get; set; }

        public override void OnRegister()
        {
            signal.UnifyCreatMonsterSignal.AddListener(view.CreatMonsterEvent);
        }

        public override void OnRemove()
        {
            // Removing the same delegate here stops the shared singleton signal from calling a
            // view that has been removed.
            signal.UnifyCreatMonsterSignal.RemoveListener(view.CreatMonsterEvent);
        }
    }
}
