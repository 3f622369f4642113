namespace SimpleAI
{
    /// <summary>
    /// Selector: runs the children in order and stops at the first one that does not fail.
    /// </summary>
    public class Priority : Composite
    {
        public Priority(string name)
            : base(name)
        {
        }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            for (int i = 0; i < m_children.Count; ++i)
            {
                var state = m_children[i].Excute(inputData, outputData);
                if (state != NodeState.FAILURE)
                    return state;
            }
            return NodeState.FAILURE;
        }
    }
}
