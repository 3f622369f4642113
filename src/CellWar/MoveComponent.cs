/*
 * ECS component type with no fields or methods of its own.
 */
using SimpleECS;
using UnityEngine;

namespace CellWar
{
    public class MoveComponent : EntityComponent<MoveComponent>
    {
    }
}
