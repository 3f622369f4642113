/*
 * Online login path: both calls go straight to the injected LoginServer, which talks to the SDK
 * and the game servers and reports the outcome on the login feedback signal.
 */
using System.Collections;

namespace CellWar
{
    /// <summary>
    /// 在线逻辑
    /// </summary>
    public class LoginLogicNet : ILoginLogic
    {
        public LoginLogicNet()
        {
        }

        [Inject]
        public LoginServer server { get; set; }

        public void SDKLogin()
        {
            server.SDKLogin();
        }

        public void Register(Hashtable sdkData)
        {
            server.InitRegister(sdkData);
        }
    }
}
