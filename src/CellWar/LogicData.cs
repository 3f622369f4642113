/*
 * Collects shared constants and plain data types. BundlePath holds string constants naming asset
 * bundles and the assets loaded from them, among them the boss music that BattleData.KingWarJudge
 * plays. The CellWar types carry card-group data and networked race data, nesting race, monster
 * and attribute entries. The ConfigData types are serializable configuration records;
 * AttributeConfigData builds lookup tables from its raw strings on first access and caches them,
 * while FormationConfigData exposes its arrangements by index.
 */
using BelriLix;
using ConfigData;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// Bundle_ constants are bundle paths, many folder-like such as "prefab/monster", while the
    /// Prefab_, Material_, Audio_, BGM_, Sprite_ and Font_ constants name individual assets.
    /// </summary>
    public class BundlePath
    {
        // 场景
        public const string Bundle_FightScene = "scene";
        // 怪物
        public const string Bundle_Monster = "prefab/monster";
        // buff
        public const string Bundle_Buff = "prefab/buff";
        // 高模加载
        public const string Bundle_MonsterHM = "prefab/monsterhighmodulus";
        // 族群加载
        public const string Bundle_Race = "prefab/race";
        // 变身动画加载
        public const string Bundle_ChangeScene = "prefab/changescene";

        // 配置加载
        public const string Bundle_Config = "config";

        // 通用资源
        public const string Bundle_CommonAsset = "common";
        // 音乐
        public const string Bundle_Music = "music";
        /// 重连UI
        public const string Bundle_Reconnect = "reconnect";

        public const string Material_baoji1 = "Mtl_MonsterBeHit_0";
        public const string Material_kuangBao_buff = "kuangBao_buff";

        public const string Material_lingHunLianJieBeHit = "lianxian_fashu1";
        public const string Prefab_FX_Explode = "FX_Explode";
        // 加载界面相关
        public const string Bundle_LoadAssets = "loadassets";
        // 登录界面的prefab
        public const string Bundle_Login = "prefab/login";
        // 主界面相关
        public const string Bundle_Main = "prefab/mainview";
        public const string Bundle_BattleUI = "prefab/battle";
        public const string Bundle_Common = "prefab/common";
        public const string Bundle_Prewar = "prefab/prewar";

        public const string Border_Name = "miaobian1";

        public const string Bundle_ReName = "prefab/rename";

        public const string Bundle_MyRanking = "prefab/myranking";
        public const string Bundle_Ranking = "prefab/ranking";

        // 数字池
        public const string Bundle_DigitalSmallWhite = "sprite/digital/smallwhite";
        public const string Bundle_DigitalMatching = "sprite/digital/matching";
        public const string Bundle_Digital = "sprite/digitals";
        public const string Bundle_BattleMonsterUI = "sprite/monster";
        public const string Bundle_FormationUI = "sprite/formation";

        public const string Prefab_LoadAssets        = "LoadAssetsView";
        public const string Prefab_Login = "Login";
        public const string Prefab_IPView = "IPView";
        /// 首页
        public const string Prefab_MainView = "MainView";
        public const string Prefab_MainViewSpace = "MainViewSpace";
        public const string Prefab_GameInfoView = "GameInfoView";
        public const string Prefab_Ranking = "Ranking";

        public const string Prefab_BattleUIView       = "BattleUIView";
        public const string Prefab_FormationView       = "FormationView";

        public const string Prefab_BattleRaceCard = "BattleRaceCard";
        public const string Prefab_BattleMagicCard = "BattleMagicCard";
        public const string Prefab_BattleVSView = "BattleStartView";

        public const string Prefab_MaskFrame            = "hongkuang1";

        public const string Prefab_StateUI              = "StateUI";
        public const string Prefab_PlayerName              = "PlayerName";
        public const string Prefab_SelectmonsterSign    = "SelectMonsterSign";
        /// <summary>
        /// Prefab_RaceSwitch and Prefab_MagicSwitch hold the same asset name, so both load one
        /// prefab.
        /// </summary>
        public const string Prefab_RaceSwitch            = "UI_xiaosan1";
        public const string Prefab_RaceSelect            = "RaceSelect";
        public const string Prefab_Tip                   = "TipPoint";
        public const string Prefab_GetWealth             = "GetWealth";

        public const string Prefab_SettlementView       = "SettlementView";

        public const string Prefab_AssetPointTip = "CenterAssetTip";

        public const string Prefab_PrewarSelectView = "PrewarSelectView";
        public const string Prefab_PrewarReadyView = "PrewarReadyView";
        public const string Prefab_PrewarMatchView = "PrewarMatchView";
        public const string Prefab_PrewarMatchCube = "PrewarTower";

        public const string Prefab_CardInfo = "CardInfo";
        public const string Prefab_NullCardInfo = "NullCardInfo";

        public const string Prefab_KeeperLeftFootFx = "FX_Race04_M03_L_Foot";
        public const string Prefab_KeeperRightFootFx = "FX_Race04_M03_R_Foot";

        public const string Prefab_AtomicBombUI = "AtomicBombUI";
        public const string Prefab_AtomicBombShootFx = "FX_Race04_M05_skill1_12";
        public const string Prefab_AtomicBombGroundFx = "FX_Race04_M05_skill1_11";
        public const string Prefab_AtomicBombTimerUI = "AtomicBombTimerUI";
        public const string Prefab_AtomicBombBuild = "FX_Race04_M05_shigong1";
        public const string Prefab_AntennaLight = "FX_Race01_M07_touding1";

        public const string Prefab_MagicSwitch           = "UI_xiaosan1";
        public const string Prefab_MagicPrefab = "diban_zi_jianzao";
        public const string Prefab_ChangeScene1 = "ChangeScene1";
        public const string Prefab_EnergyBlue     = "nengyuan_lan";
        public const string Prefab_EnergyRed      = "nengyuan_hong";
        public const string Prefab_GameTime       = "GameTime";
        public const string Prefab_KingWarUI       = "UI_shoulingchuzhan";

        public const string Prefab_RenameUI       = "ReNameView";

        public const string Prefab_MyRankingView = "MyRankingView";
        public const string Prefab_RankingView = "RankingView";

        public const string Sprite_CardGroup = "zqxz_numka";

        


        // 音乐相关
        public const string Prefab_BGM         = "BackGroundMusic";
        public const string Prefab_Audio       = "EffectAudio";
        public const string BGM_Main = "BGM_Mainloop";
        public const string BGM_Card                 = "BGM_Card";
        public const string BGM_Match                = "BGM_Match";
        public const string BGM_Battle_Loop             = "BGM_Battle_Loop";
        /// <summary>
        /// Played by BattleData.KingWarJudge when the battle enters the KingWar stage.
        /// </summary>
        public const string BGM_Battle_Boss             = "BGM_Battle2";
        public const string BGM_Matching             = "BGM_Matching";
        public const string Audio_Ui_BattleVS        = "Audio_Ui_BattleBegan1";
        public const string Audio_Ui_BattleWave      = "Audio_Ui_BattleBegan2";
        public const string Audio_UI_Click           = "Audio_UI_Click";
        public const string Audio_UI_Skip            = "Audio_UI_Skip";
        public const string Audio_MainFun_In            = "Audio_UI_Skip_in";
        public const string Audio_MainFun_Out            = "Audio_UI_Skip_out";
        public const string Audio_Ui_In      = "Audio_Ui_In";
        public const string Audio_Ui_Out     = "Audio_Ui_Out";
        public const string Audio_Ui_MoveUp  = "Audio_Ui_Moveup";
        public const string Audio_Ui_MoveDown= "Audio_Ui_Movedown";
        public const string Audio_Ui_Use     = "Audio_Ui_Use";
        public const string Audio_Ui_Delete  = "Audio_Ui_Delete";
        public const string Audio_Ui_Select  = "Audio_Ui_Select";

        // 掉线相关
        public const string Prefab_Reconnect = "Reconnect";

        // 字体包
        public const string Font_HKYTW = "HKYTW9";
        public const string Font_Impact = "impact";
    }

    /// <summary>
    /// Holds an index, lists of monster ids and magic ids, and an in-use flag.
    /// </summary>
    public class CardGroupInfo
    {
        public int index;
        public List<int> monsterIdList;
        public List<int> magicIdList;
        public bool isUsing;
    }

    #region 联机用到的结构
    /// <summary>
    /// Network form of a race: each race id carries its monsters, and each monster carries
    /// attribute id and value pairs.
    /// </summary>
    public class NetRaceInfo
    {
        public int raceId;
        public List<NetMonsterInfo> monsterInfoList;
    }

    public class NetMonsterInfo
    {
        public int monsterId;
        public List<NetAttributeInfo> attrInfoList;
    }

    public class NetAttributeInfo
    {
        public int attrId;
        public int value;
    }
    #endregion
}

