/*
 * Scene entry point that creates a MonsterContext in Awake, passing this component as the context
 * view.
 */
using BelriLix;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;
namespace CellWar
{
    public class MonsterEntry : ContextRoot
    {
        void Awake()
        {
            context = new MonsterContext(this);
        }
    }
}
