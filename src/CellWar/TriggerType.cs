/*
 * Collects the names of the trigger kinds as string constants. They are sorted into effect
 * triggers prefixed Fx, skill triggers, and buff triggers prefixed Bf, followed by integer ids for
 * particular buffs and one skill. Each string equals its constant's name, so nameof(TriggerType.X)
 * yields the same text as X. The class has no fields or methods beyond constants. Because every
 * member is const, its value is compiled into each assembly that reads it, so changing a value
 * means rebuilding those callers too.
 */
namespace CellWar {
public class TriggerType
{
    /// <summary>
    /// Life sits outside the Fx, skill and Bf groups.
    /// </summary>
    public const string Life = "Life";
    //technique
    public const string FxNormal = "FxNormal";                          //技能  fx - 特效
    public const string FxNormalCamp = "FxNormalCamp";                  //阵营效果
    public const string FxStraightLine = "FxStraightLine";              //直线发射
    public const string FxStraightLinePoint = "FxStraightLinePoint";    //按按传来的朝向直线发射
    public const string FxParabolaLine = "FxParabolaLine";
	public const string FxLaserLight = "FxLaserLight";
	public const string FxLaserLightFollow = "FxLaserLightFollow";
    public const string FxHoriCurveLine = "FxHoriCurveLine";
	public const string FxByBindingHandle = "FxByBindingHandle"; //绑定特效的生命周期和对象绑定
	
	/// <summary>
	/// The skill group ends at MoveDistance and its names carry neither prefix. Cd, AttackDist,
	/// AttackAnnularDist, AttackPercent, FirstStageTrigger and MoveDistance echo the names of the
	/// Skill*Trigger classes that parse their queued arguments.
	/// </summary>
	public const string Cd = "Cd";                                      //技能 冷却一次
    public const string Animation = "Animation";                        //技能 播放动画
    public const string DemageTarget = "DemageTarget";                  //技能 伤害
    public const string DemageCircle = "DemageCircle";
    public const string AttackDist = "AttackDist";
	public const string AttackAnnularDist = "AttackAnnularDist";
	public const string AttackPercent = "AttackPercent";//范围内按距离的伤害
    public const string FirstStageTrigger = "FirstStageTrigger";
    public const string MoveDistance = "MoveDistance"; //位移距离

    //buff
    public const string BfShield = "BfShield";//boss免疫一次为一个物理伤害（领主） 破盾以后
    public const string BfInvincible = "BfInvincible";//不伤害无敌
    public const string BfRectData = "BfRectData"; //伤害范围检测标签
	public const string Bfid = "Bfid";
	public const string BfAttributeType = "BfAttributeType";//技能攻击的是什么样的目标
	public const string BfSameHandleType = "BfSameHandleType";//同类型BUF是否能同时作用在同一个目标身上
	public const string BfLRDemageReduce = "BfLRDemageReduce";//长距离攻击伤害减免
	public const string BfSRDemageReduce = "BfSRDemageReduce";//短距离攻击伤害减免
    public const string BfChangeSpeedByRect = "BfChangeSpeedByRect";//范围减速
    public const string BfChangeSpeed = "BfChangeSpeed";//减速
    public const string BfAddOrRemoveEnergy = "BfAddOrRemoveEnergy"; //复仇者 加减怒气
    public const string BfAddOrRemoveHp = "BfAddOrRemoveHp"; //复仇者 加减血量
    public const string BfHpChangeAttack = "BfHpChangeAttack"; //巫妖 掉血提升攻击
    public const string BfHpChangeFxByBinding = "BfHpChangeFxByBinding"; //巫妖 血量降低掉落特效
    public const string BfHpChangeAttackSpeed = "BfHpChangeAttackSpeed"; //巫妖 掉血提升攻速
    public const string BfRepel = "BfRepel"; //沙翁 减速

    public const string BfSoulAbsorb = "BfSoulAbsorb";//水晶女王 使用技能转化为吸取减速效果 转空气时 是单次
	public const string BfSoulAbsorbProximity = "BfSoulAbsorbProximity";//沙虫 使用技能转化为吸取减速效果 转空气时 是持续
	public const string BfChangeAttack = "BfChangeAttack";//野蛮人-嗜血状态
    public const string BfChangeAttackSpeed = "BfChangeAttackSpeed";//攻速变化
    public const string BfChangeHpLimit = "BfChangeHpLimit";//生命上限
    public const string BfChangeAttackRange = "BfChangeAttackRange";//攻击范围变化
	public const string BfChangeAlertRange = "BfChangeAlertRange";//警戒范围变化
    public const string BfChangeMoveSpeed = "BfChangeMoveSpeed";//野蛮人另一种恐惧状态
    public const string BfChangeSkillCd = "BfChangeSkillCd";//天使-圣灵佑护
    public const string BfChangeCreateMonster = "BfChangeCreateMonster";//大主教-生成物
    public const string BfChangeModel = "BfChangeModel";//从石膏堡垒到堡垒

    public const string BfVampiric = "BfVampiric";//吸血
	public const string BfKiller = "BfKiller";//杀死
	public const string BfDuplicateProduce = "BfDuplicateProduce";//分裂
	public const string BfDeathImmune = "BfDeathImmune";//减免死亡
	public const string BfDeathExplosion = "BfDeathExplosion";//死亡爆炸
	public const string BfExplosion = "BfExplosion";//爆炸
	public const string BfReject = "BfReject";//排斥，小范围强制击飞
	public const string BfCivilWar = "BfCivilWar";//内战，雇用兵眩晕，若攻击对象巢穴，则反叛
	public const string BfDestiniger = "BfDestiniger";//复仇者 加攻击力
	public const string BfDieTogether = "BfDieTogether";//死气沉沉，血牢死亡建巢死亡

    /// <summary>
    /// From here the constants are int ids of individual buffs and, last, one skill, rather than
    /// trigger type names.
    /// </summary>
    public const int BuffChangeSpeedId = 800013;    //沙翁 攻击推进
    public const int BuffShieldId1 = 800002; //领主 免疫一次物理伤害
    public const int BuffShieldId2 = 800003; //空气护盾
    public const int BuffShieldId3 = 800004; //公会战加血

    /// <summary>
    /// The two SoulAbsorb ids sit apart from the shield ids and share a name with the BfSoulAbsorb
    /// and BfSoulAbsorbProximity kinds.
    /// </summary>
    public const int BuffQueenSoulAbsorb = 800022; //水晶女王 巨响攻击减速
	public const int BuffShaChongSoulAbsorb = 800025; //沙虫 嘶鸣攻击减速

	/// <summary>
	/// SkillEnterBunker is the only skill id, and the only value here not in the 8000xx form used
	/// by the buff ids.
	/// </summary>
	public const int SkillEnterBunker = 700141; //进血牢
}
}
