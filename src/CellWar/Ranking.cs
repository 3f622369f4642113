/*
 * Makes tranRoot's BackGround child a button that runs the SwitchViewAniTool close and reshow
 * animations on click; tranRoot must be set before Init.
 */
using UnityEngine;
using MonoEngine;
using UnityEngine.EventSystems;
namespace CellWar
{
    public class Ranking
    {
        public Transform tranRoot;
        EventTriggerListener closeBtn;
        public void Init()
        {
            closeBtn = EventTriggerListener.Get(tranRoot.Find("BackGround"));
            closeBtn.onClick = (GameObject a, PointerEventData b) =>
            {
                SwitchViewAniTool.ClosePerAni();
                SwitchViewAniTool.ReShowShrAni();
                SwitchViewAniTool.ReShowShrAni();
            };
        }
    }
}
