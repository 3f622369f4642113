/*
 * Loading screen with a fill bar and percentage text. InitProgress splits a load into a fixed
 * number of equal stages. Each UpdateProgress maps the current stage's cur/total into that stage's
 * slice of the bar. SetProgress writes the fill and text only when the value changes.
 */
using BelriLix;
using MonoEngine;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CellWar
{
    public class LoadAssetsView : UIViewBase
    {
        private RectTransform m_background;
        private EventTriggerBase m_helperTrigger;
        private Image m_progressImage;
        private Text m_progressText;
        private Text m_progressDesText;
        /// <summary>
        /// Number of equal stages the bar is divided into.
        /// </summary>
        private int m_progressCount;

        public LoadAssetsView()
        { 

        }
        protected override void Awake()
        {
            base.Awake();
            m_background = transform.Find("Background").GetComponent<RectTransform>();
            m_background.sizeDelta = Singleton<ContextManager>.Instance.GameScreen;
            m_helperTrigger = EventTriggerListener.Get(transform.Find("Helper"));
            m_helperTrigger.onClick = HelpOnClick;
            m_progressImage = transform.Find("Progress/ProgressImage").GetComponent<Image>();
            m_progressText = transform.Find("Progress/ProgressText").GetComponent<Text>();
            m_progressDesText = transform.Find("Progress/Text").GetComponent<Text>();
        }

        /// <summary>
        /// Total seen on the previous update; a different total marks the start of the next stage.
        /// </summary>
        private long m_preTotal;
        private int m_progressIndex;
        public void InitProgress(string str,int count)
        {
            // A null or empty description keeps the text already shown.
            if(!string.IsNullOrEmpty(str))
            {
                m_progressDesText.text = str;
            }
            m_progressCount = count;
            // Resetting these to -1 makes the first update move the stage index to 0 and lets
            // SetProgress apply its first value.
            m_preTotal = -1;
            preValue = -1;
            m_progressIndex = -1;
        }
        public void UpdateProgress(long cur,long total)
        {
            // Example with count 3: cur 100 of total 200 gives 0.5/3 ≈ 0.167 in stage 0 and shows
            // 16%. A later call with total 500 and cur 250 moves to stage 1 and gives 0.167 +
            // 0.333 = 0.5, showing 50%.
            float per = cur * 1.0f / total;
            per /= m_progressCount;
            // Only a change in total advances the stage, so two consecutive stages with equal
            // totals are counted as one.
            if (m_preTotal != total)
            {
                m_progressIndex++;
                m_preTotal = total;
            }
            per += 1.0f / m_progressCount * m_progressIndex;
            SetProgress(per);
        }

        private float preValue;
        private void SetProgress(float value)
        {
            if(preValue != value)
            {
                preValue = value;
                m_progressImage.fillAmount = value;
                // The cast truncates, so 0.999 shows as 99%.
                m_progressText.text = (int)(value * 100) + "%";
            }
        }

        private void HelpOnClick(GameObject go, PointerEventData eventData)
        {
        }
    }
}
