/*
 * Serializable config row for a monster: combat stats, per-level growth values, costs, art and
 * animation names, and raw strings that properties parse on demand. The blood bar size, bomb
 * upgrade steps, show transform and prefab center are parsed from their strings on first get and
 * cached in private fields. Zero marks a field as unparsed, so a value that really is zero is
 * parsed again on every read. Animator names are built from FightPrefab on each get rather than
 * stored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using SimpleAstar;

namespace ConfigData
{
    [System.Serializable]
    public class MonsterConfigData
    {
        /// <summary>
        /// Starts as ShortRange. The int SkillRangeType field below is separate, and this class
        /// does not copy it across.
        /// </summary>
        public MonsterSkillRangeType SkillRangeTypeEnum = MonsterSkillRangeType.ShortRange;
        /// <summary>
        /// 怪物召唤消耗
        /// </summary>
        public int BirthCostEnergy;

        //以下为怪物基本类型
        public MonsterQualityType QualityType;      //怪物品质类型
        public MonsterBattleType BattleTypeEnum;        //怪物战斗类型，近战/远程
        /// <summary>
        /// AttackTypeEnum uses the same MonsterBattleType enum as BattleTypeEnum. The int fields
        /// BattleType and AttackType are separate from both.
        /// </summary>
        public MonsterBattleType AttackTypeEnum;       //攻击类型：single 单目标 /AOE
        public MonsterAttributeType AttributeTypeEnum;        //怪物属性类型

        /// <summary>
        /// 原始形态id
        /// </summary>
        private int originalId;


        //自己的尺寸大小类型
        public BodyLevelType BodyWeightEnum;
        //自己刚体形状  
        public BodyShapeType BodyShapEnum;
        //受击震动时间
        public float BeHitShakeTime;
        //受击震动距离
        public float BeHitShakeDist;

        //各动画停止帧数
        public Dictionary<string, int> AnimationsEndFrames = new Dictionary<string, int>();

        //===============================
        //影子显示偏移位置
        public Vector3 footPosition = Vector3.zero;

        private float bloodHight;
        private float bloodWidth;
        /// <summary>
        /// One AnalysisBloodUI call sets both bar values, so reading either one fills the other.
        /// </summary>
        public float BloodHight
        {
            get
            {
                if (bloodHight == 0)
                {
                    this.AnalysisBloodUI();
                }
                return bloodHight;
            }
        }
        public float BloodWidth
        {
            get
            {
                if (bloodWidth == 0)
                {
                    this.AnalysisBloodUI();
                }
                return bloodWidth;
            }
        }
        /// <summary>
        /// BloodInfo holds height then width, separated by '_' and read with the invariant culture.
        /// For example, "0.2_1.5" gives height 0.2 and width 1.5. A string with fewer than two
        /// parts makes the getter throw IndexOutOfRangeException.
        /// </summary>
        private void AnalysisBloodUI()
        {
            string[] arr = BloodInfo.Split('_');
            this.bloodHight = float.Parse(arr[0], CultureInfo.InvariantCulture);
            this.bloodWidth = float.Parse(arr[1], CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// BombPar needs at least two entries, each "energy_seconds". For example, ["50_10",
        /// "100_20"] yields a first step of 50 energy and 10 seconds and a second step of 100 and
        /// 20. The integers parse with the current culture's rules, and one call fills all four
        /// fields.
        /// </summary>
        private void PariseAtomicBomPar()
        {
            string[] arr1 = BombPar[0].Split('_');
            string[] arr2 = BombPar[1].Split('_');
            this.m_atomicBomFirstUpEnergy = int.Parse(arr1[0]);
            this.m_atomicBomFirstUpSec = int.Parse(arr1[1]);
            this.m_atomicBomSecondUpEnergy = int.Parse(arr2[0]);
            this.m_atomicBomSecondUpSec = int.Parse(arr2[1]);
        }

        int m_atomicBomFirstUpEnergy;
        /// <summary>
        /// Each of the four getters runs the shared parse when its own field is zero, so a step
        /// configured as 0 is parsed again on every read.
        /// </summary>
        public int AtomicBomFirstUpEnergy
        {
            get
            {
                if (m_atomicBomFirstUpEnergy == 0)
                {
                    PariseAtomicBomPar();
                }
                return m_atomicBomFirstUpEnergy;
            }
        }
        int m_atomicBomFirstUpSec;
        public int AtomicBomFirstUpSec
        {
            get
            {
                if (m_atomicBomFirstUpSec == 0)
                {
                    PariseAtomicBomPar();
                }
                return m_atomicBomFirstUpSec;
            }
        }
        int m_atomicBomSecondUpEnergy;
        public int AtomicBomSecondUpEnergy
        {
            get
            {
                if (m_atomicBomSecondUpEnergy == 0)
                {
                    PariseAtomicBomPar();
                }
                return m_atomicBomSecondUpEnergy;
            }
        }
        int m_atomicBomSecondUpSec;
        public int AtomicBomSecondUpSec
        {
            get
            {
                if (m_atomicBomSecondUpSec == 0)
                {
                    PariseAtomicBomPar();
                }
                return m_atomicBomSecondUpSec;
            }

        }

        /// <summary>
        /// A FightPrefab of "Orc" gives "OrcAmt" here and "OrcAmt_B" for the override name. A null
        /// FightPrefab gives just the suffix.
        /// </summary>
        public string AnimatorName
        {
            get
            {
                return FightPrefab + "Amt";
            }
        }
        public string OverridAnimatorName
        {
            get
            {
                return FightPrefab + "Amt_B";
            }

        }

        private Vector3 showPos = Vector3.zero;
        /// <summary>
        /// Zero is the unparsed mark for position, rotation and scale alike, and one
        /// SetShowPrefabXYZ call fills all three.
        /// </summary>
        public Vector3 ShowPos
        {
            get
            {
                if (showPos == Vector3.zero)
                {
                    SetShowPrefabXYZ();
                }
                return showPos;
            }
        }
        private Vector3 showRot = Vector3.zero;
        public Vector3 ShowRot
        {
            get
            {
                if (showRot == Vector3.zero)
                {
                    SetShowPrefabXYZ();
                }
                return showRot;
            }
        }
        /// <summary>
        /// Scale starts at zero like position and rotation, so the first get of any of them
        /// triggers parsing. If no scale is parsed, unit scale is returned.
        /// </summary>
        private Vector3 showSca = Vector3.zero;
        public Vector3 ShowSca
        {
            get
            {
                if (showSca == Vector3.zero)
                {
                    SetShowPrefabXYZ();
                    if (showSca == Vector3.zero)
                    {
                        return Vector3.one;
                    }
                }
                return showSca;
            }
        }
        private Vector3 m_centerPos = Vector3.zero;
        public Vector3 CenterPos
        {
            get
            {
                // PrefabCenter is a single vector, "x,y,z" split on commas, unlike ShowPrefabXYZ
                // where commas separate vectors. For example, "0,0.5,0" gives (0, 0.5, 0). A
                // string with fewer than three parts throws, and a center of (0,0,0) is parsed
                // again on every get.
                if (m_centerPos == Vector3.zero)
                {
                    string[] arry = PrefabCenter.Split(',');
                    m_centerPos = new Vector3(float.Parse(arry[0], CultureInfo.InvariantCulture), float.Parse(arry[1], CultureInfo.InvariantCulture), float.Parse(arry[2], CultureInfo.InvariantCulture));
                }
                return m_centerPos;
            }
        }
        /// <summary>
        /// Reads three comma-separated groups of x_y_z floats for position, rotation and scale,
        /// using the invariant culture. With fewer than three groups all three stay zero, and
        /// ShowSca then answers with unit scale.
        /// </summary>
        private void SetShowPrefabXYZ()
        {
            string[] arry = ShowPrefabXYZ.Split(',');
            if (arry.Length < 3)
            {
                return;
            }
            string[] pos = arry[0].Split('_');
            showPos = new Vector3(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture), float.Parse(pos[2], CultureInfo.InvariantCulture));
            string[] rot = arry[1].Split('_');
            showRot = new Vector3(float.Parse(rot[0], CultureInfo.InvariantCulture), float.Parse(rot[1], CultureInfo.InvariantCulture), float.Parse(rot[2], CultureInfo.InvariantCulture));
            string[] sca = arry[2].Split('_');
            showSca = new Vector3(float.Parse(sca[0], CultureInfo.InvariantCulture), float.Parse(sca[1], CultureInfo.InvariantCulture), float.Parse(sca[2], CultureInfo.InvariantCulture));
        }

        public int TypeId;

        public string Name;

        public int Race;

        public int Level;

        /// <summary>
        /// This is the raw int. The QualityType field above is a separate enum field and is not
        /// derived from it here.
        /// </summary>
        public int Quality;

        //解锁等级
        public int UnlockLevel;

        public int AttributeType;

        public int BattleType;

        //攻击距离
        public float DistanceType;

        public int AttackType;

        //攻击范围
        public int AttackRange;

        //上阵数量
        public int LimitNum;

        //召唤消耗人口数
        public int Population;

        //出兵速度
        public float CreatSpeed;

        public int CreateCost;

        public int CreatNum;

        //生命
        public int Hp;

        //攻击力
        public int Attack;

        //移动速度
        public float MoveSpeed;

        //警戒距离
        public int AlertDistance;

        //视野半径
        public float VisionRange;

        //升级成长，攻击速度
        public float AttackSpeedPer;
        //升级成长，生命百分比
        public float HpPer;
        //升级成长，攻击力
        public float AttackPer;
        //升级成长，技能cd
        public float SkillCdPer;
        //升级成长，出兵速度(创建cd)
        public float CreatSpeedPer;

        public float CreateCostPer;

        //升级成长，移动速度
        public float MoveSpeedPer;

        //技能1，时间
        public float Skill1Speed;

        //技能1，时间
        public float Skill1Cd;

        //消灭奖励
        public int DeathMoney;

        public string Avatar1;
        public string Avatar2;

        public string ShowPrefab;
        public string ShowPrefabXYZ;

        public string FightPrefab;

        public int SkillCartoon;

        public string UpgradeDec1;

        public List<int> SkillId;

        public string UpgradeDec2;

        public int BodyWeight;

        public float BodySize;

        public string AniamtionFrames;

        public string BloodInfo;

        public float HeadPoint;

        public float ShadowScale;

        public string ShakeScale;

        public List<int> AttributeDec;


        public List<int> BuffList;

        /// <summary>
        ///  技能范围表现类型
        /// </summary>
        public int SkillRangeType;

        /// <summary>
        /// 表现预设体中心点坐标
        /// </summary>
        public string PrefabCenter;


        /// <summary>
        /// 原子轰第1次提升
        /// </summary>
        public List<string> BombPar;

        /// <summary>
        /// 堡垒进入属性类型
        /// </summary>
        public List<int> EnterList;

        /// <summary>
        /// 堡垒可攻击区域
        /// </summary>
        public string EnterArea;
        public HashSet<int> BunkerEnterHash;
        /// <summary>
        /// 堡垒可攻击区域
        /// </summary>
        public float BunkerEnterArea;

        /// <summary>
        /// 堡垒宽度
        /// </summary>
        public float BunkerWidth;

        /// <summary>
        /// 堡垒高度
        /// </summary>
        public float BunkerHeight;

        /// <summary>
        /// 对单位发射炮弹坐标
        /// </summary>
        public string LaunchPoint;

        public string AvatarIcon;

        public string Dec;

        public string MajorDec;
    }
}
