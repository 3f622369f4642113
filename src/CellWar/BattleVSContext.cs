/*
 * Wires up the battle VS intro context: its start and end events run BattleVSStartCmd and
 * BattleVSEndCmd, and each BattleVSView gets a BattleVSMediator.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class BattleVSContext : ContextBase
    {
        public BattleVSContext(MonoBehaviour view) : base(view)
        {
        }

        protected override void mapBindings()
        {
            base.mapBindings();

            commandBinder.Bind(ContextStart).To<BattleVSStartCmd>();
            commandBinder.Bind(ContextEnd).To<BattleVSEndCmd>();

            mediationBinder.Bind<BattleVSView>().To<BattleVSMediator>();
        }
    }
}
