using System.IO;
using System.Linq;
using BelriLix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using FightMatchType = NetBusinessManager.FightMatchType;

namespace CellWar.Tests
{
    /// <summary>
    /// From the main screen: deck choice, deck editing, matchmaking and the VS screen.
    /// </summary>
    public class DeckTests
    {
        private const string Ready = "UIRoot/BottomUICanvas/PrewarReadyEntry/PrewarReadyView/";
        private const string Editor = "UIRoot/BottomUICanvas/PrewarSelectEntry/PrewarSelectView/";
        private const string Library = Editor + "SelectCardGroup/CardFrame/Frame/Mask/Conent/CardInfo(Clone)#";
        private const string Deck = Editor + "SelectCardGroup/SelectCardFrame/SelectCard/CardInfo(Clone)#";
        private const string Wait = "UIRoot/BottomUICanvas/PrewarMatchEntry/PrewarMatchView/";

        /// <summary>
        /// The deck in use shows its six cards; a page button switches deck (5004) and the
        /// screen redraws; Return goes back to the main screen.
        /// </summary>
        [Fact]
        public void DeckChoiceShowsSwitchesAndReturns()
        {
            OpenFromMain<PrewarReadyEntry>("cleo");
            Assert.Equal("小眼怪,大眼怪,刀草人,科比,狂战士,陨石", Cards(Ready + "LeftMiddle/Cards"));

            Run("click " + Ready + "LeftMiddle/PageButtons/Page2");
            GameRun.Until(() => GameRun.Find(Ready + "LeftMiddle/PageButtons/Page2/ActiveImage") != null);
            Assert.Equal("小眼怪,大眼怪,科比,狂战士,陨石,冰爆", Cards(Ready + "LeftMiddle/Cards"));
            Assert.True(GameServer.GameService.Open("cleo").Decks[1].inUse);

            Run("click " + Ready + "Top/Return/ReturnBtn", "wait 0.2");
            Assert.Null(GameRun.Find("UIRoot/BottomUICanvas/PrewarReadyEntry"));
            Assert.NotNull(GameRun.Find("UIRoot/BottomUICanvas/MainEntry/MainView"));
            GameRun.Quit();
        }

        /// <summary>
        /// A card's details show its attributes from the race list; a deck card is removed by
        /// pressing it, UsingBtn adds the selected one; "show in main" stores the model; a page
        /// switch and Return save (5002) and the deck choice shows the saved deck.
        /// </summary>
        [Fact]
        public void DeckEditingSavesAndTheDeckChoiceShowsIt()
        {
            string data = OpenFromMain<PrewarReadyEntry>("dora");
            Run("click " + Ready + "Bottom/EditorCardBtn");
            GameRun.Until(() => GameRun.Find(Editor + "SelectCardGroup/CardFrame/Frame/Mask/Conent") != null);

            Run("press " + Library + "1");
            GameRun.Until(() => GameRun.Text(Editor + "MonsterDetailedInfo/InfoFrame/Content/Name") == "大眼怪");
            Assert.Equal("300", GameRun.Text(Editor + "MonsterDetailedInfo/InfoFrame/Content/AttributeValue/Value/Value"));
            Run("release " + Library + "1", "click " + Editor + "SelectCardGroup/Pages/Page1");
            GameRun.Until(() => GameRun.Find(Editor + "SelectCardGroup/Pages/Page5").transform.localPosition.y < -259f);
            Run("click " + Editor + "SelectCardGroup/Pages/Page2");
            GameRun.Until(() => GameRun.Find(Editor + "SelectCardGroup/Pages/Page2/Select") != null);
            Assert.Equal("小眼怪,大眼怪,科比,狂战士,陨石,冰爆", Cards(Editor + "SelectCardGroup/SelectCardFrame/SelectCard"));

            Run("click " + Deck + "0", "click " + Library + "2", "click " + Editor + "SelectCardGroup/CardFrame/Frame/Mask/UsingBtn");
            GameRun.Until(() => Cards(Editor + "SelectCardGroup/SelectCardFrame/SelectCard") == "大眼怪,科比,狂战士,刀草人,陨石,冰爆");
            Run("click " + Editor + "ShowInMain");
            Assert.Equal(20103, Singleton<GameData>.Instance.DisplayModelId);
            Assert.Contains("Favorite:20103", File.ReadAllText(Path.Combine(data, "GameLocalData")));

            Run("click " + Editor + "ReturnBtn");
            GameRun.Until(() => GameRun.Find(Ready + "LeftMiddle/Cards/CardInfo(Clone)") != null);
            Assert.Equal("大眼怪,科比,狂战士,刀草人,陨石,冰爆", Cards(Ready + "LeftMiddle/Cards"));
            Assert.NotNull(GameRun.Find(Ready + "LeftMiddle/PageButtons/Page2/ActiveImage"));
            Assert.Equal(new[] { 20102, 20201, 20202, 20103 }, GameServer.GameService.Open("dora").Decks[1].monsterId);
            GameRun.Quit();
        }

