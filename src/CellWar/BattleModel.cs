/*
 * Declares an empty battle model class that holds no state and defines no members.
 */
using BelriLix;
using ConfigData;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using UnityEngine;

namespace CellWar
{
    public class BattleModel
    {




    }

}
