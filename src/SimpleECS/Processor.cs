namespace SimpleECS
{
    /// <summary>
    /// 输入为2个组件的系统
    /// </summary>
    /// <typeparam name="C1">组件类型</typeparam>
    /// <typeparam name="C2">组件类型</typeparam>
    public struct Processor<C1, C2>
        where C1 : EntityComponent
        where C2 : EntityComponent
    {
        /// <summary>
        /// 实体ID
        /// </summary>
        public int id;
        /// <summary>
        /// 第1个输入组件
        /// </summary>
        public C1 c1;
        /// <summary>
        /// 第2个输入组件
        /// </summary>
        public C2 c2;
    }

    /// <summary>
    /// 输入为3个组件的系统
    /// </summary>
    /// <typeparam name="C1">组件类型</typeparam>
    /// <typeparam name="C2">组件类型</typeparam>
    /// <typeparam name="C3">组件类型</typeparam>
    public struct Processor<C1, C2, C3>
        where C1 : EntityComponent
        where C2 : EntityComponent
    {
        /// <summary>
        /// 实体ID
        /// </summary>
        public int id;
        /// <summary>
        /// 第1个输入组件
        /// </summary>
        public C1 c1;
        /// <summary>
        /// 第2个输入组件
        /// </summary>
        public C2 c2;
        /// <summary>
        /// 第3个输入组件
        /// </summary>
        public C3 c3;
    }

    /// <summary>
    /// 输入为4个组件的系统
    /// </summary>
    /// <typeparam name="C1">组件类型</typeparam>
    /// <typeparam name="C2">组件类型</typeparam>
    /// <typeparam name="C3">组件类型</typeparam>
    /// <typeparam name="C4">组件类型</typeparam>
    public struct Processor<C1, C2, C3, C4>
        where C1 : EntityComponent
        where C2 : EntityComponent
    {
        /// <summary>
        /// 实体ID
        /// </summary>
        public int id;
        /// <summary>
        /// 第1个输入组件
        /// </summary>
        public C1 c1;
        /// <summary>
        /// 第2个输入组件
        /// </summary>
        public C2 c2;
        /// <summary>
        /// 第3个输入组件
        /// </summary>
        public C3 c3;
        /// <summary>
        /// 第4个输入组件
        /// </summary>
        public C4 c4;
    }
}
