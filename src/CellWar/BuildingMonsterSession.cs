/*
 * Monster session subclass that adds no behavior of its own.
 */
namespace CellWar
{
    using UnityEngine;

    public class BuildingMonsterSession : MonsterSession
    {
        public BuildingMonsterSession()
        {
        }
    }
}
