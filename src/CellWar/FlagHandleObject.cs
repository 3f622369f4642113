/*
 * Holds two renderer lists set in the inspector, general and fight, for other code to use on a
 * flag object.
 */
namespace CellWar
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 处理战旗的小物件
    /// </summary>
    public class FlagHandleObject : MonoBehaviour
    {
        public List<Renderer> Renders;
        public List<Renderer> FightRenders;
    }
}
