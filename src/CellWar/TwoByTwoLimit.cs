/*
 * Placement limit using only the base rectangle clamping; MoveMagicCtrl creates one.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class TwoByTwoLimit : BaseMapLimit
    {
        public TwoByTwoLimit()
        {
        }
    }
}
