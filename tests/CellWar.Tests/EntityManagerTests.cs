using BelriLix;
using SimpleECS;
using UnityEngine;
using Xunit;

namespace CellWar.Tests
{
    public class EntityManagerTests
    {
        /// <summary>
        /// A battle initializes the entity manager, spawns units with components and disposes it at
        /// the end without removing them; the next battle's groups must start empty.
        /// </summary>
        [Fact]
        public void EachBattleStartsWithEmptyGroups()
        {
            PlayerLoop.Reset();
            var manager = Singleton<EntityManager>.Instance;
            for (int battle = 0; battle < 2; ++battle)
            {
                manager.Initialize();
                Assert.Equal(0, Group<RenderComponent>.Instance.Count);

                var unit = new GameObject("Unit");
                unit.AddComponent<Entity>();
                manager.RegisterComponent<RenderComponent>(unit);
                Assert.Equal(1, Group<RenderComponent>.Instance.Count);

                manager.Dispose();
                PlayerLoop.Reset();
            }
        }
    }
}
