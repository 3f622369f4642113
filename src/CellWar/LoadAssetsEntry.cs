/*
 * Unity entry component that builds the loading context for itself in Awake.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class LoadAssetsEntry : ContextRoot
    {
        public LoadAssetsEntry()
        {
        }

        public void Awake()
        {
            context = new LoadAssetsContext(this);
        }
    }
}
