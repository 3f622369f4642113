/*
 * Three map areas, left, center and right, numbered zero to two in order.
 */
namespace CellWar
{
    public enum MapAreaType
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }
}
