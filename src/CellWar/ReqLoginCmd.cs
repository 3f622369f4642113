/*
 * Runs on reqLoginSignal. StrangeIoC injects the signal's Hashtable payload as sdkData, and the
 * bound login logic carries out the registration.
 */
using System.Collections;

namespace CellWar
{
    public class ReqLoginCmd : BelriLix.CmdBase
    {
        [Inject]
        public LoginServer server { get; set; }

        [Inject]
        public Hashtable sdkData { get; set; }

        [Inject]
        public ILoginLogic logic { get; set; }

        public override void Execute()
        {
            logic.Register(sdkData);
        }
    }
}
