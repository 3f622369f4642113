/*
 * Runs on reqSDKLoginSignal and starts the SDK login through the bound login logic.
 */
namespace CellWar
{
    public class ReqSDKLoginCmd : BelriLix.CmdBase
    {
        [Inject]
        public ILoginLogic logic { get; set; }

        public override void Execute()
        {
            logic.SDKLogin();
        }
    }
}
