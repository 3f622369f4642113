/*
 * Host is 1 and Guest is 2, so a zero value matches neither.
 */
namespace CellWar
{
    public enum HostGuestType
    {
        Host = 1,
        Guest = 2,
    }
}
