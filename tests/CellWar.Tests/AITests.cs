/*
 * Runs a real battle headlessly to check that small monsters choose between attacking and walking.
 * StartBattle copies the shipped config tables into a fresh temp tree and points the game's paths
 * there. It then sets up the singletons in a fixed order: bundles, pools and game data, then both
 * players, map and battle, then the physics and path worlds, then one magic tower per camp. The
 * test spawns monsters as the game does, feeds the lockstep fifteen empty turns, and records each
 * unit's next state per turn. Afterwards it releases the shared singletons and deletes the tree,
 * because later tests in the same process reuse them.
 */
using System.Collections.Generic;
using System.IO;
using BelriLix;
using ConfigData;
using SimpleAstar;
using SimplePhysics;
using UnityEngine;
using Xunit;

namespace CellWar.Tests
{
    public class AITests
    {
        /// <summary>
        /// Small eye monsters of both camps, run by the lockstep frames as the battle runs them:
        /// once born, AISystem ticks their NormalAI trees. The one born next to an enemy attacks
        /// it rather than move on; the one born out of reach walks towards it.
        /// </summary>
        [Fact]
        public void NormalAIPicksAttackOverMovement()
        {
            // A random folder name keeps each run's copied config apart from any other run's.
            string root = Path.Combine(Path.GetTempPath(), "cellwar-ai-" + Path.GetRandomFileName());
            BattleData battle = StartBattle(root);
            // Mine and theirs start 0.6 apart along z. The walker starts about 2.34 away from
            // theirs: the square root of 1.5² plus 1.8².
            MonsterSession mine = Spawn(20101, battle.PlayerDataList[1], new Vector3(0, 0, -0.3f));
            MonsterSession theirs = Spawn(20101, battle.PlayerDataList[2], new Vector3(0, 0, 0.3f));
            MonsterSession walker = Spawn(20101, battle.PlayerDataList[1], new Vector3(1.5f, 0, -1.5f));
            // Both positions get the same MapY added, so this distance is measured on the ground
            // plane alone.
            float reach = Vector3.Distance(walker.SessionData.Position, theirs.SessionData.Position);

            List<SessionStateType> mineNext = new List<SessionStateType>();
            List<SessionStateType> walkerNext = new List<SessionStateType>();
            for (int turn = 1; turn <= 15; turn++)
            {
                // Turns arrive in order, 1 to 15, each with an empty action queue, so the AI alone
                // decides what the units do.
                Singleton<FrameDataManager>.Instance.AddOneFrame(turn, new Queue<NetAction>());
                PlayerLoop.Frame(0.066f);
                // Plays the turn just queued.
                Singleton<LockStepManager>.Instance.Update();
                // States are sampled every turn, because an attack or walk may show only in some
                // turns and be gone by the last.
                mineNext.Add(mine.SessionData.NextState);
                walkerNext.Add(walker.SessionData.NextState);
            }

            Assert.Contains(SessionStateType.Attack, mineNext);
            Assert.DoesNotContain(SessionStateType.Walk, mineNext);
            // Same, not Equal: the target must be that very data object.
            Assert.Same(theirs.SessionData, mine.SessionData.AttackTargetData);
            Assert.True(theirs.SessionData.Hp < theirs.SessionData.FullHp);
            Assert.Contains(SessionStateType.Walk, walkerNext);
            Assert.True(Vector3.Distance(walker.SessionData.Position, theirs.SessionData.Position) < reach);

            // Released by hand because singletons outlive the test, and AssemblyInfo turns off
            // parallel runs for the same reason.
            battle.Release();
            Singleton<MapData>.Instance.Release();
            Singleton<GameData>.Instance.Release();
            Directory.Delete(root, true);
        }

