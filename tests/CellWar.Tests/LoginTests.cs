using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CellWar.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// The boot passes the loading screen, the SDK signs in, the HTTP and TCP logins
        /// run and the main screen opens with the player's name from the server.
        /// </summary>
        [Fact]
        public void FromTheStartTheMainScreenShowsThePlayersName()
        {
            GameRun.Boot("ada");
            GameRun.AtMainScreen();

            Assert.Equal("ada", GameRun.Text(GameRun.PlayerName));
            GameRun.Quit();
        }

        /// <summary>
        /// A start logs in with the account saved in PlayerPrefs, whoever the SDK signs in.
        /// </summary>
        [Fact]
        public void AStartLogsInWithTheSavedAccount()
        {
            string data = GameRun.Boot("eve");
            GameRun.AtMainScreen();
            PlayerPrefs.SetString("CellWar_Account", "eve");
            PlayerPrefs.Save();
            GameRun.Boot("zed", data);
            GameRun.AtMainScreen();

            Assert.Equal("eve", GameRun.Text(GameRun.PlayerName));
            GameRun.Quit();
        }

        /// <summary>
        /// While the login server does not answer, the login screen shows the net-fault
        /// tip after a second; once it answers, the login goes on to the main screen.
        /// </summary>
        [Fact]
        public void ASlowLoginShowsTheNetFaultTipAndGoesOn()
        {
            lock (GameServer.Program.Gate)
            {
                GameRun.Boot("sly");
                GameRun.Until(() => GameRun.Find("UIRoot/TopUICanvas/TipEntry/TipView/Reconnect/NetFaultTip") != null);
                Assert.NotNull(GameRun.Find("UIRoot/BottomUICanvas/LoginEntry"));
            }
            GameRun.AtMainScreen();
            GameRun.Quit();
        }

        /// <summary>A prompt the server sends shows its tip from the tips table.</summary>
        [Fact]
        public void AServerPromptShowsItsTip()
        {
            GameRun.Boot("pam");
            GameRun.AtMainScreen();
            lock (GameServer.Program.Gate)
            {
                GameServer.GameService.Open("pam").Connection.Send((int)ProtoVO.Game.COMMON_PROMPT, new ProtoVO.S2CPrompt { promptId = 601, protocolCode = 3001 });
            }
            GameRun.Until(() => GameRun.Find("UIRoot/TopUICanvas/TipEntry/TipView/TipEvent") != null);

            Assert.Equal("匹配失败，请稍后再试", GameRun.Text("UIRoot/TopUICanvas/TipEntry/TipView/TipEvent"));
            GameRun.Quit();
        }

        /// <summary>
        /// The first start writes GameLocalData with the volumes and the default model; what
        /// is saved there is read back at the next start.
        /// </summary>
        [Fact]
        public void LocalDataIsSavedAndReadBackAtTheNextStart()
        {
            string data = GameRun.Boot("lou");
            GameRun.AtMainScreen();
            Assert.EndsWith("Favorite:20101", System.IO.File.ReadAllText(System.IO.Path.Combine(data, "GameLocalData")));
            MusicManager.Instance.SetMusicVolume(0.25f);
            GameData.Instance.DisplayModelId = 20102;
            BelriLix.Singleton<BelriLix.LocalDataManager>.Instance.SaveData();

            GameRun.Boot("lou", data);
            GameRun.AtMainScreen();
            Assert.Equal(0.25f, MusicManager.Instance.MusicVolume);
            Assert.Equal(20102, GameData.Instance.DisplayModelId);
            GameRun.Quit();
        }

        /// <summary>Each screen starts its own music: the main screen, then the deck choice.</summary>
        [Fact]
        public void EachScreenStartsItsMusic()
        {
            GameRun.Boot("mo");
            AudioSource.PlayedClips.Clear();
            GameRun.Until(() => AudioSource.PlayedClips.Contains("BGM_Mainloop"));
            BelriLix.Singleton<BelriLix.ContextManager>.Instance.OpenNoCanvasUI<PrewarReadyEntry>();
            GameRun.Until(() => AudioSource.PlayedClips.Contains("BGM_Match"));
            GameRun.Quit();
        }
    }
}
