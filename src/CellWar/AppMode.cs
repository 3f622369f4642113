namespace CellWar
{
    /// <summary>
    /// Developing is 0, so an unset mode reads as Developing.
    /// </summary>
    public enum AppMode
    {
        //开发模式
        Developing,
        //测试模式
        QA,
        //发行模式
        Release,
    }
}
