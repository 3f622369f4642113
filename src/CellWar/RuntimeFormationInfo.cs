/*
 * Records one formation instance found during a build: its formation and buff ids, the chosen
 * shape, whether it matched, and its members in arrangement order with the anchor first. The list
 * keeps that order for border lookup, and the hash set answers membership checks.
 */
using System.Collections.Generic;

namespace CellWar
{
    public class RuntimeFormationInfo
    {
        /// <summary>
        /// Set by MakeID from the anchor node, the shape and the formation id.
        /// </summary>
        public int id { get; private set; }
        public int formationID { get; }
        public int buffID { get; }
        public int sessionCount { get { return _raceSessions.Count; } }
        public int shape;
        public bool complete;

        private readonly List<RaceSession> _raceSessions = new List<RaceSession>();
        private readonly HashSet<RaceSession> _map = new HashSet<RaceSession>();

        public RuntimeFormationInfo(int formationID, int buffID)
        {
            this.formationID = formationID;
            this.buffID = buffID;
        }

        /// <summary>
        /// Keeps the anchor at index 0 so the next shape can be tried; it needs at least one
        /// member.
        /// </summary>
        public void ClearExceptFirst()
        {
            _raceSessions.RemoveRange(1, _raceSessions.Count - 1);
            _map.Clear();
            _map.Add(_raceSessions[0]);
        }

        public void AddRaceSession(RaceSession raceSession)
        {
            _raceSessions.Add(raceSession);
            _map.Add(raceSession);
        }

        public RaceSession GetRaceSessionAt(int index)
        {
            return _raceSessions[index];
        }

        public bool ContainsRaceSession(RaceSession raceSession)
        {
            return _map.Contains(raceSession);
        }

        /// <summary>
        /// Ids stay distinct only while the node index fits in 16 bits and the shape in 4 bits,
        /// because higher bits are masked off.
        /// </summary>
        public void MakeID(int nodeIndex)
        {
            // Packs node, formation and shape into one key. Example: node 3, formation 1, shape 0
            // gives 3 | (0 << 16) | (1 << 20) = 1048579.
            id = (nodeIndex & 0xFFFF) | ((shape & 0xF) << 16) | (formationID << 20);
        }

        /// <summary>
        /// True when formation, shape and id all match; since id includes the node, this also means
        /// the same anchor node.
        /// </summary>
        public bool IsSame(RuntimeFormationInfo other)
        {
            return IsSameShape(other) && id == other.id;
        }

        public bool IsSameFormation(RuntimeFormationInfo other)
        {
            return other.formationID == this.formationID;
        }

        public bool IsSameShape(RuntimeFormationInfo other)
        {
            return other.formationID == this.formationID && other.shape == shape;
        }

        /// <summary>
        /// Describes the instance by its anchor's node index; it throws if no session was added.
        /// </summary>
        public string Dump()
        {
            return string.Format("node:{0}, fID:{1}, shape:{2}, bID:{3}", 
                _raceSessions[0].SessionData.AtMapNode.index, formationID, shape, buffID);
        }
    }
}
