/*
 * Builds the local player's placement area and handles dragging a race card onto the grid. InitMap
 * must run before any gesture handler. It loads the highlight mask, clears grid obstacles,
 * computes the host/guest dividing line and placement corners, creates a MoveRaceCtrl and attaches
 * a pooled preview card to it. A placement runs in three steps. Click down remembers the id and
 * shows the mask. Drag or touch down builds the preview through RaceCreate on the first call, then
 * raycasts each call. Click up sends a create request if the target cell is empty and energy
 * suffices, then returns the preview to the pool. Races already built are moved with long press,
 * BuildedRaceDrag and BuildedRaceDragOver.
 */
using System.Collections.Generic;
using BelriLix;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using ConfigData;

namespace CellWar
{
    public class MapView : ViewBase
    {
        /// <summary>
        /// Shared map grid singleton, captured when the view is constructed.
        /// </summary>
        MapData mapData = Singleton<MapData>.Instance;
        public MapConfigData mapConfig;
        GameObject maskObj;
        /// <summary>
        /// Mask placement: y sits just above the ground and z is offset from the host edge; the
        /// guest mirrors z across the map axis.
        /// </summary>
        Vector3 maskPos = new Vector3(0, 0.01f, 0);
        float maskPosZ = 4.6f;
        Vector3 maskRos = new Vector3(270, 0, 0);
        Vector3 maskScale = new Vector3(14, 19.2f, 1);

        int AzimuthCount = 4;

        /// <summary>
        /// Both are set to half a node width in InitMap; raceDisX widens the placement end point in
        /// SetPlacePoint.
        /// </summary>
        public float raceDisX;
        public float raceDisZ;
        /// <summary>
        /// World x of the boundary between the two sides; MoveRaceCtrl compares hit points against
        /// it.
        /// </summary>
        public float changeLine;
        public MoveRaceCtrl moveRaceCtrl;

        private int curSelectRaceId;
        /// <summary>
        /// True from the first drag or touch-down of a placement until click up, so RaceCreate runs
        /// once per placement.
        /// </summary>
        private bool raceCreated;
        /// <summary>
        /// Set on touch down so the next drag shows again the preview objects hidden at touch down.
        /// </summary>
        bool raceDisTime;
        private RaceConfigData raceConfig;
        Touch touch;
        Vector2 pos;
        private int moveRaceId;

