/*
 * Runs the main screen's top-left name label and a collapsible button row. Once rootView is set,
 * Init finds the child transforms, stores two x positions, shows the name and wires the click
 * handlers. SetPlayerName places the rename icon just after the rendered name and stretches the
 * rename button and its collider to cover both. The shrink button slides the ranking button
 * between the two stored positions, and the ranking button opens its view after a transition
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using MonoEngine;
using DG.Tweening;
using BelriLix;

namespace CellWar
{    
    public class MainFunctionView
    {
        /// <summary>
        /// Must be assigned before Init, which finds every child under it; OpenRankingView also
        /// runs its coroutine on it.
        /// </summary>
        public MainView rootView;

        Text m_playerName;
        Transform m_reNameBtnImage;
        Transform m_reNameBtn;
        Transform m_shrinkBtn;
        Transform m_rankingBtn;
        bool m_isShrink;
        /// <summary>
        /// Ranking button's x as found at Init, restored when the row expands.
        /// </summary>
        float m_oldRankBtnX;
        /// <summary>
        /// Collapsed target for the ranking button: the shrink button's own x, so the ranking
        /// button slides onto it.
        /// </summary>
        float m_rankBtnShinkX;

        public MainFunctionView()
        {

        }

        public void Init()
        {
            m_playerName = rootView.transform.Find("TopLeft/PlayerName").GetComponent<Text>();
            m_reNameBtn = rootView.transform.Find("TopLeft/ReNameBtn");
            m_reNameBtnImage = rootView.transform.Find("TopLeft/ReNameBtnImage");
            m_shrinkBtn = rootView.transform.Find("Buttons/ShrinkBtn");
            m_rankingBtn = rootView.transform.Find("Buttons/RankingBtn");
            m_oldRankBtnX = m_rankingBtn.localPosition.x;
            m_rankBtnShinkX = m_shrinkBtn.localPosition.x;

            SetPlayerName();

            EventTriggerListener.Get(m_reNameBtn).onClick += (a, b) => OpenReNameView();
            EventTriggerListener.Get(m_shrinkBtn).onClick += (a,b) =>  ClickShrinkBtn();
            EventTriggerListener.Get(m_rankingBtn).onClick += (a, b) => OpenRankingView();
        }

        public void SetPlayerName()
        {
            // Lets a call made before Init do nothing.
            if (m_playerName == null)
            {
                return;
            }

            m_playerName.text = GameData.Instance.SelfSession.Name;

            // Uses the rendered text width, so the icon follows names of any length; e.g. label x
            // 100 with width 200 puts the icon at 307.
            float nameBtnPosX = m_playerName.transform.localPosition.x + (float)m_playerName.preferredWidth + 7f;
            m_reNameBtnImage.localPosition = new Vector3(nameBtnPosX, m_reNameBtnImage.localPosition.y, m_reNameBtnImage.localPosition.z);


            // Continuing the example, the width is 357 and the button's height is fixed at 96.
            float reNameBtnWidth = nameBtnPosX + (50f);

            m_reNameBtn.GetComponent<RectTransform>().sizeDelta = new Vector2(reNameBtnWidth, 96f);

            var collider = m_reNameBtn.GetComponent<BoxCollider>();
            if (collider == null)
            {
                collider = m_reNameBtn.gameObject.AddComponent<BoxCollider>();
            }
            collider.size = new Vector3(reNameBtnWidth, 96, 1);
            // A center at half the width makes the box run from the button's local origin to
            // reneameBtnWidth.
            collider.center = new Vector3(reNameBtnWidth / 2, 0, 0);
            collider.enabled = false;
            collider.enabled = true;
        }

        void OpenReNameView()
        {
            MusicManager.Instance.PlayAudio("Audio_UI_Click");
            ContextManager.Instance.OpenNoCanvasUI<ReNameEntry>(string.Empty, UISortType.BottomUI);
        }

        void ClickShrinkBtn()
        {
            MusicManager.Instance.PlayAudio("Audio_UI_Click");
            // Chooses the tweens from the state before the flip; a -1 x scale mirrors the shrink
            // button while collapsed.
            if (m_isShrink)
            {
                m_shrinkBtn.DOScaleX(1, 0.3f);
                m_rankingBtn.DOLocalMoveX(m_oldRankBtnX, 0.3f);
            }
            else
            {
                m_shrinkBtn.DOScaleX(-1, 0.3f);
                m_rankingBtn.DOLocalMoveX(m_rankBtnShinkX, 0.3f);
            }

            // Flipped at once, so a click during a 0.3 s tween starts the opposite tweens.
            m_isShrink = !m_isShrink;
        }

        void OpenRankingView()
        {
            GameObject changeScene = LoadBundlePrefabTool.Instance.LoadPrefabGameObject("prefab/changescene", "ChangeScene1", ContextManager.Instance.BottomUICanvas);
            changeScene.transform.localPosition = new Vector3(0f, 0f, -5f);
            ChangeSceneAniEvent aniEvent = changeScene.AddComponent<ChangeSceneAniEvent>() as ChangeSceneAniEvent;
            MusicManager.Instance.PlayAudio("Audio_Ui_In");

            // The ranking UI opens only in the callback given to ChangeEvent; this class is not a
            // MonoBehaviour, so rootView runs the coroutine.
            rootView.StartCoroutine(aniEvent.ChangeEvent(() =>
            {
                ContextManager.Instance.OpenNoCanvasUI<RankingEntry>(string.Empty, UISortType.BottomUI);
            }));
        }
    }
}
