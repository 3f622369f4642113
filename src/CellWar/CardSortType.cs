/*
 * Three card sort modes; AllMonster is zero and so the default value.
 */
namespace CellWar
{
    public enum CardSortType
    {
        AllMonster,
        AllMagic,
        Normal,
    }

}
