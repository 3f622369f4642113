namespace CellWar
{
    /// <summary>
    /// Values 0 to 7 follow the declared lifecycle order, from None to Destroy.
    /// </summary>
    public enum EntityLifeCycle
    {
        None,//初始状态
        Active,//激活
        AfterActive,//激活后
        Start,//启动
        Runing,//运行
        Stop,//停止
        UnActive,//未激活
        Destroy,//销毁
    }
}
