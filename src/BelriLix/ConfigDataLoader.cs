using System.Collections.Generic;
using System.Globalization;
using CellWar;
using ConfigData;
using LitJson;
using SimpleAstar;
using UnityEngine;

namespace BelriLix
{
    /// <summary>
    /// Reads the config tables from the "config" bundle, one text asset per table named after its
    /// row type and holding a JSON array of rows, then fills the fields the rows only carry as
    /// text and the GameData start values.
    /// </summary>
    public static class ConfigDataLoader
    {
        /// <summary>
        /// Buff effects by buff id (BuffTxtId), then by body size.
        /// </summary>
        private static Dictionary<int, BuffConfigData.BuffFxInfos> m_buffFxInfos = new Dictionary<int, BuffConfigData.BuffFxInfos>();

        public static void LoadAllConfigData()
        {
            Dictionary<int, MonsterConfigData> monsters = Load<MonsterConfigData>(row => row.TypeId);
            Load<MagicConfigData>(row => row.TypeId);
            Dictionary<int, RaceConfigData> races = Load<RaceConfigData>(row => row.TypeId);
            Dictionary<int, MapConfigData> maps = Load<MapConfigData>(row => row.TypeId);
            Load<TipsConfigData>(row => row.TypeId);
            Load<ReminderConfigData>(row => row.TypeId);
            Load<AttributeConfigData>(row => row.TypeId);
            Load<DivisionsConfigData>(row => row.TypeId);
            Load<SeasonConfigData>(row => row.TypeId);
            Load<SkillConfigData>(row => row.Id);
            Dictionary<int, BuffConfigData> buffs = Load<BuffConfigData>(row => row.TypeId);
            Dictionary<int, FormationConfigData> formations = Load<FormationConfigData>(row => row.TypeId);
            Dictionary<int, InitConfigData> inits = Load<InitConfigData>(row => row.TypeId);

            foreach (MonsterConfigData monster in monsters.Values)
            {
                monster.SkillRangeTypeEnum = (MonsterSkillRangeType)monster.SkillRangeType;
                monster.BattleTypeEnum = (MonsterBattleType)monster.BattleType;
                monster.AttackTypeEnum = (MonsterBattleType)monster.AttackType;
                monster.AttributeTypeEnum = (MonsterAttributeType)monster.AttributeType;
                monster.BodyWeightEnum = (BodyLevelType)monster.BodyWeight;
                // "Birth_15,Idle_30" gives "Base Layer.Birth" 15 frames and "Base Layer.Idle" 30.
                foreach (string entry in monster.AniamtionFrames.Split(','))
                {
                    string[] pair = entry.Split('_');
                    monster.AnimationsEndFrames["Base Layer." + pair[0]] = int.Parse(pair[1]);
                }
            }

            foreach (MapConfigData map in maps.Values)
            {
                map.GridStartPosition = ParseVector3(map.GridStartPos, Vector3.zero);
                // A point the row gives takes the place of the code's default.
                map.HostMainTowerPos = ParseVector3(map.HostMainTowerPoint, map.HostMainTowerPos);
                map.HostSecondTowerLeftPos = ParseVector3(map.HostSecondTowerLeftPoint, map.HostSecondTowerLeftPos);
                map.HostSecondTowerRightPos = ParseVector3(map.HostSecondTowerRightPoint, map.HostSecondTowerRightPos);
                map.HostAreaTargetLeftPos = ParseVector3(map.HostAreaTargetLeftPoint, map.HostAreaTargetLeftPos);
                map.HostAreaTargetRightPos = ParseVector3(map.HostAreaTargetRightPoint, map.HostAreaTargetRightPos);
                map.HostAttackDirect = ParseVector3(map.HostAttackDirectPoint, map.HostAttackDirect);
            }

            foreach (RaceConfigData race in races.Values)
            {
                race.TypeEnum = (RaceType)race.RaceType;
            }

            foreach (FormationConfigData formation in formations.Values)
            {
                // Coordinates "0,0;1,0|0,0;0,1": shapes split by '|', members by ';', each member
                // "x,z" from the anchor. Edge holds each member's EBorder flags in the same layout.
                string[] shapes = formation.Coordinates.Split('|');
                string[] edges = formation.Edge.Split('|');
                formation.arrangeList = new int[shapes.Length][][];
                formation.borders = new RaceSession.EBorder[shapes.Length][];
                for (int i = 0; i < shapes.Length; i++)
                {
                    string[] members = shapes[i].Split(';');
                    string[] memberEdges = edges[i].Split(';');
                    formation.arrangeList[i] = new int[members.Length][];
                    formation.borders[i] = new RaceSession.EBorder[members.Length];
                    for (int j = 0; j < members.Length; j++)
                    {
                        string[] xz = members[j].Split(',');
                        formation.arrangeList[i][j] = new int[] { int.Parse(xz[0]), int.Parse(xz[1]) };
                        formation.borders[i][j] = (RaceSession.EBorder)int.Parse(memberEdges[j]);
                    }
                }
            }

            m_buffFxInfos.Clear();
            foreach (BuffConfigData buff in buffs.Values)
            {
                if (string.IsNullOrEmpty(buff.BuffFx))
                {
                    continue;
                }
                // "bodySize,bundle,asset,scale,offset,useOrgin|...", one effect per body size.
                BuffConfigData.BuffFxInfos infos = new BuffConfigData.BuffFxInfos();
                foreach (string entry in buff.BuffFx.Split('|'))
                {
                    string[] fx = entry.Split(',');
                    infos[float.Parse(fx[0], CultureInfo.InvariantCulture)] = new BuffConfigData.BuffFxInfo
                    {
                        bundleName = fx[1],
                        assetName = fx[2],
                        scale = float.Parse(fx[3], CultureInfo.InvariantCulture),
                        offset = float.Parse(fx[4], CultureInfo.InvariantCulture),
                        useOrgin = fx[5] == "1"
                    };
                }
                m_buffFxInfos[buff.BuffTxtId] = infos;
            }

            InitGameData(inits, buffs);
        }

