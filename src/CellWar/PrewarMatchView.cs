/*
 * Drives the matching screen shown while a match is searched for. Awake wires the cancel button
 * and background clicks, shows a first tip, starts the elapsed-time coroutine and takes the
 * animated tower out of a pool. The isCancelClick flag blocks repeated cancels until the mediator
 * clears it. MatchFightSuccess locks the screen and plays the death effect. OnDestroy returns the
 * tower to the pool and stops the timer if it still runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ConfigData;
using BelriLix;
using MonoEngine;
using DG.Tweening;

namespace CellWar
{
    public class PrewarMatchView : UIViewBase
    {
        RectTransform m_background;

        Text m_timerText;

        Text m_reminderText;
        Image m_cancelImage;
        EventTriggerListener m_cancelBtn;

        bool m_canTimer;

        ConfigDataManager<ReminderConfigData> reminderConfig;
        int m_reminderCount;

        int m_preIndex;

        private UnityStandardAssets.ImageEffects.BloomOptimized m_bloomOptimized;
        GameObject cube;
        Animator m_cubeAnim;
        Coroutine coroutine;

        GameObject m_idleEffect1;
        GameObject m_idleEffect2;
        GameObject m_deathEffect;

        /// <summary>
        /// Set on a cancel click or a successful match; while true, further cancel clicks do
        /// nothing.
        /// </summary>
        bool isCancelClick;

        protected override void Awake()
        {
            base.Awake();

            m_background = transform.Find("BackGround").GetComponent<RectTransform>();
            m_background.sizeDelta = Singleton<ContextManager>.Instance.GameScreen;
            m_timerText = transform.Find("Top/TimerText").GetComponent<Text>();

            m_reminderText = transform.Find("Bottom/Reminder/ReminderText").GetComponent<Text>();
            m_cancelImage = transform.Find("Bottom/CancelButton").GetComponent<Image>();
            m_cancelBtn = EventTriggerListener.Get(m_cancelImage.gameObject);
            m_cancelBtn.onClick = (GameObject a, UnityEngine.EventSystems.PointerEventData b) =>
                {
                    CancelOnClick();
                };

            Transform m_reminderPanel = transform.Find("BackGround");
            EventTriggerBase.Get(m_reminderPanel).onClick = (GameObject a, UnityEngine.EventSystems.PointerEventData b) =>
                {
                    ReminderOnClick();
                };

            reminderConfig = Singleton<ConfigDataManager<ReminderConfigData>>.Instance;
            // The count and the starting index must be set before UpdateReminder runs; -1 means no
            // tip has been shown yet.
            m_reminderCount = reminderConfig.configDataDic.Count;
            m_preIndex = -1;

            UpdateReminder();

            // Set before the coroutine starts, otherwise its loop would exit on the first check.
            m_canTimer = true;
            coroutine = StartCoroutine(TimeDown());

            CreateCube();
        }

        void CreateCube()
        {
            // The pool is created once with room for one tower; later screens reuse it.
            if (!PoolManager.Has("PrewarTower"))
                PoolManager.CreatePool("prefab/prewar", "PrewarTower", 1);
            cube = PoolManager.TakeOut("PrewarTower");
            cube.transform.position = new Vector3(0,0,10);
            // A reused tower keeps the bloom added the first time, so the settings below apply
            // only when it is first added.
            if (!PoolManager.HasComponent<UnityStandardAssets.ImageEffects.BloomOptimized>(cube))
            {
                m_bloomOptimized = PoolManager.AddComponent<UnityStandardAssets.ImageEffects.BloomOptimized>(cube);
                m_bloomOptimized.threshold = 0.12f;
                m_bloomOptimized.intensity = 0.79f;
                m_bloomOptimized.blurSize = 1.89f;
                m_bloomOptimized.fastBloomShader = Resources.Load<Shader>("Shader/MobileBloom");
            }
                
            m_cubeAnim = cube.transform.GetComponentInChildren<Animator>();

            m_idleEffect1 = TransformTool.Find(cube.transform, "IdleEffect1").gameObject;
            m_idleEffect2 = TransformTool.Find(cube.transform, "IdleEffect2").gameObject;
            m_deathEffect = TransformTool.Find(cube.transform, "DeathEffect").gameObject;

            // Resets the effects, since a pooled tower may come back with the death effect of an
            // earlier match still on.
            m_idleEffect1.SetActive(true);
            m_idleEffect2.SetActive(true);
            m_deathEffect.SetActive(false);
        }

        public bool IsCancelClick
        {
            get {
                return isCancelClick;
            }
            set {
                isCancelClick = value;
            }
        }

        void CancelOnClick()
        {
            if (isCancelClick) return;
            isCancelClick = true;
            Singleton<MainSignal>.Instance.CancleFight.Dispatch();
        }

        void ReminderOnClick()
        {
            UpdateReminder();
        }

        void UpdateReminder()
        {
            if (m_reminderCount <= 0)
            {
                Debug.LogError("小窍门提示的数量为0，请检查小窍门配置");
                return;
            }
            int index;
            // With four or more tips, a random one is drawn and redrawn until it differs from the
            // last. With three or fewer, tips cycle in order; for example, with three the index
            // goes from -1 to 0, then 1, 2, 0.
            if (m_reminderCount > 3)
            {
                do
                {
                    index = GetRandomIndex(0, m_reminderCount);
                } while (m_preIndex == index);
            }
            else
            {
                index = Mathf.Clamp(((m_preIndex + 1) % m_reminderCount), 0, m_reminderCount-1);
            }

            m_preIndex = index;
            // Config entries are keyed from 1, so index 0 reads entry 1.
            m_reminderText.text = reminderConfig.GetConfigData(index + 1).Dec;
        }

        int GetRandomIndex(int min, int max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        IEnumerator TimeDown()
        {
            // Starting at -1 makes the first frame show 00:00; after that the text changes only
            // when the whole second changes.
            var timeCount = -1;
            var timer = 0.0f;
            while (m_canTimer)
            {
                timer += Time.deltaTime;

                if (timeCount != (int)timer)
                {
                    timeCount = (int)timer;
                    UpdateTimer(timeCount);
                }
                yield return new WaitForEndOfFrame();
            }
        }

        void UpdateTimer(int second)
        {
            // Example: 75 seconds gives 01:15; minutes are not capped, so 6000 seconds gives
            // 100:00.
            var minute = second / 60;
            second %= 60;
            string minuteStr = minute < 10 ? "0" + minute : minute.ToString();
            string secondStr = second < 10 ? "0" + second : second.ToString();
            m_timerText.text = minuteStr + ":" + secondStr;
        }

        public void MatchingSuccess()
        {
            m_canTimer = false;

            StopCoroutine(coroutine);
        }

        /// <summary>
        /// Locks cancelling and removes the click handler. It then fades the button and its label
        /// over half a second and hides the button when the fade completes.
        /// </summary>
        public void MatchFightSuccess()
        {
            isCancelClick = true;
            m_cubeAnim.SetTrigger("Death");
            m_deathEffect.SetActive(true);
            m_idleEffect1.SetActive(false);
            m_idleEffect2.SetActive(false);

            m_cancelBtn.onClick = null;

            m_cancelImage.DOFade(0.0f, 0.5f).OnComplete(()=> {
                m_cancelImage.gameObject.SetActive(false);
            });

            m_cancelImage.transform.GetChild(0).GetComponent<Text>().DOFade(0.0f, 0.5f);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            PoolManager.TakeIn(cube);
            // MatchingSuccess may already have stopped the coroutine and cleared the flag, so the
            // coroutine is stopped here only when it is still running.
            if (m_canTimer)
            {
                m_canTimer = false;
                StopCoroutine(coroutine);
            }
        }
    }
}