        public void InitMap()
        {
            mapConfig = Singleton<ConfigDataManager<MapConfigData>>.Instance.GetConfigData(1);
            //加载地图mask
            maskObj = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/race", "hongkuang1");
            maskObj.name = "Mask";
            // Host and guest sit at opposite ends, so the mask position, dividing line and
            // placement corners all branch on this.
            bool isHost = Singleton<GameData>.Instance.SelfSession.TheHostGuestType == HostGuestType.Host;
            if (isHost)
            {
                maskObj.transform.localPosition = new Vector3(maskPos.x, maskPos.y, maskPosZ);
            }
            else
            {
                // Guest mask z is mirrored: with MapAxis 10 it becomes 20 - 4.6 = 15.4.
                maskObj.transform.localPosition = new Vector3(maskPos.x, maskPos.y, mapConfig.MapAxis * 2 - maskPosZ);
            }
            maskObj.transform.localEulerAngles = maskRos;
            maskObj.transform.localScale = maskScale;
            maskObj.SetActive(false);

            //清理障碍物
            mapData.Grid.SetClearMapState();

            //计算分界线
            if (isHost)
            {
                // Host line lies half a node past the node at the last x index; node x 6 with
                // NodeWidth 1 gives 6.5.
                changeLine = Singleton<MapData>.Instance.Grid.Nodes[mapConfig.XCount - 1, 0].Position.x + mapConfig.NodeWidth * .5f;
            }
            else
            {
                // Guest line lies half a node before the node at x index 0.
                changeLine = Singleton<MapData>.Instance.Grid.Nodes[0, 0].Position.x - mapConfig.NodeWidth * .5f;
            }
            raceDisX = raceDisZ = mapConfig.NodeWidth * .5f;


            //设置放置点
            SetPlacePoint(isHost);

            //初始化放置控制
            moveRaceCtrl = new MoveRaceCtrl();


            //创建预览物体
            PanelRaceData card = new PanelRaceData();
            // The card pool is created once with 3 instances and reused on later InitMap calls.
            if (!PoolManager.Has("BattleRaceCard"))
            {
                PoolManager.CreatePool("prefab/battle", "BattleRaceCard", 3);
            }
            GameObject raceCard = PoolManager.TakeOut("BattleRaceCard", Singleton<ContextManager>.Instance.BottomUICanvas);
            raceCard.transform.localScale = Vector3.one;
            card.tran = raceCard.transform;
            // These child paths must match the BattleRaceCard prefab; if a path is missing, Find
            // returns null and GetComponent then throws.
            card.image = card.tran.Find("Card/Image").GetComponent<Image>();
            card.cost = card.tran.Find("Card/CostImage/Value").GetComponent<Text>();
            card.name = card.tran.Find("Card/Name/Text").GetComponent<Text>();
            card.tran.Find("Card/Monsters").gameObject.SetActive(false);
            // The card stays hidden until a drag shows it.
            card.tran.gameObject.SetActive(false);
            moveRaceCtrl.raceData = card;
        }
        /// <summary>
        /// Only records the chosen race and shows the mask; the preview is built on the first drag
        /// or touch down.
        /// </summary>
        public void RaceClickDownEvent(int id)
        {
            curSelectRaceId = id;
            SetMask(true);
        }
        public void RaceDragEvent()
        {
            if (!raceCreated)
            {
                raceCreated = true;
                RaceCreate();
            }
            // After a touch down has hidden the preview, the first drag shows it again.
            if (raceDisTime)
            {
                raceDisTime = false;
                moveRaceCtrl.raceData.tran.gameObject.SetActive(true);
                moveRaceCtrl.raceTran.gameObject.SetActive(true);
            }
            RaceDragRayEvent();
        }

        public void RaceTouchDownEvent()
        {
            if (!raceCreated)
            {
                raceCreated = true;
                RaceCreate();
            }
            raceDisTime = true;
            RaceDragRayEvent();
            // Raycasts first so the controller places the objects, then hides them until the
            // finger moves.
            moveRaceCtrl.raceData.tran.gameObject.SetActive(false);
            moveRaceCtrl.raceTran.gameObject.SetActive(false);
        }

        void RaceDragRayEvent()
        {
            touch = Input.GetTouch(0);
            // The zero offset leaves the touch point unchanged for the ray.
            pos = touch.position + new Vector2(0, 0);
            Ray ray = Camera.main.ScreenPointToRay(pos);
            RaycastHit hit;
            int layerMask = 1 << LayerMask.NameToLayer("RaceDisplayArea");
            if (Physics.Raycast(ray, out hit, 200f, layerMask))
            {
                moveRaceCtrl.JudgeAccuratePoint(hit.point);
            }
        }
        public void RaceClickUpEvent()
        {
            if (raceCreated)
            {
                raceCreated = false;
                // Cost is looked up by race type; the dictionary indexer throws if that type has
                // no entry.
                int costValue = Singleton<GameData>.Instance.SelfSession.CurRaceCostDic[raceConfig.TypeId];
                //判断空置状态
                //是否可以创建 cache
                if (moveRaceCtrl.cacheEmpty)
                {
                    // cacheEmpty is true only when the last hit was across the dividing line onto
                    // an empty cell; otherwise nothing is requested.
                    if (Singleton<GameData>.Instance.SelfSession.CanCreateRace(costValue))
                    {
                        CreatRace();
                    }
                    else
                    {
                        // Shows the insufficient-energy tip instead of creating the race.
                        Singleton<BattleSignal>.Instance.EnergyTipSignal.Dispatch("能量不足");
                    }
                }
                // The pooled build preview is returned on every drop, whether or not a race was
                // requested.
                PoolManager.TakeIn(moveRaceCtrl.raceTran.gameObject);
                //预览物体
                moveRaceCtrl.raceData.tran.gameObject.SetActive(false);


                //删除笼罩的光效
                Singleton<MapSignal>.Instance.CreatPreviewSignal.Dispatch(false);
            }
            // Clearing the id and mask also runs when no drag happened.
            curSelectRaceId = 0;
            SetMask(false);
        }

