namespace SimpleAI
{
    /// <summary>
    /// Leaf node that tests the blackboards and returns SUCCESS or FAILURE.
    /// </summary>
    public abstract class AICondition : BaseNode
    {
        protected AICondition(string name)
            : base(name)
        {
        }
    }
}
