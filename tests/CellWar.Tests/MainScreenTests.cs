using BelriLix;
using CellWar.Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CellWar.Tests
{
    public class MainScreenTests
    {
        private const string MainView = "UIRoot/BottomUICanvas/MainEntry/MainView";

        /// <summary>
        /// A tap on a card flies the camera to it, a second tap on a card with no function
        /// shows "coming soon", a tap on Sky flies back, and a second tap on Match opens the deck
        /// choice in place of the main screen; the next start no longer shows the Match guide.
        /// </summary>
        [Fact]
        public void CardsFlyTheCameraAndMatchOpensTheDeckChoice()
        {
            string data = GameRun.Boot("mia");
            GameRun.AtMainScreen();
            Transform camera = Camera.main.transform;
            Assert.True(GameRun.Find("MainViewSpace/Function/Match/match").activeSelf);

            Tap("MainViewSpace/Function/Plot");
            GameRun.Until(() => camera.position.z > 4.9f);
            Program.Run("wait 0.2");
            Tap("MainViewSpace/Function/Plot");
            GameRun.Until(() => GameRun.Find(MainView + "/TipEvent") != null);
            Assert.Equal("尽请期待", GameRun.Text(MainView + "/TipEvent"));
            Program.Run("touch 640 710");
            GameRun.Until(() => camera.position.z < 0.01f);
            Program.Run("wait 0.2");

            Tap("MainViewSpace/Function/Match");
            GameRun.Until(() => camera.position.z > 4.9f);
            Program.Run("wait 0.2");
            Tap("MainViewSpace/Function/Match");
            GameRun.Until(() => GameRun.Find("UIRoot/BottomUICanvas/PrewarReadyEntry") != null);
            Assert.Null(GameRun.Find("UIRoot/BottomUICanvas/MainEntry"));

            GameRun.Boot("mia", data);
            GameRun.AtMainScreen();
            Transform cards = GameRun.Find("MainViewSpace/Function").transform;
            Assert.False(cards.Find("Match/match").gameObject.activeSelf);
            Assert.True(cards.Find("CardGroup/cards").gameObject.activeSelf);
            GameRun.Quit();
        }

        /// <summary>
        /// Each name the rename rules refuse shows its tip and changes nothing; a name of 12
        /// counted characters (six wide ones) is sent, and the main screen shows it.
        /// </summary>
        [Fact]
        public void RenameRefusesBadNamesAndShowsTheNewOne()
        {
            GameRun.Boot("ren");
            GameRun.AtMainScreen();
            Program.Run("click " + MainView + "/TopLeft/ReNameBtn");
            string view = "UIRoot/BottomUICanvas/ReNameEntry/ReNameView";
            GameRun.Until(() => GameRun.Find(view + "/OkBtn") != null);

            string[][] refused =
            {
                new[] { "", "名字不能为空" }, new[] { "ren", "不能和原来名字一样" }, new[] { "r n", "名字不能有空格" },
                new[] { "r-n", "名字不合法" }, new[] { "abcdefghijklm", "名字长度过长" }, new[] { "一二三四五六七", "名字长度过长" },
            };
            foreach (string[] name in refused)
            {
                Program.Run("type " + view + "/InputField " + name[0]);
                Program.Run("click " + view + "/OkBtn");
                Transform tips = GameRun.Find(view).transform;
                Assert.Equal(name[1], tips.GetChild(tips.childCount - 1).GetComponent<Text>().text);
            }
            Assert.Equal("ren", Singleton<GameData>.Instance.SelfSession.Name);

            Program.Run("type " + view + "/InputField 一二三四五六");
            Program.Run("click " + view + "/OkBtn");
            GameRun.Until(() => GameRun.Text(GameRun.PlayerName) == "一二三四五六");
            Assert.Null(GameRun.Find("UIRoot/BottomUICanvas/ReNameEntry"));
            GameRun.Quit();
        }

        /// <summary>
        /// The ranking lists the server's rows (rank, name, division by score, score), the
        /// division being the highest whose score is reached; Return closes it.
        /// </summary>
        [Fact]
        public void RankingListsTheServersRowsAndReturnCloses()
        {
            GameRun.Boot("rita");
            GameRun.AtMainScreen();
            Program.Run("click " + MainView + "/Buttons/RankingBtn");
            string view = "UIRoot/BottomUICanvas/RankingEntry/RankingView";
            GameRun.Until(() => GameRun.Find(view + "/Scroll View/Viewport/Content/RankItem_1") != null);

            Transform content = GameRun.Find(view + "/Scroll View/Viewport/Content").transform;
            Transform row = null;
            for (int i = 0; i < content.childCount; i++)
            {
                Transform item = content.GetChild(i);
                Assert.Equal((i + 1).ToString(), item.Find("RankText").GetComponent<Text>().text);
                if (item.Find("NameText").GetComponent<Text>().text == "rita") row = item;
            }
            Assert.Equal("青铜", row.Find("RankNameText").GetComponent<Text>().text);
            Assert.Equal("0", row.Find("ScroeText").GetComponent<Text>().text);
            GameData game = Singleton<GameData>.Instance;
            Assert.Equal("青铜", game.GetRankConfigByScore(999).Name);
            Assert.Equal("白银", game.GetRankConfigByScore(1000).Name);
            Assert.Equal("钻石", game.GetRankConfigByScore(9000).Name);

            Program.Run("click " + view + "/ReturnBtn");
            GameRun.Until(() => GameRun.Find("UIRoot/BottomUICanvas/RankingEntry") == null);
            GameRun.Quit();
        }

        /// <summary>A touch at the screen point of a world object, as the host's touch command.</summary>
        private static void Tap(string path)
        {
            Vector3 at = Camera.main.WorldToScreenPoint(GameRun.Find(path).transform.position);
            Program.Run("touch " + (int)at.x + " " + (int)at.y);
        }
    }
}
