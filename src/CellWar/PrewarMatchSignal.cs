/*
 * Empty signal holder; PrewarMatchContext binds its global instance for injection.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using BelriLix;

namespace CellWar
{
    public class PrewarMatchSignal : Singleton<PrewarMatchSignal>
    {

    }
}
