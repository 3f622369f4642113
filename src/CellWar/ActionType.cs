namespace CellWar
{
    /// <summary>
    /// Nothing is 0 and the default; adding kinds at the end keeps existing values unchanged.
    /// </summary>
    public enum ActionType
    {
        //空
        Nothing,
        //添加种族
        AddRace,
        //添加怪物
        AddMonster,
        //释放魔法
        PlayMagic,
        //种族进化
        Evolution,
        //种族移动
        RaceMove,
        //原子弹建造
        AtomicBuild,
        //原子弹射击
        AtomicShoot,
        //战竞幻境-中场休息-进战前购买
        PurchaseBattleBuff,
    }
}
