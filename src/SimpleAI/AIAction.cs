namespace SimpleAI
{
    /// <summary>
    /// Leaf node that requests a state on the output blackboard.
    /// </summary>
    public abstract class AIAction : BaseNode
    {
        protected AIAction(string name)
            : base(name)
        {
        }
    }
}