        public void RaceLongClickUpEvent()
        {
            curSelectRaceId = 0;
            SetMask(false);
        }

        /// <summary>
        /// Re-initialises the controller from this view's corners each time a placement starts,
        /// then fills the card from the race config.
        /// </summary>
        void RaceCreate()
        {
            //创建控制
            moveRaceCtrl.Init(this);
            //取得种族配置
            raceConfig = Singleton<ConfigDataManager<RaceConfigData>>.Instance.GetConfigData(curSelectRaceId);
            //预览数据赋值
            moveRaceCtrl.raceData.image.sprite = Singleton<BundleManager>.Instance.LoadAsset<Sprite>("sprite/monster", raceConfig.Avatar1);
            moveRaceCtrl.raceData.cost.text = Singleton<GameData>.Instance.SelfSession.CurRaceCostDic[raceConfig.TypeId].ToString();
            moveRaceCtrl.raceData.name.text = raceConfig.Name;
            moveRaceCtrl.raceData.tran.SetAsLastSibling();
            // Build previews are pooled per race prefab under the suffixed name, two instances per
            // new pool.
            string name2 = raceConfig.RacePrefab + "_jianzao";
            if (!PoolManager.Has(name2))
            {
                PoolManager.CreatePool("prefab/race", name2, 2);
            }
            moveRaceCtrl.raceTran = PoolManager.TakeOut(name2).transform;
            moveRaceCtrl.raceTran.localScale = Vector3.one;
            moveRaceCtrl.raceDisTran = moveRaceCtrl.raceTran.Find("GameObject (1)");
            moveRaceCtrl.raceMaskTran = moveRaceCtrl.raceTran.Find("hongkuang1");


            // Converts the mouse position to canvas-centred coordinates; (600, 400) on a 1200x800
            // screen gives (0, 0).
            Vector3 buildPos = Input.mousePosition - new Vector3(Screen.width * .5f, Screen.height * .5f, 0);
            moveRaceCtrl.raceData.tran.localPosition = buildPos;
            moveRaceCtrl.raceTran.localPosition = buildPos;



            //生成粒子光效
            Singleton<MapSignal>.Instance.CreatPreviewSignal.Dispatch(true);
        }

        /// <summary>
        /// Remembers which built race a later drag or drag-over acts on.
        /// </summary>
        public void LongPressRaceEvent(int id)
        {
            moveRaceId = id;
        }
        public void BuildedRaceDragEvent()
        {
            touch = Input.GetTouch(0);
            pos = touch.position;
            Ray ray = Camera.main.ScreenPointToRay(pos);
            RaycastHit hit;
            int layerMask = 1 << LayerMask.NameToLayer("RaceDisplayArea");
            if (Physics.Raycast(ray, out hit, 200f, layerMask))
            {
                moveRaceCtrl.ReJudgeAccuratePoint(hit.point,moveRaceId);
            }
        }

        public void BuildedRaceDragOverEvent()
        {
            // node is the cell from the last BuildedRaceDrag raycast.
            bool onEmpty = mapData.Grid.IsEmpty(moveRaceCtrl.node);
            if (onEmpty)
            {
                // Empty target: request a move of the race to that cell.
                MvcSignalData data = new MvcSignalData();
                data.Lid = Singleton<GameData>.Instance.MyId;
                data.RaceId = moveRaceId;
                data.Position = moveRaceCtrl.node.Position;
                Singleton<MonsterSignal>.Instance.RaceMoveSignal.Dispatch(data);
            }
            else
            {
                // Occupied target: snap the race back to its original cell, raised by MapY.
                Singleton<BattleData>.Instance.RaceDic[moveRaceId].SessionData.Position =
                    Singleton<MapData>.Instance.Grid.GetNode(Singleton<BattleData>.Instance.RaceDic[moveRaceId].SessionData.OriginRacePos).Position + new Vector3(0, Singleton<BattleData>.Instance.MapY, 0);
            }
        }

