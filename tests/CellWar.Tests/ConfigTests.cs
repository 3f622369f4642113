using System.Globalization;
using System.IO;
using BelriLix;
using ConfigData;
using UnityEngine;
using Xunit;

namespace CellWar.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// As the boot runs it: the bundles from the editor folder, then GameData.Initialize loads
        /// every shipped table and fills the fields the battle reads but no row holds as such; on a
        /// machine whose locale writes a decimal comma, the tables' dotted numbers read the same.
        /// </summary>
        [Fact]
        public void InitializeFillsTheBattleRowsFromTheShippedTables()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                BootAndLoadTheTables();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        private static void BootAndLoadTheTables()
        {
            PlayerLoop.Reset();
            Application.SetPaths(Path.Combine(GameRun.Repo(), "src", "Game", "Assets"), Path.Combine(Path.GetTempPath(), "cellwar-config"), null);
            Singleton<BundleManager>.Despose();
            Singleton<BundleManager>.Instance.IsLoadInEditor = true;
            Singleton<BundleManager>.Instance.Init();
            Singleton<GameData>.Instance.Initialize();

            MonsterConfigData monster = Singleton<ConfigDataManager<MonsterConfigData>>.Instance.GetConfigData(20101);
            Assert.Equal(15, monster.AnimationsEndFrames["Base Layer.Birth"]);
            Assert.Equal(30, monster.AnimationsEndFrames["Base Layer.Idle"]);
            Assert.Equal(new Vector3(-5.5f, 0, -5.5f), ConfigDataManager<MapConfigData>.Instance.GetConfigData(1).GridStartPosition);

            FormationConfigData line = Singleton<ConfigDataManager<FormationConfigData>>.Instance.GetFormationConfigData(1);
            Assert.Equal(new[] { 0, 2 }, line.arrangeList[1][2]);
            Assert.Equal(RaceSession.EBorder.Right | RaceSession.EBorder.Left, line.borders[1][1]);
            Assert.Equal(6, Singleton<GameData>.Instance.GameRoundTimeList.Count);
            Assert.Equal(6, Singleton<BattleData>.Instance.KingStageRound);
            Assert.Equal(3, Singleton<BattleData>.Instance.formationBuffDatas[2].buffID);

            // A body size with no effect of its own gives null, so the callers fall back to 0.38.
            ConfigDataManager<BuffConfigData> buffs = Singleton<ConfigDataManager<BuffConfigData>>.Instance;
            Assert.Equal(0.6f, buffs.GetBuffFxInfo(1, 0.22f).scale);
            Assert.Null(buffs.GetBuffFxInfo(1, 0.54f));
            Assert.Equal("FX_FormationBuff_1", buffs.GetBuffFxInfo(1, 0.38f).assetName);
            Assert.Null(buffs.GetBuffFxInfo(0, 0.38f));
            Assert.Equal(1.8f, SkillManager.Instance.GetConfigData(700103).AttackDistance);
            Singleton<GameData>.Instance.Release();
        }
    }
}
