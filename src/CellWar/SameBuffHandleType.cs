namespace CellWar
{
    //相同Buff处理类型
    public enum SameBuffHandleType
    {
        //重置
        Reset,
        //上加属性
        Accumulative,
        //移除前一个
        RemovePrevious,
        //不新加入效果
        NotAdd,
        //并行
        Parallel,
    }
}
