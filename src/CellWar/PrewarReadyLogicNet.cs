/*
 * Network card-deck logic. Register and Remove add and drop the server's reply handler, and
 * UsingCard sends the choice to the server, whose reply completes it.
 */
using UnityEngine;
using BelriLix;
using ProtoVO;
using Network;
using cocosocket4unity;

namespace CellWar
{
    public class PrewarReadyLogicNet : IPrewarReadyLogic
    {
        [Inject]
        public PrewarReadyServer Server { get; set; }

        public void Register()
        {
            Server.RegisterNetMsg();
        }

        public void Remove()
        {
            Server.RemoveNetMsg();
        }

        public void UsingCard(int cardId)
        {
            Server.UsingCardGroup(cardId);
        }
    }
}
