/*
 * Tracks where a dragged race preview points on the grid and whether that cell can take it. Init
 * must run first. It copies the view's corners, side and dividing line, loads the switch particle
 * and sets two limits over the same corners. JudgeAccuratePoint moves the UI card and the 3D
 * preview and shows the card only on the player's own side of the line. It plays the particle once
 * per crossing and updates node and cacheEmpty, which MapView reads on drop. ReJudgeAccuratePoint
 * only moves a built race's position to the limited cell.
 */
using BelriLix;
using UnityEngine;
using UnityEngine.UI;

namespace CellWar
{
    public class MoveRaceCtrl
    {
        IMapLimit creatRaceLimit;
        IMapLimit removeRaceLimit;

        MapData mapData = Singleton<MapData>.Instance;

        //记录上一帧是否为空
        private bool isEmpty = true;
        private Vector3 startPoint;
        private Vector3 endPoint;
        private bool isHost;
        private float changeLine;
        public Transform raceTran;
        public Transform raceDisTran;
        public Transform raceMaskTran;
        public Image raceImage;
        public PanelRaceData raceData;

        ParticleSystem raceSwitchParticle;

        /// <summary>
        /// True only when the card is hidden past the dividing line and the cell under it is empty;
        /// MapView creates the race only then.
        /// </summary>
        public bool cacheEmpty;

        public MapNode node;
        Vector3 vct;

        /// <summary>
        /// Height added when lifting a moved race above its cell.
        /// </summary>
        float moveHigh = .5f;
        public void Init(MapView view)
        {
            startPoint = view.startPoint;
            endPoint = view.endPoint;
            isHost = view.isHost;
            changeLine = view.changeLine;
            raceSwitchParticle = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/battle", "UI_xiaosan1").GetComponent<ParticleSystem>();
            raceSwitchParticle.gameObject.SetActive(false);
            raceSwitchParticle.Stop();

            creatRaceLimit = new BaseMapLimit();
            removeRaceLimit = new BaseMapLimit();
            creatRaceLimit.SetLimitPoint(view.startPoint, view.endPoint);
            removeRaceLimit.SetLimitPoint(view.startPoint, view.endPoint);
        }

        /// <summary>
        /// Armed while the card is shown, so the particle plays once on the first call after the
        /// card hides, then waits for the card to show again.
        /// </summary>
        bool parTime;
        bool showRaceImage;
        //创建位置判断
        public void JudgeAccuratePoint(Vector3 hitPos)
        {
            //计算屏幕位置
            raceData.tran.localPosition = UICommonTool.WorldToScreenPoint(hitPos, Camera.main);
            raceSwitchParticle.transform.position = raceData.tran.position;
            //判断鼠标点是否过界
            if (isHost)
            {
                // Host keeps the card while the hit is right of the line: with a line at 6.5, hit
                // x 7 shows the card and x 6 hides it and targets the grid.
                showRaceImage = hitPos.x > changeLine;
            }
            else
            {
                showRaceImage = hitPos.x < changeLine;
            }
            raceData.tran.gameObject.SetActive(showRaceImage);
            if (!showRaceImage)
            {
                if (parTime)
                {
                    parTime = false;

                    raceSwitchParticle.gameObject.SetActive(true);

                    raceSwitchParticle.Play();
                }
            }
            else
            {
                parTime = true;
            }
            // The node is looked up even while the card shows, so MapView always has a current
            // cell.
            node = creatRaceLimit.GetMapNode(hitPos);
            if (showRaceImage)
            {
                // While the card shows, the preview follows the raw hit and cacheEmpty is forced
                // false, so a drop there creates nothing.
                raceTran.localPosition = hitPos + new Vector3(0, Singleton<BattleData>.Instance.MapY, 0);
                cacheEmpty = false;
                raceMaskTran.gameObject.SetActive(!cacheEmpty);
                raceDisTran.gameObject.SetActive(cacheEmpty);
            }
            else
            {
                // Across the line, the preview snaps to the cell position.
                raceTran.localPosition = node.Position + new Vector3(0, Singleton<BattleData>.Instance.MapY, 0);
                GetAccuratePoint(node.Position);
            }
        }

        //重置位置判断
        public void ReJudgeAccuratePoint(Vector3 hitPos, int raceCountId)
        {
            node = removeRaceLimit.GetMapNode(hitPos);
            //记录上次的格子位置
            RaceSession data = Singleton<BattleData>.Instance.RaceDic[raceCountId];
            // Writes directly into the race's data, raised by moveHigh.
            data.Data.Position = node.Position + new Vector3(0, moveHigh, 0);
        }

        //判断是否放置过，重绘值 cacheEmpty = empty
        void GetAccuratePoint(Vector3 nodePos)
        {
            // Checks only the single cell at this position, with zero extra range.
            isEmpty = mapData.Grid.IsEmpty(nodePos, 0, 0);
            if (isEmpty != cacheEmpty)
            {
                cacheEmpty = isEmpty;
            }
            raceMaskTran.gameObject.SetActive(!cacheEmpty);
            raceDisTran.gameObject.SetActive(cacheEmpty);
        }

        void ReGetAccuratePoint(int raceCountId, Transform tran)
        {
        }
    }
}