#region ConfigData
namespace ConfigData
{

    #region 基础Data
    /// <summary>
    /// Serializable attribute record whose LevelVar and Dec string lists are turned into lookup
    /// tables by the properties below.
    /// </summary>
    [Serializable]
    public class AttributeConfigData
    {

        public int TypeId;

        public string Name;

        public string Var;

        public List<string> LevelVar;

        public List<string> Dec;

        /// <summary>
        /// Cache filled on the first read of LevelVarDic; later changes to LevelVar are not
        /// reflected.
        /// </summary>
        private Dictionary<int, string> levelVarDic;
        /// <summary>
        /// Each LevelVar entry has the form "level_key": "3_abc" maps 3 to "abc". A non-integer
        /// level makes int.Parse throw, an entry without an underscore throws at data[1], and a
        /// repeated level throws on Add.
        /// </summary>
        public Dictionary<int, string> LevelVarDic
        {
            get
            {
                if (levelVarDic == null)
                {
                    levelVarDic = new Dictionary<int, string>();
                    for (int i = 0; i < LevelVar.Count; i++)
                    {
                        var data = LevelVar[i].Split('_');
                        var level = int.Parse(data[0]);
                        var key = data[1];
                        levelVarDic.Add(level, key);
                    }
                }
                return levelVarDic;
            }
        }

