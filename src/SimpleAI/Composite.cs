using System.Collections.Generic;

namespace SimpleAI
{
    /// <summary>
    /// A node that owns ordered children. Add returns the node, so calls chain.
    /// </summary>
    public abstract class Composite : BaseNode
    {
        protected List<BaseNode> m_children = new List<BaseNode>();

        protected Composite(string name)
            : base(name)
        {
        }

        public Composite Add(BaseNode child)
        {
            m_children.Add(child);
            return this;
        }
    }
}