        /// <summary>
        /// The battle as the scene starts it, with the shipped config, both players, the map's
        /// physics and path worlds and the two magic towers.
        /// </summary>
        private static BattleData StartBattle(string root)
        {
            // Reset comes first so nothing left from an earlier test is still in the engine loop.
            PlayerLoop.Reset();
            // Tagged MainCamera so that Camera.main returns it.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // The shipped config, and a monster model with the one renderer the battle's materials need.
            string bundles = Path.Combine(root, "Resource", "Assets", "AssetBundle", "Standalone");
            Directory.CreateDirectory(Path.Combine(bundles, "config"));
            Directory.CreateDirectory(Path.Combine(bundles, "prefab", "monster"));
            foreach (string table in Directory.GetFiles(Path.Combine(GameRun.Repo(), "src", "Resource", "Assets", "AssetBundle", "Standalone", "config")))
            {
                File.Copy(table, Path.Combine(bundles, "config", Path.GetFileName(table)));
            }
            // The file name matches config id 20101, the only monster the test spawns.
            File.WriteAllText(Path.Combine(bundles, "prefab", "monster", "Monster_20101.prefab"),
                "{ \"components\": [ { \"type\": \"CellWar.FlagHandleObject\", \"fields\": { \"Renders\": [ \"Body\" ] } } ], \"children\": [ { \"name\": \"Body\", \"components\": [ { \"type\": \"MeshRenderer\" } ] } ] }");
            Application.SetPaths(Path.Combine(root, "Game", "Assets"), Path.Combine(root, "save"), null);
            // Drops any BundleManager from an earlier test, so the fresh instance is set up
            // against this root.
            Singleton<BundleManager>.Despose();
            Singleton<BundleManager>.Instance.IsLoadInEditor = true;
            Singleton<BundleManager>.Instance.Init();
            PoolManager.Init();
            Singleton<GameData>.Instance.Initialize();

            BattleData battle = Singleton<BattleData>.Instance;
            GameData game = Singleton<GameData>.Instance;
            game.MyId = 1;
            // Player 1 is this client: host, in the My camp. Player 2 is the enemy guest. The keys
            // 1 and 2 are what the test reads back from PlayerDataList.
            game.SelfSession = new PlayerSessionData { Id = 1, Camp = CampType.My, TheHostGuestType = HostGuestType.Host };
            battle.PlayerDataList.Add(1, game.SelfSession);
            battle.PlayerDataList.Add(2, new PlayerSessionData { Id = 2, Camp = CampType.Enemy, TheHostGuestType = HostGuestType.Guest });
            // A fixed seed keeps the battle's random draws the same on every run.
            battle.RandomSeed = 7;
            Singleton<MapData>.Instance.Init();
            battle.Initialize();

            // Both worlds span -6 to 6 on x and z, which encloses every spawn point and the towers
            // at ±5.
            PhysicManager.Init(new Vector3(-6, 0, -6), new Vector3(6, 0, 6));
            Singleton<AstarPathManager>.Instance.InitFindPath(new GameObject("FindPathGrid"), new Vector3(-6, 0, -6), new Vector3(6, 0, 6));
            battle.MyMagicMonster = SpawnMagic(CampType.My, new Vector3(-5, 0, -5));
            battle.EnemyMagicMonster = SpawnMagic(CampType.Enemy, new Vector3(5, 0, 5));
            return battle;
        }

        /// <summary>
        /// A camp's magic tower, made as BattleSceneInit makes them.
        /// </summary>
        private static FaShuSession SpawnMagic(CampType camp, Vector3 pos)
        {
            BattleData battle = Singleton<BattleData>.Instance;
            // The tower's config comes from the battle's MainTowerMonsterId, not from a fixed id.
            MonsterSessionData data = new MonsterSessionData(Singleton<ConfigDataManager<MonsterConfigData>>.Instance.GetConfigData(battle.MainTowerMonsterId));
            data.Id = battle.GetMonsterNewId();
            data.Camp = camp;
            data.gameRound = battle.CurGameRounds;
            return EntitySessionFactory.CreateSession<FaShuSession>(data, "Town_Magic_" + data.Id, "MonsterRoot", pos, Vector3.zero);
        }

        /// <summary>
        /// A monster of the player's, made as RaceSystem makes them.
        /// </summary>
        private static MonsterSession Spawn(int configId, PlayerSessionData player, Vector3 pos)
        {
            MonsterSessionData data = new MonsterSessionData(Singleton<ConfigDataManager<MonsterConfigData>>.Instance.GetConfigData(configId));
            data.Camp = player.Camp;
            data.TheHostGuestType = player.TheHostGuestType;
            data.Id = Singleton<BattleData>.Instance.GetMonsterNewId();
            data.PlayerSession = player;
            // MapY is added so the unit stands at the map's height, not at y 0.
            data.Position = pos + new Vector3(0, Singleton<BattleData>.Instance.MapY, 0);
            data.gameRound = Singleton<BattleData>.Instance.CurGameRounds;
            // The factory picks the session type from the config's AttributeTypeEnum. The cast
            // throws InvalidCastException if that type is not a MonsterSession.
            return (MonsterSession)EntitySessionFactory.CreateSession(data.ConfigData.AttributeTypeEnum, data,
                "Monster_" + configId + "_" + data.Id, "MonsterRoot", data.Position, Vector3.zero);
        }
    }
}
