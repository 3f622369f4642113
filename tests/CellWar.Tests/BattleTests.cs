using System;
using System.Collections.Generic;
using System.Linq;
using BelriLix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CellWar.Tests
{
    public class BattleTests
    {
        private const string Hud = "UIRoot/BottomUICanvas/BattleEntry/BattleUIView";

        /// <summary>
        /// The server's frames drive the lockstep; the HUD shows the starting energy, mana,
        /// move times and population, and the round countdown runs down.
        /// </summary>
        [Fact]
        public void TheBattleRunsOnTheServersFramesAndTheHudShowsIt()
        {
            StartBattle("j19");
            GameRun.Until(() => GameRun.Text(Hud + "/Time/Text") != string.Empty);
            int played = FrameDataManager.Instance.PlayFrameIndex;
            string time = GameRun.Text(Hud + "/Time/Text");
            GameRun.Until(() => FrameDataManager.Instance.PlayFrameIndex > played + 50);

            // 50 turns of 2 logic frames of 0.033 s: 3.3 s of game time.
            Assert.InRange(int.Parse(time) - int.Parse(GameRun.Text(Hud + "/Time/Text")), 3, 4);
            Assert.Equal(new[] { "30", "10", "3", "0" }, new[] { "Energy", "PsychicForce", "MoveTime", "Pop" }.Select(v => GameRun.Text(Hud + "/Cost/" + v + "/Value")));
            GameRun.Quit();
        }

        /// <summary>
        /// The last round brings the king stage; after its intro both king towers turn into
        /// the kings.
        /// </summary>
        [Fact]
        public void TheLastRoundBringsTheKingStage()
        {
            StartBattle("j19king");
            // Rounds of 1 s before the last in place of the battletime row's minutes.
            List<int> rounds = Singleton<GameData>.Instance.GameRoundTimeList;
            for (int i = 0; i < rounds.Count - 1; i++) rounds[i] = 1;
            GameRun.Until(() => Singleton<BattleData>.Instance.battleStage == BattleStage.KingWar, 40f);
            GameRun.Until(() => Singleton<BattleData>.Instance.MonsterDic.Values.Count(m => m.SessionData.ConfigData.TypeId == 29995) == 2
                && !Singleton<BattleData>.Instance.MonsterDic.Values.Any(m => m.SessionData.ConfigData.TypeId == 29999));
            GameRun.Quit();
        }

        /// <summary>
        /// A race card dropped on the enemy's half builds on the own half once the server
        /// echoes it, spends its energy and raises the race's cost; with too little energy the tip
        /// shows and nothing is sent.
        /// </summary>
        [Fact]
        public void ARaceCardDroppedOnTheMapBuildsOnTheOwnHalfAndSpendsEnergy()
        {
            StartBattle("j13");
            PlayerSessionData self = Singleton<GameData>.Instance.SelfSession;
            GameRun.Until(() => GameRun.Find(Hud + "/Races/Race_1") != null);
            DragCard(Hud + "/Races/Race_1", new Vector3(0f, 0f, 3f));
            GameRun.Until(() => Singleton<BattleData>.Instance.RaceDic.Count == 1);

            RaceSession race = Singleton<BattleData>.Instance.RaceDic.Values.Single();
            Assert.Equal(self.Camp, race.SessionData.Camp);
            Assert.True(race.SessionData.Position.z <= Singleton<MapData>.Instance.Grid.Nodes[0, 7].Position.z);
            GameRun.Until(() => GameRun.Text(Hud + "/Cost/Energy/Value") == "26");
            Assert.Equal("6", GameRun.Text(Hud + "/Races/Race_1/Card/CostImage/Value"));

            // 4 + 6 + 8 + 10 of the 30 leave too little for a fifth.
            for (int built = 2; built <= 4; built++)
            {
                DragCard(Hud + "/Races/Race_1", new Vector3(-5f + 1.5f * built, 0f, -2.5f));
                GameRun.Until(() => Singleton<BattleData>.Instance.RaceDic.Count == built);
            }
            GameRun.Until(() => GameRun.Text(Hud + "/Cost/Energy/Value") == "2");
            DragCard(Hud + "/Races/Race_1", new Vector3(3f, 0f, -2.5f));
            Assert.Equal("能量不足", GameRun.Text(Hud + "/TipEvent"));
            int frame = Singleton<BattleData>.Instance.FrameCount;
            GameRun.Until(() => Singleton<BattleData>.Instance.FrameCount > frame + 30);
            Assert.Equal(4, Singleton<BattleData>.Instance.RaceDic.Count);
            GameRun.Quit();
        }

        /// <summary>
        /// A tap on an own building and one of its monster cards picks the monster; at the
        /// round end the building produces three of them (the population shows them), and they walk
        /// across the middle into the enemy's area and hurt one of its towers.
        /// </summary>
        [Fact]
        public void ABuildingProducesThePickedMonsterAtTheRoundEndAndItWalks()
        {
            RaceSession race = StartBattleWithADeployedRace("j14");
            GeneratorMonsterComponent generator = race.GetElement<GeneratorMonsterComponent>();
            Touch(race.transform.position, race.transform.position);
            PointerInput.Click(GameRun.Find(Hud + "/Monsters/Monster_1"));
            Assert.Equal(20101, generator.CurSelectMonsterId);
            int towers = Singleton<BattleData>.Instance.MonsterDic.Count;
            GameRun.Until(() => Singleton<BattleData>.Instance.MonsterDic.Count > towers, 70f);
            MonsterSession monster = Singleton<BattleData>.Instance.MonsterDic.Values.Last();
            Assert.Equal((20101, race.SessionData.Camp), (monster.SessionData.ConfigData.TypeId, monster.SessionData.Camp));
            float born = monster.SessionData.Position.z;
            GameRun.Until(() => monster.SessionData.Position.z > born + 1f);
            Assert.Equal("3", GameRun.Text(Hud + "/Cost/Pop/Value"));
            // Each crosses the middle into the enemy's area (or falls there), and an enemy tower is hurt.
            List<MonsterSession> produced = Singleton<BattleData>.Instance.MonsterDic.Values.Skip(towers).ToList();
            CampType camp = race.SessionData.Camp;
            int[] towerIds = { Singleton<BattleData>.Instance.MainTowerMonsterId, Singleton<BattleData>.Instance.SecondTowerMonsterId };
            GameRun.Until(() => produced.All(m => m.SessionData.CurrentMapArea == MapAreaType.Right || m.SessionData.IsDeath)
                && Singleton<BattleData>.Instance.MonsterDic.Values.Any(m => m.SessionData.Camp != camp && towerIds.Contains(m.SessionData.ConfigData.TypeId) && m.SessionData.Hp < m.SessionData.FullHp), 40f);
            GameRun.Quit();
        }

        /// <summary>
        /// An own building dragged to an empty cell moves there once the server echoes it and
        /// frees its old cell; one moved onto its own cell keeps it.
        /// </summary>
        [Fact]
        public void ABuildingDraggedToAnEmptyCellMovesThere()
        {
            RaceSession race = StartBattleWithADeployedRace("j15");
            Vector3 from = race.SessionData.Position;

            Touch(from, new Vector3(-4.5f, 0f, -3f));
            GameRun.Until(() => race.SessionData.OriginRacePos.x < -4f);

            Assert.Equal(race.SessionData.OriginRacePos, race.SessionData.Position);
            Assert.True(Singleton<MapData>.Instance.Grid.IsEmpty(from, 0, 0));
            Assert.False(Singleton<MapData>.Instance.Grid.IsEmpty(race.SessionData.Position, 0, 0));

            // A move onto the cell it stands on (a second drag sent before the first came back)
            // keeps that cell taken.
            MvcSignalData move = new MvcSignalData { Lid = Singleton<GameData>.Instance.MyId, RaceId = race.SessionData.Id };
            move.Position = Singleton<MapData>.Instance.Grid.GetNode(race.SessionData.OriginRacePos).Position;
            int frame = Singleton<BattleData>.Instance.FrameCount;
            Singleton<MonsterSignal>.Instance.RaceMoveSignal.Dispatch(move);
            GameRun.Until(() => Singleton<BattleData>.Instance.FrameCount > frame + 30);
            Assert.False(Singleton<MapData>.Instance.Grid.IsEmpty(race.SessionData.Position, 0, 0));
            GameRun.Quit();
        }

        /// <summary>
        /// The formation shop's offers are bought for energy and added once the server
        /// echoes them; with the three slots full, a bought formation replaces the slot of its kind.
        /// </summary>
        [Fact]
        public void FormationBuffsAreBoughtForEnergyAndReplaceTheirKindWhenTheSlotsAreFull()
        {
            StartBattle("j17");
            string view = "UIRoot/BottomUICanvas/BattleEntry/FormationView/OverLayer";
            PlayerSessionData self = Singleton<GameData>.Instance.SelfSession;
            // The bought offer moves to the shop's end: formations 1, 2, 3 for 6, 5 and 3.
            foreach (string energy in new[] { "24", "19", "16" })
            {
                PointerInput.Click(GameRun.Find("UIRoot/BottomUICanvas/BattleEntry/FormationView/OpenBtn"));
                PointerInput.Click(GameRun.Find(view + "/PurchaseView/BuffLeft/ItemBack"));
                GameRun.Until(() => GameRun.Text(Hud + "/Cost/Energy/Value") == energy);
                GameRun.Until(() => GameRun.Find(view + "/GetFormation") == null);
            }
            Assert.Equal(new[] { 1, 2, 3 }, self.formationManager.GetFormationData().Select(f => f.formationID));

            PointerInput.Click(GameRun.Find("UIRoot/BottomUICanvas/BattleEntry/FormationView/OpenBtn"));
            PointerInput.Click(GameRun.Find(view + "/PurchaseView/BuffLeft/ItemBack"));
            Assert.Null(GameRun.Find(view + "/ChangeFormationBuff/CurBuffSec/ChangeBtn"));
            PointerInput.Click(GameRun.Find(view + "/ChangeFormationBuff/CurBuffFir/ChangeBtn"));
            GameRun.Until(() => GameRun.Text(Hud + "/Cost/Energy/Value") == "10");
            Assert.Equal(3, self.formationManager.GetFormationData().Count);
            GameRun.Quit();
        }

        /// <summary>
        /// A magic card dropped on the enemy's side casts there once the server echoes it:
        /// the spell hurts the enemy tower under it and mana is spent; without mana the tip shows.
        /// </summary>
        [Fact]
        public void AMagicCardDroppedOnTheEnemySideHitsThereAndSpendsMana()
        {
            StartBattle("j16");
            string card = Hud + "/Magic/BattleMagicCard(Clone)";
            GameRun.Until(() => GameRun.Find(card) != null);
            MonsterSession tower = Singleton<BattleData>.Instance.MonsterDic.Values.First(m => m.SessionData.ConfigData.TypeId == 29998 && m.SessionData.Camp != Singleton<GameData>.Instance.SelfSession.Camp);
            DragCard(card, tower.SessionData.Position);
            GameRun.Until(() => GameRun.Text(Hud + "/Cost/PsychicForce/Value") == "6");
            // The meteor: 3 times the magic tower's attack of 30.
            GameRun.Until(() => tower.SessionData.Hp < tower.SessionData.FullHp);
            Assert.Equal(tower.SessionData.FullHp - 90, tower.SessionData.Hp);
            DragCard(card, tower.SessionData.Position);
            GameRun.Until(() => GameRun.Text(Hud + "/Cost/PsychicForce/Value") == "2");
            DragCard(card, tower.SessionData.Position);
            Assert.Equal("精神力不足", GameRun.Text(Hud + "/TipEvent"));
            GameRun.Quit();
        }

        /// <summary>
        /// With the fifth starting deck, a race 2 building produces the atomic bomb at the
        /// round end; its level-up button builds it in two paid stages under a countdown, and its
        /// fire button launches it at the enemy's back, where it hurts the king tower.
        /// </summary>
        [Fact]
        public void TheAtomicBombBuildsFromItsButtonInTwoStagesAndFires()
        {
            const string ready = "UIRoot/BottomUICanvas/PrewarReadyEntry/PrewarReadyView/";
            GameRun.Boot("j18");
            GameRun.AtMainScreen();
            Singleton<ContextManager>.Instance.OpenNoCanvasUI<PrewarReadyEntry>();
            Singleton<ContextManager>.Instance.Close<MainEntry>(true);
            GameRun.Until(() => GameRun.Find("UIRoot/BottomUICanvas/PrewarReadyEntry") != null);
            foreach (string command in new[] { "wait 0.2", "click " + ready + "LeftMiddle/PageButtons/Page5", "wait 0.5", "click " + ready + "Bottom/OneByOneBtn" })
            {
                CellWar.Host.Program.Run(command);
            }
            GameRun.Until(() => Singleton<BattleData>.Instance.FrameCount > 10 && GameRun.Find(Hud + "/Races/Race_2") != null, 40f);

            DragCard(Hud + "/Races/Race_2", new Vector3(0f, 0f, -2.5f));
            GameRun.Until(() => Singleton<BattleData>.Instance.RaceDic.Count == 1);
            RaceSession race = Singleton<BattleData>.Instance.RaceDic.Values.Single();
            GameRun.Until(() => race.GetElement<GeneratorMonsterComponent>().IsDeployEnd);
            Touch(race.transform.position, race.transform.position);
            PointerInput.Click(GameRun.Find(Hud + "/Monsters/Monster_3"));
            GameRun.Until(() => Singleton<BattleData>.Instance.MonsterDic.Values.OfType<YuanZiDanSession>().Any(), 70f);
            YuanZiDanSession bomb = Singleton<BattleData>.Instance.MonsterDic.Values.OfType<YuanZiDanSession>().Single();
            string ui = "UIRoot/MiddleUICanvas/MonsterHighPriorityUIRoot/AtomicBombUI/";
            Func<string> timer = () => bomb.GetComponentInChildren<TextMesh>().text;
            // The fire key does nothing while the bomb is not built: its level-up button stays.
            GameRun.Until(() => GameRun.Find(ui + "Evolvo") != null);
            CellWar.Host.Program.Run("key J");
            CellWar.Host.Program.Run("wait 2");
            Assert.NotNull(GameRun.Find(ui + "Evolvo"));

            // Each stage: the button (its cost on it) sends action 6; the echo spends the energy
            // and the countdown runs down over the bomb until its stage is built.
            int energy = int.Parse(GameRun.Text(Hud + "/Cost/Energy/Value"));
            foreach ((string cost, string seconds, SessionStateType built) in new[] { ("4", "03", SessionStateType.AtomicBombFirstIdle), ("6", "05", SessionStateType.AtomicBombSecondIdle) })
            {
                GameRun.Until(() => GameRun.Find(ui + "Evolvo") != null);
                Assert.Equal((cost, seconds), (GameRun.Text(ui + "Evolvo/CostText"), timer()));
                PointerInput.Click(GameRun.Find(ui + "Evolvo"));
                energy -= int.Parse(cost);
                GameRun.Until(() => GameRun.Text(Hud + "/Cost/Energy/Value") == energy.ToString());
                GameRun.Until(() => timer() == "01");
                GameRun.Until(() => bomb.SessionData.SessionState == built);
            }

            // Built: the fire button replaces the level-up one; action 7 launches it at the enemy
            // king tower's side (5 times its attack of 100), and the spent bomb is removed.
            MonsterSession king = Singleton<BattleData>.Instance.MonsterDic.Values.Single(m => m.SessionData.ConfigData.TypeId == 29999 && m.SessionData.Camp != bomb.SessionData.Camp);
            Assert.Null(GameRun.Find(ui + "Evolvo"));
            PointerInput.Click(GameRun.Find(ui + "Go"));
            GameRun.Until(() => king.SessionData.Hp < king.SessionData.FullHp);
            Assert.Equal(king.SessionData.FullHp - 500, king.SessionData.Hp);
            GameRun.Until(() => !Singleton<BattleData>.Instance.MonsterDic.ContainsValue(bomb));
            GameRun.Quit();
        }

        /// <summary>
        /// The enemy king tower's death ends the fight; the settlement shows the win and the
        /// score from the server, the rank's score is the new one, and Close goes back to the main
        /// screen, from where the next match starts afresh.
        /// </summary>
        [Fact]
        public void TheEnemyKingTowersDeathWinsAndCloseReturnsToTheMainScreen()
        {
            StartBattle("j20");
            MonsterSession king = Singleton<BattleData>.Instance.MonsterDic.Values.Single(m => m.SessionData.ConfigData.TypeId == 29999 && m.SessionData.Camp != Singleton<GameData>.Instance.SelfSession.Camp);
            king.RemoveAllHp(null);
            string settlement = Hud + "/SettlementView";
            GameRun.Until(() => GameRun.Find(settlement + "/ResultInfo/ResultWin") != null);

            Assert.Null(GameRun.Find(settlement + "/ResultInfo/ResultLose"));
            Assert.Equal("<color=#f8c102>+30</color>", GameRun.Text(settlement + "/ResultInfo/ScoreImage/ResultScore"));
            // The rank update (5102) follows the settlement (4002), maybe in a later read.
            GameRun.Until(() => Singleton<GameData>.Instance.MyScore == 30);
            PointerInput.Click(GameRun.Find(settlement + "/CloseBtn"));
            GameRun.AtMainScreen();

            // A next match starts a fresh battle.
            Singleton<global::NetBusinessManager>.Instance.MatchType = global::NetBusinessManager.FightMatchType.MatchRequest;
            GameRun.Until(() => Singleton<BattleData>.Instance.FrameCount > 100 && GameRun.Find(Hud + "/Cost/Energy/Value") != null, 40f);
            Assert.Equal("30", GameRun.Text(Hud + "/Cost/Energy/Value"));
            GameRun.Quit();
        }

        /// <summary>
        /// The frames dropped while the battle starts (its lockstep is set up 3 s after the
        /// first frame) are asked for again from frame 1, played, and the backlog caught up.
        /// </summary>
        [Fact]
        public void TheFramesDroppedAtTheStartAreAskedForAgainAndPlayed()
        {
            List<MvcSignalData> asked = new List<MvcSignalData>();
            StartBattle("b3", asked.Add);
            GameRun.Until(() => FrameDataManager.Instance.FrameDataCount <= 1 && FrameDataManager.Instance.ProcessSpeed == 1);

            Assert.Equal(1, asked[0].Index);
            Assert.True(asked[0].Count > 0);
            Assert.True(FrameDataManager.Instance.PlayFrameIndex > asked[0].Count);
            GameRun.Quit();
        }

        /// <summary>
        /// The lockstep plays turns in order from 1, waits for a missing one and asks the server
        /// for it, drops played and repeated turns, and catches up faster as the backlog grows.
        /// </summary>
        [Fact]
        public void TurnsPlayInOrderAndAMissingOneIsAskedFor()
        {
            FrameDataManager frames = new FrameDataManager();
            frames.Initialize();
            List<MvcSignalData> asked = new List<MvcSignalData>();
            Singleton<PlayerSignal>.Instance.GetFrameData.AddListener(asked.Add);
            frames.AddOneFrame(3, new Queue<NetAction>());
            frames.AddOneFrame(2, new Queue<NetAction>());
            Assert.False(frames.HasFrameData);
            frames.ProcessLossFrame();
            Assert.Equal(new[] { 1, 2 }, new[] { asked.Single().Index, asked.Single().Count });

            frames.AddOneFrame(1, new Queue<NetAction>());
            frames.AddOneFrame(1, new Queue<NetAction>());
            for (int turn = 1; turn <= 3; turn++)
            {
                Assert.True(frames.HasFrameData);
                frames.UpdateFrameData();
            }
            frames.AddOneFrame(2, new Queue<NetAction>());
            Assert.Equal(4, frames.PlayFrameIndex);
            Assert.Equal(0, frames.FrameDataCount);

            int[] speeds = Enumerable.Range(4, 10).Select(i => { frames.AddOneFrame(i, new Queue<NetAction>()); return frames.ProcessSpeed; }).ToArray();
            Assert.Equal(new[] { 1, 1, 1, 1, 2, 2, 2, 2, 3, 3 }, speeds);

            // A turn that came before an earlier one stays queued when that one is played, so the
            // gap before it is what is asked for next.
            frames = new FrameDataManager();
            frames.Initialize();
            asked.Clear();
            foreach (int turn in new[] { 3, 1, 5 })
            {
                frames.AddOneFrame(turn, new Queue<NetAction>());
            }
            frames.UpdateFrameData();
            frames.ProcessLossFrame();
            Assert.Equal(new[] { 2, 1 }, new[] { asked.Single().Index, asked.Single().Count });
            Singleton<PlayerSignal>.Despose();
        }

        /// <summary>
        /// Boots as user, starts a 1v1 match as the match screen's 1V1 button does (the request,
        /// and the wait screen once the server takes it) and waits for the battle's HUD.
        /// </summary>
        private static void StartBattle(string user, Action<MvcSignalData> askForFrames = null)
        {
            GameRun.Boot(user);
            GameRun.AtMainScreen();
            if (askForFrames != null)
            {
                Singleton<PlayerSignal>.Instance.GetFrameData.AddListener(askForFrames);
            }
            Singleton<PlayerSignal>.Instance.ApplyMatchCallBack.AddListener(() => Singleton<ContextManager>.Instance.OpenNoCanvasUI<PrewarMatchEntry>(string.Empty, UISortType.BottomUI));
            Singleton<global::NetBusinessManager>.Instance.MatchType = global::NetBusinessManager.FightMatchType.MatchRequest;
            GameRun.Until(() => Singleton<BattleData>.Instance.FrameCount > 10 && GameRun.Find(Hud + "/Cost/Energy/Value") != null, 40f);
        }

        /// <summary>
        /// Starts a battle as user, drops the first race card on the own half and waits until the
        /// building it makes has deployed.
        /// </summary>
        private static RaceSession StartBattleWithADeployedRace(string user)
        {
            StartBattle(user);
            GameRun.Until(() => GameRun.Find(Hud + "/Races/Race_1") != null);
            DragCard(Hud + "/Races/Race_1", new Vector3(0f, 0f, -2.5f));
            GameRun.Until(() => Singleton<BattleData>.Instance.RaceDic.Count == 1);
            RaceSession race = Singleton<BattleData>.Instance.RaceDic.Values.Single();
            GameRun.Until(() => race.GetElement<GeneratorMonsterComponent>().IsDeployEnd);
            return race;
        }

        /// <summary>A finger touches the map at one point and slides to another (the host's touchdrag).</summary>
        private static void Touch(Vector3 world, Vector3 to)
        {
            Vector2 at = Camera.main.WorldToScreenPoint(world);
            Vector2 end = Camera.main.WorldToScreenPoint(to);
            CellWar.Host.Program.Run(FormattableString.Invariant($"touchdrag {at.x} {at.y} {end.x} {end.y}"));
        }

        /// <summary>A finger presses a card, drags it to a point of the map and lets go there (the host's dragto).</summary>
        private static void DragCard(string card, Vector3 world)
        {
            Vector2 at = Camera.main.WorldToScreenPoint(world);
            CellWar.Host.Program.Run(FormattableString.Invariant($"dragto {card} {at.x} {at.y}"));
        }
    }
}
