namespace SimpleAstar
{
    /// <summary>
    /// 身体大小类型
    /// </summary>
    public enum BodyShapeType
    {
        /// <summary>
        /// Each value is a cell count equal to the side squared, from 3x3=9 up to 15x15=225.
        /// </summary>
        Nine = 9,//3:3的身体
        TwentyFive = 25,//5:5的身体
        FortyNine = 49,//7:7
        EightyOne = 81,
        Node121 = 121,
        Node169 = 169,
        Node225 = 225,
    }

    public enum BodyLevelType
    {
        Empty,//最轻的
        Light,
        Normal,//普通的
        LittleHeavy,//普通偏上的
        Heavy,//很重的
        Immovable//不可以移动
    }

    public enum MapNavigationType
    {
        /// <summary>
        /// 陆行
        /// </summary>
        Ground = 1,
        /// <summary>
        /// 飞行
        /// </summary>
        Air = 2,
    }
}
