namespace ConfigData
{
    /// <summary>
    /// 种族类型
    /// </summary>
    public enum RaceType
    {
        /// <summary>
        /// 掠食者
        /// </summary>
        Predator = 1,
        /// <summary>
        /// 欧米茄
        /// </summary>
        Omega = 2,
        /// <summary>
        /// 后勤兵
        /// </summary>
        Mercenary = 3,
    }
}
