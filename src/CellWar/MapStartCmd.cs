/*
 * On context start, creates an empty "Map" object under the context view and adds MapView to it,
 * which MapContext mediates. It then instantiates the DisplayLayer prefab at the scene root.
 */
using UnityEngine;

namespace CellWar
{
    public class MapStartCmd : BelriLix.CmdBase
    {
        public MapStartCmd()
        {
        }

        public override void Execute()
        {
            base.Execute();
            GameObject Map = new GameObject("Map");
            Map.transform.SetParent(this.ContextView.transform, false);
            Map.AddComponent<MapView>();

            GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Map/DisplayLayer"));
        }
    }
}
