namespace SimpleAI
{
    /// <summary>
    /// Swaps the child's SUCCESS and FAILURE; RUNNING and ERROR pass through.
    /// </summary>
    public class Inverter : BaseNode
    {
        private BaseNode m_child;

        public Inverter(BaseNode child)
            : base("Inverter")
        {
            m_child = child;
        }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            var state = m_child.Excute(inputData, outputData);
            if (state == NodeState.SUCCESS)
                return NodeState.FAILURE;
            if (state == NodeState.FAILURE)
                return NodeState.SUCCESS;
            return state;
        }
    }
}
