namespace SimpleAI
{
    /// <summary>
    /// Root of all tree nodes.
    /// </summary>
    public abstract class BaseNode
    {
        protected string m_name;

        protected BaseNode(string name)
        {
            m_name = name;
        }

        /// <summary>
        /// Runs the node once and returns its state.
        /// </summary>
        public NodeState Excute(AITemplateData input, AITemplateData output)
        {
            return Tick(input, output);
        }

        /// <summary>
        /// Overrides call this first; the base does nothing and succeeds.
        /// </summary>
        protected virtual NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            return NodeState.SUCCESS;
        }
    }
}
