using System;

namespace SimpleECS
{
    /// <summary>
    /// 实体组件操作
    /// </summary>
    [Serializable]    
    public struct ComponentHolder
    {
        /// <summary>
        /// 是否已挂载过
        /// </summary>
        public bool Has;
        /// <summary>
        /// 是否生效
        /// </summary>
        public bool Enabled;
        /// <summary>
        /// 组件数据
        /// </summary>
        public EntityComponent Component;
    }
}
