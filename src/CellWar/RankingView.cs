/*
 * Builds and refreshes the ranking screen. Awake finds the scene nodes, collects four row
 * templates, fills the list from GameData's ranking data and loads the player's own rank panel
 * from an asset bundle. Rows are pooled in m_rankingItemViews, reused on each refresh and hidden
 * when the list shrinks. The first three ranks use their own templates and positions, and later
 * ranks stack under the fourth template. The match button goes through CanEnterGame, which checks
 * the deck in use and sets m_isMatchBtnClick so that later clicks are ignored until the mediator
 * clears it.
 */
using System.Collections.Generic;
using BelriLix;
using ConfigData;
using MonoEngine;
using UnityEngine;
using UnityEngine.UI;

namespace CellWar
{
    public class RankingView : UIViewBase
    {
        #region 变量
        /// <summary>
        /// 个人排名消息
        /// </summary>
        private MyRankView m_myRankingView;

        /// <summary>
        /// 背景图
        /// </summary>
        private RectTransform m_background;

        /// <summary>
        /// 排名列表的根节点
        /// </summary>
        private Transform m_listRoot;

        /// <summary>
        /// 用来存储排名项预制体的引用
        /// </summary>
        private List<GameObject> m_prefabs = new List<GameObject>();

        /// <summary>
        /// Local positions for the templates, in the same order as m_prefabs. The fourth entry is
        /// rank 4's position, where the evenly spaced rows start.
        /// </summary>
        private List<Vector3> m_prefabsPos = new List<Vector3>();

        /// <summary>
        /// Vertical spacing between rows from rank 4 on. The content height formula in
        /// UpdateRankList uses the same 72.
        /// </summary>
        private readonly int m_yPosGap = 72;

        /// <summary>
        /// 用来存储已生成的排名项
        /// </summary>
        private List<RankingItemView> m_rankingItemViews = new List<RankingItemView>();

        private GameObject m_noListText;

        /// <summary>
        /// CanEnterGame sets this when a match request is allowed. The mediator clears it on the
        /// match callback or after a reconnect. While it is set, ClickOneByOne does nothing.
        /// </summary>
        private bool m_isMatchBtnClick;
        #endregion

        #region 自身属性
        public bool IsMatchBtnClick
        {
            get { return m_isMatchBtnClick; }
            set { m_isMatchBtnClick = value; }
        }
        #endregion

        #region 生命周期
        protected override void Awake()
        {
            base.Awake();
            //背景图
            m_background = transform.Find("BackGround").GetComponent<RectTransform>();
            m_background.sizeDelta = Singleton<ContextManager>.Instance.GameScreen;
            m_listRoot = transform.Find("Scroll View/Viewport/Content");
            m_noListText = transform.Find("NoListText").gameObject;
            //初始化排名项
            InitPrefab();
            UpdateRankList();
            //个人排名信息
            Transform myRankingRoot = transform.Find("MyRankingRoot");
            m_myRankingView = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/myranking", "MyRankingView", myRankingRoot).AddComponent<MyRankView>();
            m_myRankingView.SetRankingBtnFalse();
            //返回按钮
            EventTriggerListener.Get(transform.Find("ReturnBtn")).onClick = (GameObject a, UnityEngine.EventSystems.PointerEventData b) => { ReturnEvent(); };
            //匹配按钮
            EventTriggerListener.Get(transform.Find("OneByOneBtn")).onClick = (GameObject a, UnityEngine.EventSystems.PointerEventData b) => { ClickOneByOne(); };
        }
        #endregion

        #region 排名项相关接口
        /// <summary>
        /// Fewest monster plus magic cards the deck in use must hold before matching is allowed.
        /// </summary>
        public int maxCardCount = 6;
        
        private void InitPrefab()
        {
            m_prefabsPos.Add(new Vector3(-23, 0, 0));
            m_prefabsPos.Add(new Vector3(-3, -93, 0));
            m_prefabsPos.Add(new Vector3(23, -181, 0));
            m_prefabsPos.Add(new Vector3(0, -275, 0));
            // Looks up the children prefab/Rank1 to prefab/Rank4. m_prefabs[0..2] are the
            // top-three templates, and m_prefabs[3] is used for every later rank.
            for (int i = 1; i < 5; i++)
            {
                string name = "prefab/Rank" + i;
                m_prefabs.Add(transform.Find(name).gameObject);
            }
        }