        /// <summary>
        /// 1V1 opens the wait screen with its timer and tips; Cancel closes it and no match
        /// follows; a second 1V1 is paired with the server's passive opponent, the tower falls and
        /// BattleScene loads.
        /// </summary>
        [Fact]
        public void MatchWaitCancelThenPairedIntoTheBattleScene()
        {
            OpenFromMain<PrewarReadyEntry>("emil");
            Run("click " + Ready + "Bottom/OneByOneBtn");
            GameRun.Until(() => GameRun.Find(Wait + "Top/TimerText") != null);
            Assert.Equal("相邻的巢穴可以组成阵型，获得阵型加成", GameRun.Text(Wait + "Bottom/Reminder/ReminderText"));
            GameRun.Until(() => GameRun.Text(Wait + "Top/TimerText") == "00:01");
            Run("click " + Wait + "BackGround");
            Assert.Equal("占领中立资源点可以获得额外的精神力", GameRun.Text(Wait + "Bottom/Reminder/ReminderText"));

            Run("click " + Wait + "Bottom/CancelButton");
            GameRun.Until(() => GameRun.Find(Wait) == null);
            Run("wait 5.5");
            Assert.Null(GameRun.Find(Wait));
            Assert.True(Singleton<NetBusinessManager>.Instance.MatchType <= FightMatchType.Matching);

            Run("click " + Ready + "Bottom/OneByOneBtn");
            GameRun.Until(() => GameRun.Find("DeathEffect") != null);
            GameRun.Until(() => GameRun.Find("BattleSceneInit") != null);
            Assert.Null(GameRun.Find("UIRoot/BottomUICanvas/PrewarReadyEntry"));
            GameRun.Quit();
        }

        /// <summary>
        /// The VS screen shows both names; a tap after its start animation opens the battle
        /// screen and the camera flies in.
        /// </summary>
        [Fact]
        public void VsScreenShowsBothNamesThenTheBattleScreenOpens()
        {
            OpenFromMain<PrewarReadyEntry>("finn");
            Run("click " + Ready + "Bottom/OneByOneBtn");
            const string vs = "UIRoot/BottomUICanvas/BattleVSEntry/BattleStartView";
            GameRun.Until(() => GameRun.Find(vs) != null);
            Assert.Equal("finn", GameRun.Text(vs + "/HomeRoot/Home/HomeName"));
            Assert.Equal("Bot", GameRun.Text(vs + "/AwayRoot/Home/HomeName"));

            Run("click " + vs);
            GameRun.Until(() => GameRun.Find("UIRoot/BottomUICanvas/BattleEntry") != null);
            Vector3 pulledBack = Camera.main.transform.position;
            GameRun.Until(() => GameRun.Find(vs) == null && Vector3.Distance(pulledBack, Camera.main.transform.position) > 40f);
            GameRun.Quit();
        }

        /// <summary>
        /// A deck needs six cards to match: with five, 1V1 shows tip 101 and no request goes out.
        /// </summary>
        [Fact]
        public void FiveCardsShowTip101AndSendNothing()
        {
            OpenFromMain<PrewarReadyEntry>("gus");
            Singleton<GameData>.Instance.CardGroupList[0].monsterIdList.RemoveAt(0);
            Run("click " + Ready + "Bottom/OneByOneBtn", "wait 0.5");
            Assert.Equal("卡组需要6张卡牌", GameRun.Text("UIRoot/TopUICanvas/TipEntry/TipView/TipEvent"));
            Assert.Equal(FightMatchType.None, Singleton<NetBusinessManager>.Instance.MatchType);
            Assert.Null(GameRun.Find(Wait));
            GameRun.Quit();
        }

