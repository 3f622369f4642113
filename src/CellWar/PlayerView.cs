/*
 * Unity view for the player context with no behaviour of its own; Awake and Start only defer to
 * ViewBase.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BelriLix;
using cocosocket4unity;
using Network;

namespace CellWar
{
    public class PlayerView : ViewBase
    {
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
        }
    }
}
