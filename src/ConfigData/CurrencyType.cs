namespace ConfigData
{
    /// <summary>
    /// Both values are large and fixed, and Energy (960000) is higher than Mana (950000).
    /// </summary>
    public enum CurrencyType
    {
        /// <summary>
        /// 能量货币
        /// </summary>
        Energy = 960000,
        /// <summary>
        /// 魔力货币
        /// </summary>
        Mana = 950000,
    }
}
