/*
 * Empty server class, injected as a singleton by PrewarMatchContext.
 */
using UnityEngine;
using BelriLix;
using Network;
using cocosocket4unity;
using ConfigData;

namespace CellWar
{
    public class PrewarMatchServer : ServerBase
    {
    }
}
