namespace CellWar
{
    /// <summary>
    /// Buff属性类型
    /// </summary>
    public enum BuffAttributeType
    {
        //Cell：增加无敌属性，受攻击时不掉血
        Invincible = 1001,
        //Cell：增加护盾属性，可以抵挡一次攻击伤害
        Shield = 1002,
        //Cell：（区域）增加或减少目标的移动速度，百分比
        ChangeSpeedByRect = 1003,
        //Cell：增加或减少目标的移动速度，百分比
        ChangeSpeed = 1004,
        //Cell：增加或减少魔力恢复，固定数值
        AddOrRemoveEnergy = 1005,
        //Cell：根据buff值增加或减少目标的生命值，固定数值
        AddOrRemoveHp = 1006,
        //Cell：血量改变，改变属性，大于HpChangeBuff 的值，降到小于HpChangeBuff 增加属性，反之则移除属性
        HpChangeToChangeProperty = 1007,
        //Cell：周围排斥属性，把符合条件的单位排斥出攻击范围
        Repel = 1008,
        //Cell：直接改变生物体的移动速度，fix
        ChangeMoveSpeed = 1009,
        //Cell：改变目标的碰撞半径，公式：自身的碰撞大小 = 初始的碰撞大小 * (1 + Buff / 100)；-1 到-100 区间，使用【作用技能Id们】用来作为计算系数因
        RectData = 1010,
        //Cell：增加或减少攻击属性，使用【作用技能Id们】用来作为计算系数因数
        ChangeAttack = 1011,
        //Cell：增加或减少攻击速度属性，使用【作用技能Id们】用来作为计算系数因数
        ChangeAttackSpeed = 1012,
        //Cell：全面超载，单位之间的攻击会造成周围敌方单位受到伤害的技能
        SuperBuff = 1019,
        //Cell：灵魂吸取，死亡后吸取附近物体的血量
        SoulAbsorb = 1020,
        //Cell：曲线纵飞属性，建筑物随机飞行
        HoriCurve = 1021,
        //Cell：攻击之前，给自己加一个buff，作用：目标监听自己的攻击之前所产生的Buff效果
        BeforeDamage = 1023,
        //Cell：攻击之后，给敌方单位加一个Buff(SautTime不能为-1)，作用：目标监听目标被攻击之后所产生的Buff效果
        AfterDamage = 1024,
        //Cell：受击之前，给自身加上受击之前的buff
        BeforeHurt = 1025,
        //Cell：受击之后，给自身加上受击之后的buff
        AfterHurt = 1026,
        //复制怪
        DuplicateProduce = 1027,
        //Cell：死亡之前，给自己加一个buff(SautTime不能为-1)，作用：目标监听自己的攻击之前所产生的Buff效果
        BeforDie = 1028,
        //Cell：死亡之后，给敌方单位加一个Buff(SautTime不能为-1)，作用：目标监听目标被攻击之后所产生的Buff效果
        AfterDie = 1029,
        //Cell：诞生之后，给自身加上诞生之后的buff
        AfterBirth = 1030,
    }
}
