/*
 * Base for player commands that are built with their arguments and later applied through Execute.
 * Subclasses override Execute and may override Serialize2Stream; both are empty here.
 */
using System.IO;
using BelriLix;

#pragma warning disable 649

namespace CellWar
{
    [System.Serializable]
    public class NetAction : IAction
    {
        #region fields
        /// <summary>
        /// Stays -1 until a turn id is assigned through TurnId.
        /// </summary>
        private int m_turnId = -1;
        private long m_playerId;
        /// <summary>
        /// -1 means no entity; AtomicBuildAction uses this field as its monster id.
        /// </summary>
        private int m_entityId = -1;
        private ActionType m_at;
        #endregion
        public int TurnId
        {
            get { return m_turnId; }
            set { m_turnId = value; }//将服务器发送来的回合ID赋值
        }
        public long PlayerId
        {
            get { return m_playerId; }
            set { m_playerId = value; }
        }
        public int EntityId
        {
            get { return m_entityId; }
            set { m_entityId = value; }
        }
        public ActionType Atype
        {
            get { return m_at; }
            set { m_at = value; }
        }
        public virtual void Execute()
        {
        }

        public virtual void Serialize2Stream(Stream stream)
        {
        }
    }

}
