namespace ConfigData
{
    /// <summary>
    /// 怪物职业类型属性
    /// </summary>
    public enum MonsterBattleType
    {
        None = 0,
        /// <summary>
        /// 地面
        /// </summary>
        LandForce = 1,
        /// <summary>
        /// 空军
        /// </summary>
        AirForce = 2,
        /// <summary>
        /// 工兵
        /// </summary>
        BuilderForce = 4,
        /// <summary>
        /// 增益
        /// </summary>
        FriendForce = 8,
    }
    /// <summary>
    /// 怪物品质类型属性
    /// </summary>
    public enum MonsterQualityType
    {
        /// <summary>
        /// 普通
        /// </summary>
        Narmal = 1,
        /// <summary>
        /// 稀有
        /// </summary>
        Rare = 2,
        /// <summary>
        /// 史诗
        /// </summary>
        Epic = 3,
    }

    /// <summary>
    /// 怪物技能范围类型
    /// </summary>
    public enum MonsterSkillRangeType
    {
        /// <summary>
        /// 远距离
        /// </summary>
        LongRange = 1,
        /// <summary>
        /// 近距离
        /// </summary>
        ShortRange = 2,
    }
}
