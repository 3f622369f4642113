/*
 * Holds a named behavior tree with a single root node and runs it by handing the input and output
 * template data to that root on every tick.
 */
namespace SimpleAI
{
    /// <summary>
    /// BehaviorTree类，定义行为树
    /// </summary>
    public class BehaviorTree
    {
        #region
        string _name;
        public BaseNode Root;
        #endregion
        #region creat
        /// <summary>
        /// Root stays unset here, so it must be assigned before Tick runs.
        /// </summary>
        public BehaviorTree(string name)
        {
            _name = name;
        }

        public BehaviorTree(string name, BaseNode root)
        {
            _name = name;
            Initialize(root);
        }

        /// <summary>  
        /// Initialize方法，用于初始化行为树的根节点   
        /// </summary>  
        protected void Initialize(BaseNode root)
        {
            Root = root;
        }
        #endregion

        /// <summary>  
        /// Tick方法，用于执行行为树   
        /// </summary>  
        public void Tick(AITemplateData _input, AITemplateData _output)
        {
            Root.Excute(_input, _output);
        }

        /// <summary>
        /// Read-only; the name is fixed at construction.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }
    }
}
