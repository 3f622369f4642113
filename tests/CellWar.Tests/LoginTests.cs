using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CellWar.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// J1-J4: the boot passes the loading screen, the SDK signs in, the HTTP and TCP logins
        /// run and the main screen opens with the player's name from the server.
        /// </summary>
        [Fact]
        public void FromTheStartTheMainScreenShowsThePlayersName()
        {
            GameRun.Boot("ada");
            GameRun.Until(() => GameRun.Find("UIRoot/BottomUICanvas/MainEntry/MainView/TopLeft/PlayerName") != null);

            Assert.Equal("ada", GameRun.Find("UIRoot/BottomUICanvas/MainEntry/MainView/TopLeft/PlayerName").GetComponent<Text>().text);
            GameRun.Quit();
        }
    }
}