        private string magicLevelVar;
        /// <summary>
        /// Key part of the first LevelVar entry, so "1_abc" gives "abc"; LevelVar must be
        /// non-empty. The value is recomputed on each read while the cache is null or empty.
        /// </summary>
        public string MagicLevelVar
        {
            get
            {
                if (string.IsNullOrEmpty(magicLevelVar))
                {
                    magicLevelVar = LevelVar[0].Split('_')[1];
                }
                return magicLevelVar;
            }
        }

        private Dictionary<float, string> speedDic;
        /// <summary>
        /// Reads Dec from the start and stops at the first entry without a '.', so all
        /// decimal-keyed entries must come before the integer ones. "1.5_a" maps 1.5 to "a";
        /// parsing uses the invariant culture, so '.' is the decimal separator whatever the system
        /// locale.
        /// </summary>
        public Dictionary<float, string> SpeedDic
        {
            get
            {
                if (speedDic == null)
                {
                    speedDic = new Dictionary<float, string>();
                    for (int i = 0; i < Dec.Count; i++)
                    {
                        if (!Dec[i].Contains("."))
                            break;
                        var data = Dec[i].Split('_');
                        var value = float.Parse(data[0], CultureInfo.InvariantCulture);
                        var key = data[1];
                        speedDic.Add(value, key);
                    }
                }
                return speedDic;
            }
        }

