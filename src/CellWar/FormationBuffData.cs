namespace CellWar
{
    /// <summary>
    /// Links a formation id to the buff it grants.
    /// </summary>
    public class FormationBuffData
    {
        /// <summary>
        /// 阵型ID
        /// </summary>
        public int formationID;

        /// <summary>
        /// BuffId
        /// </summary>
        public int buffID;
    }
}
