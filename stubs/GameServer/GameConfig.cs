// Part of the stand-in for the game's servers: what they take from the shipped config tables (one
// JSON file per table): the starting decks, the races with their monsters' attributes, and the
// formation buffs a fight player gets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using ProtoVO;

namespace GameServer
{
    public static class GameConfig
    {
        private static string[] m_decks;
        private static HashSet<int> m_magicIds;
        private static List<int> m_formationBuffs;
        private static S2CRaceList m_raceList;

        public static void Load(string dir)
        {
            Dictionary<int, JsonElement> init = Table(dir, "InitConfigData");
            Dictionary<int, JsonElement> monsters = Table(dir, "MonsterConfigData");
            Dictionary<int, JsonElement> attributes = Table(dir, "AttributeConfigData");

            // Init 3: five decks split by '|', card ids by ','.
            m_decks = init[3].GetProperty("Data").GetString().Split('|');
            m_magicIds = new HashSet<int>(Table(dir, "MagicConfigData").Keys);
            // Init 9: "formation_buff" pairs, sent packed as (formation << 8) | buff.
            m_formationBuffs = init[9].GetProperty("Data").GetString().Split(',')
                .Select(p => p.Split('_')).Select(p => (int.Parse(p[0]) << 8) | int.Parse(p[1])).ToList();

            // Each race with its monsters and their shown attributes (the value of the monster
            // field the attribute names, x 10000).
            m_raceList = new S2CRaceList();
            foreach (JsonElement race in Table(dir, "RaceConfigData").Values)
            {
                RaceInfo raceInfo = new RaceInfo { raceId = race.GetProperty("TypeId").GetInt32() };
                foreach (JsonElement id in race.GetProperty("MonsterList").EnumerateArray())
                {
                    // The list names the race's spells too; they have no monster attributes.
                    JsonElement monster;
                    if (!monsters.TryGetValue(id.GetInt32(), out monster))
                    {
                        continue;
                    }
                    FightMonsterInfo monsterInfo = new FightMonsterInfo { monsterId = id.GetInt32() };
                    foreach (JsonElement attrId in monster.GetProperty("AttributeDec").EnumerateArray())
                    {
                        JsonElement value;
                        if (monster.TryGetProperty(attributes[attrId.GetInt32()].GetProperty("Var").GetString(), out value))
                        {
                            monsterInfo.monsterAttr.Add(new FightMonsterAttr { id = attrId.GetInt32(), value = (int)Math.Round(value.GetDouble() * 10000) });
                        }
                    }
                    raceInfo.monsterInfo.Add(monsterInfo);
                }
                m_raceList.raceInfo.Add(raceInfo);
            }
        }

        /// <summary>
        /// Rows of one table by TypeId.
        /// </summary>
        private static Dictionary<int, JsonElement> Table(string dir, string name)
        {
            JsonElement rows = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, name + ".json"))).RootElement;
            return rows.EnumerateArray().ToDictionary(r => r.GetProperty("TypeId").GetInt32());
        }

        /// <summary>
        /// The five starting decks, index 0-4, the first in use.
        /// </summary>
        public static List<CardDeckInfo> Decks()
        {
            List<CardDeckInfo> decks = new List<CardDeckInfo>();
            for (int i = 0; i < m_decks.Length; i++)
            {
                CardDeckInfo deck = new CardDeckInfo { index = i, inUse = i == 0 };
                foreach (int id in m_decks[i].Split(',').Select(s => int.Parse(s.Trim())))
                {
                    (m_magicIds.Contains(id) ? deck.magicId : deck.monsterId).Add(id);
                }
                decks.Add(deck);
            }
            return decks;
        }

        public static S2CRaceList RaceList()
        {
            return m_raceList;
        }

        /// <summary>
        /// A player of a fight room with the cards of the given deck and the formation buffs.
        /// </summary>
        public static FightPlayer FightPlayer(long playerId, string name, int campType, CardDeckInfo deck)
        {
            FightPlayer player = new FightPlayer { playerId = playerId, playerName = name, campType = campType };
            player.monsterId.AddRange(deck.monsterId.Where(id => id != 0).Distinct());
            player.magicId.AddRange(deck.magicId.Where(id => id != 0).Distinct());
            player.formationBuffs.AddRange(m_formationBuffs);
            return player;
        }
    }
}