        /// <summary>
        /// Requires InitMap to have run first, since maskObj is created there.
        /// </summary>
        public void SetMask(bool display)
        {
            maskObj.SetActive(display);
        }

        public void CreatRace()
        {
            //现实判定是否可以创建种族
            MvcSignalData data = new MvcSignalData();
            // Position is the cell picked by the last raycast; whether the race is created is
            // decided by the CreatRaceSignal handler.
            data.Lid = Singleton<GameData>.Instance.MyId;
            data.RaceId = curSelectRaceId;
            data.Position = moveRaceCtrl.node.Position;

            Singleton<MapSignal>.Instance.CreatRaceSignal.Dispatch(data);
        }
        public Vector3 startPoint;
        public Vector3 endPoint;
        public bool isHost;
        /// <summary>
        /// Host placement spans node [0,0] to [XCount-1, MaxPlaceNum]; the guest mirrors it from
        /// the far corner back MaxPlaceNum rows. Each end point is pushed half a node outward in x.
        /// For example, ZCount 20 and MaxPlaceNum 3 give guest rows 19 to 16.
        /// </summary>
        public void SetPlacePoint(bool isHost)
        {
            this.isHost = isHost;
            if (isHost)
            {
                Vector3 v1 = mapData.Grid.Nodes[0, 0].Position;
                Vector3 v2 = mapData.Grid.Nodes[mapData.ConfigData.XCount - 1, mapData.ConfigData.MaxPlaceNum].Position;
                startPoint = new Vector3(v1.x, 0, v1.z);
                endPoint = new Vector3(v2.x + raceDisX, 0, v2.z);
            }
            else
            {
                Vector3 v1 = mapData.Grid.Nodes[mapData.ConfigData.XCount - 1, mapData.ConfigData.ZCount - 1].Position;
                Vector3 v2 = mapData.Grid.Nodes[0, mapData.ConfigData.ZCount - mapData.ConfigData.MaxPlaceNum - 1].Position;
                startPoint = new Vector3(v1.x, 0, v1.z);
                endPoint = new Vector3(v2.x - raceDisX, 0, v2.z);
            }
        }
        /// <summary>
        /// Marks the cells found at the tower position, with zero extra range, as obstacles.
        /// </summary>
        public void SetTowerStateEvent(Vector3 pos, int towerId)
        {
            int iCount = 0;
            List<MapNode> nodes = mapData.Grid.GetNodes(pos, iCount, iCount);
            mapData.Grid.SetState(nodes, MapNodeState.Obstacle);
        }
        public void ResetTowerStateEvent(Vector3 pos, int towerId)
        {
            //改变格子状态
            List<MapNode> nodes = mapData.Grid.GetNodes(pos, 0, 0);
            // Frees the same cells when the tower is reset.
            mapData.Grid.SetState(nodes, MapNodeState.Empty);
        }

        public void FogVisualFieldSignEvent(int countId, Transform tran)
        {
            // Unknown monster ids are logged and ignored.
            if (!Singleton<BattleData>.Instance.MonsterDic.ContainsKey(countId))
            {
                Debug.Log("找不到序号为  " + countId + " 的怪物？");
                return;
            }
            // Only monsters on the local player's side grant fog vision, using their configured
            // VisionRange.
            if (Singleton<BattleData>.Instance.MonsterDic[countId].SessionData.TheHostGuestType ==
                Singleton<GameData>.Instance.SelfSession.TheHostGuestType)
            {
                Singleton<FOWSignal>.Instance.MonsterVisionSignal.Dispatch(countId, tran,
                    Singleton<BattleData>.Instance.MonsterDic[countId].SessionData.ConfigData.VisionRange);
            }
        }
    }
}
