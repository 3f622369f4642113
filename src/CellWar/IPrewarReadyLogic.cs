/*
 * Pre-battle ready contract: register, remove, and choose a card page by number.
 */
namespace CellWar
{
    public interface IPrewarReadyLogic
    {
        void Register();
        void Remove();
        void UsingCard(int page);
    }
}
