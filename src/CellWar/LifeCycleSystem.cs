/*
 * Registers ProcessLifeCycle as the update for each LifeCycleComponent. The handler's body is
 * empty, so each call returns without touching the component.
 */
using SimpleECS;

#region LifeCycleSystem

namespace CellWar
{
    public class LifeCycleSystem : EntitySystem
    {
        public LifeCycleSystem() { }

        public override void Initialize(int id)
        {
            base.Initialize(id);

            AddUpdate<LifeCycleComponent>(ProcessLifeCycle);

        }
        
        private void ProcessLifeCycle(LifeCycleComponent component)
        {

        }

    }
}
#endregion
