namespace ConfigData
{
    /// <summary>
    /// 物品类型
    /// </summary>
    [System.Serializable]
    public class ItemConfigData
    {

        public int TypeId;
        public int Type;

        /// <summary>
        /// 品质: 1白 2蓝 3紫 
        /// </summary>
        public int Quality;
        public string Icon;
        public string Effect;
        public int MaxCount;

        /// <summary>
        /// 物品等价钻石
        /// </summary>
        public string EquivalentMoney;
    }
}