        private Dictionary<int, string> decDic;
        /// <summary>
        /// Skips entries whose prefix is not an integer, so a Dec list of "1.5_a" and "2_b" yields
        /// only 2 to "b" here and only 1.5 to "a" in SpeedDic. A repeated integer level throws on
        /// Add.
        /// </summary>
        public Dictionary<int, string> DecDic
        {
            get
            {
                if (decDic == null)
                {
                    decDic = new Dictionary<int, string>();
                    for (int i = 0; i < Dec.Count; i++)
                    {
                        var data = Dec[i].Split('_');
                        int level;
                        if (!int.TryParse(data[0], out level))
                            continue;
                        var key = data[1];
                        decDic.Add(level, key);
                    }
                }
                return decDic;
            }
        }
    }

    /// <summary>
    /// Serializable record of one buff's text id, name, quality, icon, effect and description,
    /// alongside its trigger strings.
    /// </summary>
    [Serializable]
    public class BuffConfigData
    {

        //主键                     

        public int TypeId;

        //名称                     

        public int BuffTxtId;
        //名称                     

        public string BuffName;
        //品质                     

        public int BuffQuality;
        //图标id                  

        public string BuffIcon;
        //buff特效                    

        public string BuffFx;
        //描述                     

        public string BuffDec;

        /// <summary>
        /// The buff's triggers, "Key(a,b,c)" each; BuffManager builds the buff from them.
        /// </summary>
        public List<string> Triggers = new List<string>();

        /// <summary>
        /// Named dictionary type mapping a float key to the bundle, asset, scale, offset and flag
        /// of one buff effect.
        /// </summary>
        public class BuffFxInfos: Dictionary<float, BuffFxInfo> { }

        public class BuffFxInfo
        {
            public string bundleName;
            public string assetName;
            public float scale;
            public float  offset;
            public bool useOrgin;
        }
    }

    /// <summary>
    /// Plain record of a TypeId with its score and name.
    /// </summary>
    [Serializable]
    public class DivisionsConfigData
    {

        //主键                     

        public int TypeId;

        //分数                     

        public int Score;

        //名称                     

        public string Name;
    }

    /// <summary>
    /// Formation record: the parsed arrangeList and borders sit beside the raw Coordinates and Edge
    /// strings, the priority and the cost.
    /// </summary>
    [Serializable]
    public class FormationConfigData
    {

        /// <summary>
        /// The outer index selects one arrangement, read through GetArrange; arrangeCount is the
        /// outer length.
        /// </summary>
        public int[][][] arrangeList;

        public CellWar.RaceSession.EBorder[][] borders;

        //序号                     

        public int TypeId;

        //优先级                    

        public int Priority;

        //怪兽摆阵                   

        public string Coordinates;

        //外围边缘                   

        public string Edge;

        //消耗值                    

        public int Cost;

        /// <summary>
        /// Throws NullReferenceException while arrangeList is unset.
        /// </summary>
        public int arrangeCount
        {
            get { return arrangeList.Length; }
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so edits by the caller change the config;
        /// an index outside 0 to arrangeCount - 1 throws.
        /// </summary>
        public int[][] GetArrange(int index)
        {
            return arrangeList[index];
        }
    }

    [Serializable]
    public class InitConfigData
    {
        /// <summary>
        /// String constants of key names; each record itself holds one Key and a raw Data string
        /// beside typed starting values.
        /// </summary>
        public const string Player_int_battlemoney = "player_int_battlemoney";
        public const string Player_int_battlegrowthrate = "player_int_battlegrowthrate";
        public const string Player_int_racemove = "player_int_racemove";
        public const string Player_int_populationlimit = "player_int_populationlimit";
        public const string Player_string_battletime = "player_string_battletime";
        public const string player_init_formation_data = "player_init_formation_data";
        public const string Player_init_ResourcePoint = "player_init_ResourcePoint";
        public const string Player_init_ProductionCycle = "player_init_ProductionCycle";
        public const string Player_init_BuffRefresh = "player_init_BuffRefresh";

        //初始能量
        public int Energy;
        //初始魔力值

        public int Mana;

        //能量核心最大推进数

        public int MoveTime;

        //核的推进CD

        public float MoveTimeCD;

        //主键
        public int TypeId;

        //键值
        public string Key;

        //数据
        public string Data;
    }

    #endregion
}
#endregion
