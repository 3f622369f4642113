/*
 * Empty model type that the selection context binds as a singleton.
 */
using BelriLix;
using ConfigData;
using UnityEngine;

namespace CellWar
{
    public class PrewarSelectModel : ModelBase
    {
    }
}
