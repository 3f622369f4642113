using BelriLix;
using SimpleECS;
using UnityEngine;
using Xunit;

namespace CellWar.Tests
{
    public class BattleDataTests
    {
        /// <summary>
        /// Two battles in a row as the battle scene runs them: the room entry lists the player,
        /// BattleData.Initialize registers the systems, units join their groups, and Release ends
        /// the battle with the units still standing; the next battle's groups must start empty.
        /// </summary>
        [Fact]
        public void EachBattleStartsWithEmptyGroups()
        {
            PlayerLoop.Reset();
            BattleData battle = Singleton<BattleData>.Instance;
            for (int round = 0; round < 2; ++round)
            {
                battle.PlayerDataList.Add(Singleton<GameData>.Instance.MyId, new PlayerSessionData { Id = Singleton<GameData>.Instance.MyId });
                battle.Initialize();
                Assert.Equal(0, Group<AIComponent>.Instance.Count);
                Assert.Equal(0, Group<SkillComponent>.Instance.Count);
                Assert.NotNull(Singleton<EntityManager>.Instance.GetSystem<AISystem>());

                GameObject unit = new GameObject("Unit");
                unit.AddComponent<Entity>();
                Singleton<EntityManager>.Instance.RegisterComponent<AIComponent>(unit).IsStop = true;
                Singleton<EntityManager>.Instance.RegisterComponent<SkillComponent>(unit);
                Assert.Equal(1, Group<AIComponent>.Instance.Count);

                battle.Release();
                Assert.Null(Singleton<EntityManager>.Instance.GetSystem<AISystem>());
            }
            PlayerLoop.Reset();
        }
    }
}
