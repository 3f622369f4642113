/*
 * Config row for a tip: its id, its name and a display category number.
 */
namespace ConfigData
{
    [System.Serializable]
    public class TipsConfigData
    {
        public int TypeId;
        public string Name;
        /// <summary>
        /// 分类
        /// </summary>
        public int ShowType;
    }
}
