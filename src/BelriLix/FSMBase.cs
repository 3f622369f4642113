/*
 * Abstract state for FSMManager: entered, updated each tick, then left.
 */
namespace BelriLix
{
    public abstract class FSMBase
    {
        public abstract void OnEnter();
        public abstract void OnUpdate();
        public abstract void OnLeave();
    }
}
