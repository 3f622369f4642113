/*
 * Keeps a static, process-wide list of ShaChongSession objects per player id. Adding creates the
 * player's list on first use, deleting removes one session, and clearing drops every player's
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CellWar
{
    public class MonsterSkillTool
    {
        /// <summary>
        /// 怨魂粉碎灵魂上限数
        /// </summary>
        static int maxSoulCount = 0;
        static Dictionary<long, List<ShaChongSession>> ShaChongMonsterDic = new Dictionary<long, List<ShaChongSession>>();
        public static void AddShaChongMonster(long playerId, ShaChongSession session)
        {
            if (!ShaChongMonsterDic.ContainsKey(playerId))
            {
                List<ShaChongSession> list = new List<ShaChongSession>();
                list.Add(session);
                ShaChongMonsterDic.Add(playerId, list);
            }
            else
            {
                ShaChongMonsterDic[playerId].Add(session);
            }
        }

        public static void DeleteShaChongMonster(long playerId, ShaChongSession session)
        {
            // Indexing throws KeyNotFoundException for a player who was never added. Removing a
            // session that is not in the list does nothing.
            ShaChongMonsterDic[playerId].Remove(session);
        }

        public static void ClearShaChongMonster()
        {
            ShaChongMonsterDic.Clear();
        }

        public static void SoulObject(MonsterSession deathMonster)
        {
        }
    }
}
