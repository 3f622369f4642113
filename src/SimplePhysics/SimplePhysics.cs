namespace SimplePhysics
{
    /// <summary>
    /// 可承受的重量等级
    /// </summary>
    public enum PhysicQuantityType
    {
        /// <summary>
        /// Members are ordered from lightest to heaviest, so a new level must be inserted by weight
        /// to keep value comparisons meaningful.
        /// </summary>
        Empty,//最轻的
        Light,
        Normal,//普通的
        LittleHeavy,//普通偏上的
        Heavy,//很重的
        Immovable//不可以移动
    }

    /// <summary>
    /// 碰撞的形状类型
    /// </summary>
    public enum CollisionShapeType
    {
        None,//没有节点
        Circle,//圆形 
        AABox,//矩形
        Polygon//多边形
    }

    /// <summary>
    /// 碰撞的类型
    /// </summary>
    public enum CollisionType
    {
        /// <summary>
        /// Each shape pair appears once, ordered Circle, AABox, Polygon, so a Polygon-Circle
        /// contact maps to Circle_Polygon.
        /// </summary>
        None,
        Circle_Circle,
        Circle_AABox,
        Circle_Polygon,
        AABox_AABox,
        AABox_Polygon,
        Polygon_Polygon
    }

    /// <summary>
    /// 碰撞层
    /// </summary>
    public enum CollisionSpaceType
    {
        /// <summary>
        /// 仅仅与地面物体碰撞
        /// </summary>
        GroupOnly,
        /// <summary>
        /// 仅仅与空中物体碰撞
        /// </summary>
        AirOnly,
        /// <summary>
        /// 与所有物体碰撞
        /// </summary>
        All
    }
}
