/*
 * Four grid neighbour directions; Down is zero and therefore the default.
 */
namespace CellWar
{
    public enum NodeAzimuth
    {
        Down,
        Up,
        Left,
        Right
    }
}
