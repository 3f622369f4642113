/*
 * Network selection logic that passes each call unchanged to the injected PrewarSelectServer,
 * which sends the requests and handles their replies.
 */
namespace CellWar
{
    public class PrewarSelectLogicNet : IPrewarSelectLogic
    {
        [Inject]
        public PrewarSelectServer server { get; set; }

        public void Register()
        {
            server.RegisterNetMsg();
        }

        public void Remove()
        {
            server.RemoveNetMsg();
        }

        public void SaveCard(CardGroupInfo cardGroup)
        {
            server.SaveCard(cardGroup);
        }

        public void UsingCard(int index)
        {
            server.UsingCardGroup(index);
        }
    }
}
