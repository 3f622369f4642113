/*
 * A serializable NetAction with no fields that keeps the base class's empty Execute.
 */
using UnityEngine;
using BelriLix;
using ConfigData;

namespace CellWar
{
    [System.Serializable]
    public class MonsterTogetherFightAction : NetAction
    {
        public MonsterTogetherFightAction()
        {
        }
    }
}
