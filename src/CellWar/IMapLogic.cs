namespace CellWar
{
    /// <summary>
    /// Marker of the map logic bound in the map context; the local and net versions add nothing.
    /// </summary>
    public interface IMapLogic
    {
    }
}
