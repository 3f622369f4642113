/*
 * Plain holder classes that group the transforms, images, texts and EventTriggerListener buttons
 * for race filter entries, race title entries and card-library page buttons on the pre-war
 * selection screen.
 */
using UnityEngine;
using UnityEngine.UI;
using MonoEngine;

namespace CellWar
{
    /// <summary>
    /// 种类筛选的基本数据
    /// </summary>
    public class FilterRaceData
    {
        public Transform tran;
        public Image dark;

        public Transform selectTran;
        public Image select;

        public EventTriggerListener btn;
    }

    /// <summary>
    /// 标题的种类数据
    /// </summary>
    public class TitleRaceData
    {
        public RectTransform tran;
        public int id;
        public Image background;
        public Transform mask;
        public Text raceText;
        public Text explain;
    }

    /// <summary>
    /// 卡牌库底部按钮的数据
    /// </summary>
    public class PageBtnData
    {
        public int page;
        public Transform tran;
        public EventTriggerListener btn;

        public Transform darkTran;
        public Transform selectTran;
    }
}
