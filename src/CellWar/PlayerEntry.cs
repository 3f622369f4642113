/*
 * Scene entry point that creates a PlayerContext in Awake, passing this component as the context
 * view.
 */
using BelriLix;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;

namespace CellWar
{
    public class PlayerEntry : ContextRoot
    {
        void Awake()
        {
            context = new PlayerContext(this);
        }
    }
}
