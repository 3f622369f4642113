/*
 * On context start, creates a GameObject with TipView under the context root. Passing false keeps
 * its local transform rather than its world one.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class TipStartCmd : CmdBase
    {
        public override void Execute()
        {
            base.Execute();
            GameObject obj = new GameObject("TipView");
            obj.AddComponent<TipView>();
            obj.transform.SetParent(ContextView.transform, false);
        }
    }
}
