namespace ConfigData
{
    /// <summary>
    /// Values run from 1 to 20 with no gaps, so 0 matches no member and an unset field names no
    /// monster type. The set covers both buildings, such as MainTower and NengLiangTa, and units.
    /// </summary>
    public enum MonsterAttributeType
    {
        /// <summary>
        /// 主基地
        /// </summary>
        MainTower = 1,
        /// <summary>
        /// 防御塔
        /// </summary>
        SecondTower = 2,
        /// <summary>
        /// 大眼怪
        /// </summary>
        DaYanGuai = 3,
        /// <summary>
        /// 小眼怪
        /// </summary>
        XiaoYanGuai = 4,
        /// <summary>
        /// 黑毛精瘴
        /// </summary>
        HeiMaoJingZhang = 5,
        /// <summary>
        /// 刀草人
        /// </summary>
        DaoCaoRen = 6,
        /// <summary>
        /// 科比
        /// </summary>
        KeBi = 7,
        /// <summary>
        /// 箭弩工人
        /// </summary>
        ZhuanDiGongRen = 8,
        /// <summary>
        /// 橄榄球警官
        /// </summary>
        BangQiuJingGuan = 9,
        /// <summary>
        /// 忠犬字员
        /// </summary>
        ZhongLiZiYuan = 10,
        /// <summary>
        /// 原子弹
        /// </summary>
        AtomicBomb = 11,
        /// <summary>
        /// 无人机
        /// </summary>
        WuRenJi = 12,
        /// <summary>
        /// 绿巨人
        /// </summary>
        GuoWang = 13,
        /// <summary>
        /// 凌空蜥挑
        /// </summary>
        FaShu = 14,
        /// <summary>
        /// 能量塔
        /// </summary>
        NengLiangTa = 15,
        /// <summary>
        /// 狂战士
        /// </summary>
        KuangZhanShi = 16,
        /// <summary>
        /// 掠食者女王
        /// </summary>
        LueShiZheNvWang = 17,
        /// <summary>
        /// 等离子平头怪
        /// </summary>
        DengLiZiPingZhang = 18,
        /// <summary>
        /// 傻虫夏天师
        /// </summary>
        ShaChong = 19,
        /// <summary>
        /// 贪吃
        /// </summary>
        OverallSoulAbsorb = 20,
    }
}
