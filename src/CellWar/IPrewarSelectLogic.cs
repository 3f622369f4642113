/*
 * Pre-battle selection contract, which adds saving a card group beside choosing a page.
 */
namespace CellWar
{
    public interface IPrewarSelectLogic
    {
        void Register();
        void Remove();
        void SaveCard(CardGroupInfo cardGroup);
        void UsingCard(int page);
    }
}
