/*
 * Holds Chinese UI text shared by other screens. It covers attribute and civilization labels, and
 * tips for missing energy, mind power or move count, full slots, duplicate deck cards, resource
 * point changes, unit limits, formation refreshes and purchases. The dictionaries map monster
 * battle types and quality levels to their display labels, and quality levels to the colors used
 * for them.
 */
using System.Collections.Generic;
using ConfigData;
using UnityEngine;

namespace CellWar
{
    public class UIAssistantTool
    {
        public const string AttributeName = "属性";

        public const string RaceTip = "文明";

        public const string DeficiencyEnergyTip = "能量不足";
        public const string DeficiencyMagicTip = "精神力不足";
        public const string DeficiencyMoveTimeTip = "移地次数不足";

        public const string FullSlotTip = "卡槽已满";

        public const string AlreadyExist = "该卡已在出战卡组中";

        public const string AssetPointGet = "资源点占领成功";
        public const string AssetPointLose = "资源点被敌方占领";

        public const string MonsterCountLimit = "该单位场上数量已达到上限！";

        public const string Skill = "技能";

        public const string BuffAutoRefresh = "当前阵型已经刷新";

        public const string PurchaseBuffTip = "提示：购买后需要在战场中用同色文明拼凑后起效（每种阵型只能起效一个）";

        public const string ChangeBuffTip = "提示：阵型最多拥有三个，相同的形状只能替换";

        public const string BuySuccessTip = "购买成功";

        /// <summary>
        /// Static and not readonly, so any caller can change these shared tables.
        /// </summary>
        public static Dictionary<MonsterBattleType, string> MonsterTypeDic = new Dictionary<MonsterBattleType, string>
        {
            { MonsterBattleType.LandForce, "陆军"},
            { MonsterBattleType.AirForce, "空军"},
            { MonsterBattleType.BuilderForce, "建筑"},
            { MonsterBattleType.FriendForce, "友军"},
        };

        public static Dictionary<MonsterQualityType, string> MonsterQualityDic = new Dictionary<MonsterQualityType, string>
        {
            { MonsterQualityType.Narmal, "(普通)"},
            { MonsterQualityType.Rare, "(稀有)"},
            { MonsterQualityType.Epic, "(史诗)"},
        };

        /// <summary>
        /// Each of the three quality levels maps to one RGB color, and alpha defaults to 1.
        /// </summary>
        public static Dictionary<MonsterQualityType, Color> QualityColor = new Dictionary<MonsterQualityType, Color>
        {
            { MonsterQualityType.Narmal, new Color(0.62f, 0.62f, 0.65f)},
            { MonsterQualityType.Rare, new Color(0.255f, 0.584f, 0.95f)},
            { MonsterQualityType.Epic, new Color(0.706f, 0.239f, 0.94f)},
        };
    }
}
