namespace SimpleAI
{
    /// <summary>
    /// AND: runs the children in order and stops at the first one that does not succeed.
    /// </summary>
    public class Sequence : Composite
    {
        public Sequence(string name)
            : base(name)
        {
        }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            for (int i = 0; i < m_children.Count; ++i)
            {
                var state = m_children[i].Excute(inputData, outputData);
                if (state != NodeState.SUCCESS)
                    return state;
            }
            return NodeState.SUCCESS;
        }
    }
}
