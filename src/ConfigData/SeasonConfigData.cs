namespace ConfigData
{
    /// <summary>
    /// 赛季
    /// </summary>
    [System.Serializable]
    public class SeasonConfigData
    {
        public int TypeId;

        /// <summary>
        /// Score at the top of the last division.
        /// </summary>
        public int SettlementCondition;
    }
}
