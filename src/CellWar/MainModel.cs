namespace CellWar
{

    /// <summary>
    /// 主界面模型
    /// </summary>
    public class MainModel
    {
        /// <summary>
        /// Holds no state.
        /// </summary>
        public MainModel()
        {

        }
    }
}