        /// <summary>
        /// The formation row; its arrangeList and borders are filled at load.
        /// </summary>
        public static FormationConfigData GetFormationConfigData(this ConfigDataManager<FormationConfigData> manager, int formationID)
        {
            return manager.GetConfigData(formationID);
        }

        /// <summary>
        /// The effect of a buff (by BuffTxtId) sized for a body, or null when that size has none.
        /// </summary>
        public static BuffConfigData.BuffFxInfo GetBuffFxInfo(this ConfigDataManager<BuffConfigData> manager, int buffId, float bodySize)
        {
            BuffConfigData.BuffFxInfos infos;
            BuffConfigData.BuffFxInfo info = null;
            if (m_buffFxInfos.TryGetValue(buffId, out infos))
            {
                infos.TryGetValue(bodySize, out info);
            }
            return info;
        }

        private static Dictionary<int, T> Load<T>(System.Func<T, int> key)
        {
            TextAsset asset = Singleton<BundleManager>.Instance.LoadAsset<TextAsset>(BundlePath.Bundle_Config, typeof(T).Name);
            Dictionary<int, T> table = Singleton<ConfigDataManager<T>>.Instance.configDataDic;
            table.Clear();
            foreach (T row in JsonMapper.ToObject<List<T>>(asset.text))
            {
                table.Add(key(row), row);
            }
            return table;
        }

        /// <summary>
        /// The battle start values from the Key/Data rows.
        /// </summary>
        private static void InitGameData(Dictionary<int, InitConfigData> inits, Dictionary<int, BuffConfigData> buffs)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            foreach (InitConfigData init in inits.Values)
            {
                data[init.Key] = init.Data;
            }
            GameData gameData = Singleton<GameData>.Instance;

            // "energy_mana"
            string[] money = data[InitConfigData.Player_int_battlemoney].Split('_');
            gameData.PlayerBattleInitEnergy = int.Parse(money[0]);
            gameData.PlayerBattleInitMana = int.Parse(money[1]);
            // Energy each player gets when a round ends.
            gameData.PlayerGetEnergyCount = int.Parse(data[InitConfigData.Player_int_battlegrowthrate]);
            // "moves_cdSeconds"
            string[] move = data[InitConfigData.Player_int_racemove].Split('_');
            gameData.PlayerBattleInitMoveTime = int.Parse(move[0]);
            gameData.PlayerBattleMoveTimeCD = float.Parse(move[1], CultureInfo.InvariantCulture);
            // Seconds of each round; the last round is the king stage.
            gameData.GameRoundTimeList = ParseIntList(data[InitConfigData.Player_string_battletime]);
            Singleton<BattleData>.Instance.KingStageRound = gameData.GameRoundTimeList.Count;
            // Seconds between formation buff offer rotations.
            gameData.BuffTimeList = ParseIntList(data[InitConfigData.Player_init_BuffRefresh]);
            // "currencyType_count_invincibleBuffId"
            string[] point = data[InitConfigData.Player_init_ResourcePoint].Split('_');
            gameData.ResourcePointCurrencyType = (CurrencyType)int.Parse(point[0]);
            gameData.ResourcePointGetCount = int.Parse(point[1]);
            gameData.ResourcePointInvincibleId = int.Parse(point[2]);
            // Frames between resource point payouts.
            gameData.ResourcePointGetCurrencyCycle = int.Parse(data[InitConfigData.Player_init_ProductionCycle]);

            // "formationId_buffTypeId,..."; the buff is kept by its BuffTxtId, as the server's
            // formation buffs are.
            string[] formationBuffs = data[InitConfigData.player_init_formation_data].Split(',');
            Singleton<BattleData>.Instance.formationBuffDatas = new FormationBuffData[formationBuffs.Length];
            for (int i = 0; i < formationBuffs.Length; i++)
            {
                string[] pair = formationBuffs[i].Split('_');
                Singleton<BattleData>.Instance.formationBuffDatas[i] = new FormationBuffData
                {
                    formationID = int.Parse(pair[0]),
                    buffID = buffs[int.Parse(pair[1])].BuffTxtId
                };
            }
        }

        /// <summary>
        /// "x,y,z" as a Vector3, or the fallback where the text is empty.
        /// </summary>
        private static Vector3 ParseVector3(string text, Vector3 fallback)
        {
            if (string.IsNullOrEmpty(text))
            {
                return fallback;
            }
            string[] xyz = text.Split(',');
            return new Vector3(float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture), float.Parse(xyz[2], CultureInfo.InvariantCulture));
        }

        private static List<int> ParseIntList(string text)
        {
            List<int> list = new List<int>();
            foreach (string item in text.Split(','))
            {
                list.Add(int.Parse(item));
            }
            return list;
        }
    }
}
