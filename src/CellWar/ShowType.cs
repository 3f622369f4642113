namespace CellWar
{
    /// <summary>
    /// 显示类型
    /// </summary>
    public enum ShowType
    {
        /// <summary>
        /// 全屏显示
        /// </summary>
        FloatShow = 1,
        /// <summary>
        /// 视窗形显示
        /// </summary>
        WindowShow = 2,
    }
}
