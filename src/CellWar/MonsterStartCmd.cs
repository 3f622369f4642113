/*
 * Creates a MonsterView object and parents it under the context view, keeping its local transform
 * values.
 */
using UnityEngine;
using strange.extensions.context.api;

namespace CellWar
{
    public class MonsterStartCmd : BelriLix.CmdBase
    {
        public override void Execute()
        {
            GameObject obj = new GameObject("MonsterView");
            obj.AddComponent<MonsterView>();
            obj.transform.SetParent(ContextView.transform, false);
        }

    }
}