        /// <summary>
        /// A deck holds six distinct cards: UsingBtn on a card already in the deck, or a seventh
        /// card, shows its tip and leaves the deck as it was.
        /// </summary>
        [Fact]
        public void EditorRefusesADuplicateAndASeventhCard()
        {
            OpenFromMain<PrewarSelectEntry>("hana");
            GameRun.Until(() => GameRun.Find(Editor + "SelectCardGroup/CardFrame/Frame/Mask/Conent") != null);
            const string use = Editor + "SelectCardGroup/CardFrame/Frame/Mask/UsingBtn";
            Run("click " + Library + "7", "click " + use);
            Assert.Equal("卡槽已满", GameRun.Text(Editor + "TipEvent"));
            GameRun.Until(() => GameRun.Find(Editor + "TipEvent") == null);
            Run("click " + Deck + "0", "click " + Library + "1", "click " + use);
            Assert.Equal("该卡已在出战卡组中", GameRun.Text(Editor + "TipEvent"));
            Assert.Equal("大眼怪,刀草人,科比,狂战士,陨石", Cards(Editor + "SelectCardGroup/SelectCardFrame/SelectCard"));
            GameRun.Quit();
        }

        /// <summary>
        /// The match state machine: a request is dispatched once; the ack moves on to Matching; a
        /// match asks for the room and asks again after 5 s without an answer; a room answer goes
        /// back to MatchSuccess (the room is asked for until the first frame); a fight end clears.
        /// </summary>
        [Fact]
        public void MatchStatesMoveOnAsTheServerAnswers()
        {
            GameRun.Quit();
            NetBusinessManager match = Singleton<NetBusinessManager>.Instance;
            int requests = 0, rooms = 0;
            Singleton<MainSignal>.Instance.ApplayFight.AddListener(() => requests++);
            Singleton<MapSignal>.Instance.CreatFightRoomSignal.AddListener(() => rooms++);
            match.UpdateMatch();
            Assert.Equal(FightMatchType.None, match.MatchType);

            match.MatchType = FightMatchType.MatchRequest;
            match.UpdateMatch();
            match.UpdateMatch();
            Assert.Equal((FightMatchType.MatchRequesting, 1), (match.MatchType, requests));
            match.MatchType = FightMatchType.MatchRequestSuccess;
            match.UpdateMatch();
            Assert.Equal(FightMatchType.Matching, match.MatchType);

            match.MatchType = FightMatchType.MatchSuccess;
            match.UpdateMatch();
            Assert.Equal((FightMatchType.RoomEntering, 1), (match.MatchType, rooms));
            PlayerLoop.Frame(4.9f);
            match.UpdateMatch();
            Assert.Equal(FightMatchType.RoomEntering, match.MatchType);
            PlayerLoop.Frame(0.2f);
            match.UpdateMatch();
            match.UpdateMatch();
            Assert.Equal((FightMatchType.RoomEntering, 2), (match.MatchType, rooms));

            match.MatchType = FightMatchType.RoomEnterSuccess;
            match.UpdateMatch();
            Assert.Equal(FightMatchType.MatchSuccess, match.MatchType);
            match.MatchType = FightMatchType.OverFight;
            match.UpdateMatch();
            Assert.Equal(FightMatchType.None, match.MatchType);
            GameRun.Quit();
        }

        /// <summary>
        /// Boots a new player to the main screen and opens a screen as the main screen's Match
        /// (PrewarReadyEntry) or CardGroup (PrewarSelectEntry) handler does.
        /// </summary>
        private static string OpenFromMain<T>(string user) where T : ContextRoot
        {
            string data = GameRun.Boot(user);
            GameRun.AtMainScreen();
            Singleton<ContextManager>.Instance.OpenNoCanvasUI<T>();
            Singleton<ContextManager>.Instance.Close<MainEntry>(true);
            GameRun.Until(() => GameRun.Find("UIRoot/BottomUICanvas/" + typeof(T).Name) != null);
            Run("wait 0.2");
            return data;
        }

        private static void Run(params string[] commands)
        {
            foreach (string command in commands)
            {
                Host.Program.Run(command);
            }
        }

        /// <summary>The names on the active cards under that path, in order.</summary>
        private static string Cards(string path)
        {
            Transform cards = GameRun.Find(path).transform;
            return string.Join(",", Enumerable.Range(0, cards.childCount).Select(i => cards.GetChild(i))
                .Where(c => c.gameObject.activeSelf && c.name == "CardInfo(Clone)").Select(c => c.Find("Name/Text").GetComponent<Text>().text));
        }
    }
}