        //更新我的排名信息
        public void UpdateMyRankInfo()
        {
            m_myRankingView.UpdateInfo();
        }

        //更新排名列表
        public void UpdateRankList()
        {
            // Index of the last pooled row, or -1 when there are none yet. Rows up to this index
            // are reused, and rows beyond it are created.
            int preNum = m_rankingItemViews.Count - 1;
            int curNum = Singleton<GameData>.Instance.rankingItemDatas.Count;

            if(curNum <= 0)
            {
                m_noListText.SetActive(true);
            }
            else
            {
                m_noListText.SetActive(false);
            }

            //遍历当前排名中的玩家，更新或生成新排名项
            for (int i = 0; i < curNum; i++)
            {
                RankingItemView item;
                //新排名项
                if(i > preNum)
                {
                    item = CreateItemView(i);
                    m_rankingItemViews.Add(item);
                }
                else
                {
                    item = m_rankingItemViews[i];
                }
                item.UpdateInfo(Singleton<GameData>.Instance.rankingItemDatas[i]);
                item.gameObject.SetActive(true);
                item.gameObject.name = "RankItem_" + (i + 1).ToString();
            }
            //多余的排名项隐藏
            for(int i = curNum; i < preNum + 1; i++)
            {
                m_rankingItemViews[i].gameObject.SetActive(false);
            }

            // Sets the scroll content height: rank 4 sits at y = -275, each further row is 72
            // lower, and 70 is added as margin. For 5 entries the height is 275 + 144 + 70 = 489.
            m_listRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 275 + 72 * (curNum - 3) + 70);
        }

        /// <summary>
        /// 生成新的排名项
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private RankingItemView CreateItemView(int index)
        {
            //前三个排名
            if(index < 3)
            {
                GameObject obj = Instantiate(m_prefabs[index]);
                obj.transform.SetParent(m_listRoot);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = m_prefabsPos[index];
                return obj.AddComponent<RankingItemView>();
            }
            //第四行以后
            else
            {
                GameObject obj = Instantiate(m_prefabs[3]);
                obj.transform.SetParent(m_listRoot);
                obj.transform.localScale = Vector3.one;
                Vector3 vec = m_prefabsPos[3];
                // Offsets each row from rank 4's position by the gap. Index 5 (rank 6) lands at y
                // = -275 - 2 * 72 = -419.
                vec.y -= ((index - 3) * m_yPosGap);
                obj.transform.localPosition = vec;
                return obj.AddComponent<RankingItemView>();
            }
        }
        #endregion

        #region 事件监听
        //返回按钮事件
        private void ReturnEvent()
        {
            Singleton<MusicManager>.Instance.PlayAudio("Audio_Ui_Out");
            Singleton<ContextManager>.Instance.Close<RankingEntry>(true);
        }

        private void ClickOneByOne()
        {
            Singleton<MusicManager>.Instance.PlayBGM("BGM_Matching");
            // Repeated clicks are ignored while a request is pending, but the matching music has
            // already started.
            if (m_isMatchBtnClick)
            {
                return;
            }
            if (CanEnterGame())
            {
                // Requests a match by setting the match type on the shared NetBusinessManager.
                Singleton<NetBusinessManager>.Instance.MatchType = NetBusinessManager.FightMatchType.MatchRequest;
            }
        }

        public bool CanEnterGame()
        {
            // Starts cleared, so a failed check leaves the button usable.
            m_isMatchBtnClick = false;
            List<CardGroupInfo> allCardGroupInfos = Singleton<GameData>.Instance.CardGroupList;
            int index = 0;
            // Takes the index field of the first group marked in use. If no group is marked, index
            // stays 0.
            for (int i = 0; i < allCardGroupInfos.Count; i++)
            {
                if (allCardGroupInfos[i].isUsing)
                {
                    index = allCardGroupInfos[i].index;
                    break;
                }
            }
            CardGroupInfo cgInfo = allCardGroupInfos[index];
            // With maxCardCount 6, a deck of 4 monsters and 1 magic card (5 cards) is refused, and
            // the card-shortage tip is dispatched.
            if (cgInfo.monsterIdList.Count + cgInfo.magicIdList.Count < maxCardCount)
            {
                Singleton<TipSignal>.Instance.DispatchIdSignal.Dispatch(TipId.CardNotEnough);
                return false;
            }
            m_isMatchBtnClick = true;
            return true;
        }
        #endregion
    }
}
