/*
 * Builds a battle. Awake initializes map data, subscribes to BattleData's initialize event and to
 * scene loads, additively loads the host or guest scene variant and opens the VS UI, and Start
 * opens the map and monster contexts. When BattleData raises OnInitialize, OnInit builds the
 * physics and A* worlds from the FindPathGrid object, then spawns six base towers, two magic
 * towers and two neutral center assets, and then starts fog of war. Update ticks LockStepManager
 * every frame. OnDestroy releases the data, removes both subscriptions, disposes fog of war and
 * clears the UDP IsStart flag.
 */
using System.Collections.Generic;
using BelriLix;
using UnityEngine;
using UnityEngine.SceneManagement;
using ConfigData;
using SimpleAstar;

namespace CellWar
{
    public class BattleSceneInit : MonoBehaviour
    {
        /// <summary>
        /// Set by LoadScene from the local host/guest role; OnSceneLoaded compares each loaded
        /// scene's name with it.
        /// </summary>
        string m_battleSceneName;
        /// <summary>
        /// Both subscriptions are made before LoadScene, so the sceneLoaded handler is already in
        /// place when the additive battle scene finishes loading.
        /// </summary>
        private void Awake()
        {
            Singleton<MapData>.Instance.Init();
            // OnInit runs whenever BattleData raises OnInitialize; OnDestroy unsubscribes it so a
            // destroyed object is not called back.
            Singleton<BattleData>.Instance.OnInitialize += OnInit;
            SceneManager.sceneLoaded += OnSceneLoaded;
            LoadScene();
            OpenUI();
        }


        /// <summary>
        /// Runs after every Awake in the scene, so the map and monster contexts open after map data
        /// is initialized and the battle scene load has been requested.
        /// </summary>
        void Start()
        {
            Singleton<ContextManager>.Instance.Open<MapEntry>();
            Singleton<ContextManager>.Instance.Open<MonsterEntry>();
        }

        #region private void OpenUI()

        private void OpenUI()
        {
            Singleton<ContextManager>.Instance.OpenNoCanvasUI<BattleVSEntry>(string.Empty, UISortType.BottomUI);
        } 
        #endregion

        /// <summary>
        /// LockStepManager is advanced once per rendered frame while this component exists;
        /// destroying it stops these calls.
        /// </summary>
        private void Update()
        {
            Singleton<LockStepManager>.Instance.Update();
        }

        /// <summary>
        /// Undoes Awake in the same terms: releases map and battle data and removes both handlers;
        /// also disposes fog of war and sets the UDP IsStart flag to false.
        /// </summary>
        private void OnDestroy()
        {
            Singleton<MapData>.Instance.Release();
            Singleton<BattleData>.Instance.Release();
            Singleton<BattleData>.Instance.OnInitialize -= OnInit;
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Singleton<FOWLogic>.Instance.Dispose();

            Singleton<Network.NetManager>.Instance.Udp.IsStart = false;
        }

        private void LoadScene()
        {
            Debug.Log("------------BattleSceneInit [LoadScene] "+Singleton<GameData>.Instance.SelfSession.TheHostGuestType);
            // The bundle is loaded before LoadScene because a scene packed in an asset bundle can
            // only be loaded by name after its bundle is loaded.
            string bundleName = "scene/scene01";
            Singleton<BundleManager>.Instance.LoadBundle(bundleName);
            // Host loads Scene01_A; Guest, or any role value other than Host, loads Scene01_B.
            if (Singleton<GameData>.Instance.SelfSession.TheHostGuestType == HostGuestType.Host)
            {
                m_battleSceneName = "Scene01_A";
            }
            else 
            {
                m_battleSceneName = "Scene01_B";
            }
            // Additive mode keeps the current scene, including this component, loaded next to the
            // battle scene.
            SceneManager.LoadScene(m_battleSceneName, LoadSceneMode.Additive);
        }

        /// <summary>
        /// Called for every scene load. Only the battle scene is made active; for any other scene
        /// the current render target's depth and colour are cleared to transparent and the method
        /// returns.
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (!scene.name.Equals(m_battleSceneName))
            {
                GL.Clear(true, true, Color.clear);
                return;
            }
            TinySDK.API.SDKHideBallView();
            // The active scene receives newly created GameObjects and supplies the lighting
            // settings, so the battle scene must be active before entities are spawned into it.
            SceneManager.SetActiveScene(scene);
            Debug.Log("---------BattleSceneInit [OnSceneLoaded] sceneName "+scene.name+" m_battleSceneName "+m_battleSceneName+" hostGusetType "+Singleton<GameData>.Instance.SelfSession.TheHostGuestType);
        }

        /// <summary>
        /// Order matters here: the physics and path worlds exist before any entity is spawned, and
        /// isHost is set before FOWLogic.Init, so Init reads this match's role.
        /// </summary>
        private void OnInit()
        {
            InitPhysicalAndFindPathWorld();
            CreateBaseTower();
            CreateCenterAsset();
            Singleton<FOWLogic>.Instance.isHost = Singleton<GameData>.Instance.SelfSession.TheHostGuestType == HostGuestType.Host;
            Singleton<FOWLogic>.Instance.Init();
            Debug.Log("---------BattleSceneInit [OnInit] ");
        }

        /// <summary>
        /// Builds one base tower. Session data comes from the monster config and gets a new id,
        /// camp, host/guest side and a rotation from Euler angles. The position is raised by MapY:
        /// pos (10,0,5) with MapY 2 becomes (10,2,5). The tower is linked to the player of its
        /// camp, spawned through the factory as Town_&lt;configId&gt;_&lt;id&gt; under MonsterRoot,
        /// and stamped with its map position id.
        /// </summary>
        private void CreateBaseTower(int positionId, int configId, CampType camp, HostGuestType guest,Vector3 pos, Vector3 angle)
        {
            Vector3 ppos = pos + new Vector3(0, Singleton<BattleData>.Instance.MapY, 0);
            MonsterSessionData sessionData = new MonsterSessionData(Singleton<ConfigDataManager<MonsterConfigData>>.Instance.GetConfigData(configId));
            sessionData.Id = Singleton<BattleData>.Instance.GetMonsterNewId();
            sessionData.Camp = camp;
            sessionData.TheHostGuestType = guest;
            sessionData.Position = ppos;
            sessionData.Rotation = Quaternion.Euler(angle);
            sessionData.gameRound = Singleton<BattleData>.Instance.CurGameRounds;
            // Takes the first player in PlayerDataList whose camp matches; if none matches,
            // PlayerSession is left unset.
            foreach (PlayerSessionData data in Singleton<BattleData>.Instance.PlayerDataList.Values)
            {
                if (data.Camp == camp)
                {
                    sessionData.PlayerSession = data;
                    break;
                }
            }
            // The factory picks the session class from the config's AttributeTypeEnum, and the
            // spawn position and angle match the stored Position and Rotation.
            JiDiTaSession session = EntitySessionFactory.CreateSession(sessionData.ConfigData.AttributeTypeEnum, sessionData, "Town_" + configId + "_" + sessionData.Id, "MonsterRoot", ppos, angle) as JiDiTaSession;
            session.MapPositionId = positionId;
        }

        /// <summary>
        /// On both peers, position ids 1 to 3 are the host side (main tower, then left and right
        /// secondary towers) and ids 4 to 6 are the guest side. Only the camp and host/guest tags
        /// swap with the local role: on the host, ids 1 to 3 get the local camp; on the guest, ids
        /// 4 to 6 do. MonsterDic is broadcast at the end.
        /// </summary>
        public void CreateBaseTower()
        {
            // other is the opposing camp: Enemy when the local camp is My, and My for any other
            // local camp.
            CampType other = CampType.My;
            if (Singleton<GameData>.Instance.SelfSession.Camp == CampType.My)
            {
                other = CampType.Enemy;
            }
            // The PlayerName pool is created from prefab/common with a size argument of 4 only if
            // it does not exist yet; later battles reuse it.
            if (!PoolManager.Has("PlayerName"))
            {
                PoolManager.CreatePool("prefab/common", "PlayerName", 4);
            }
            // our base
            if (Singleton<GameData>.Instance.SelfSession.TheHostGuestType == HostGuestType.Host)
            {
                CreateBaseTower(1, Singleton<BattleData>.Instance.MainTowerMonsterId, Singleton<GameData>.Instance.SelfSession.Camp, Singleton<GameData>.Instance.SelfSession.TheHostGuestType, 
                    Singleton<MapData>.Instance.ConfigData.HostMainTowerPos, Singleton<MapData>.Instance.ConfigData.HostAttackDirect);
                CreateBaseTower(2, Singleton<BattleData>.Instance.SecondTowerMonsterId, Singleton<GameData>.Instance.SelfSession.Camp, Singleton<GameData>.Instance.SelfSession.TheHostGuestType,
                    Singleton<MapData>.Instance.ConfigData.HostSecondTowerLeftPos, Singleton<MapData>.Instance.ConfigData.HostAttackDirect);
                CreateBaseTower(3, Singleton<BattleData>.Instance.SecondTowerMonsterId, Singleton<GameData>.Instance.SelfSession.Camp, Singleton<GameData>.Instance.SelfSession.TheHostGuestType,
                    Singleton<MapData>.Instance.ConfigData.HostSecondTowerRightPos, Singleton<MapData>.Instance.ConfigData.HostAttackDirect);
                CreateBaseTower(4, Singleton<BattleData>.Instance.MainTowerMonsterId, other, HostGuestType.Guest,
                    Singleton<MapData>.Instance.ConfigData.GuestMainTowerPos, Singleton<MapData>.Instance.ConfigData.GuestAttackDirect);
                CreateBaseTower(5, Singleton<BattleData>.Instance.SecondTowerMonsterId, other, HostGuestType.Guest,
                    Singleton<MapData>.Instance.ConfigData.GuestSecondTowerLeftPos, Singleton<MapData>.Instance.ConfigData.GuestAttackDirect);
                CreateBaseTower(6, Singleton<BattleData>.Instance.SecondTowerMonsterId, other, HostGuestType.Guest,
                    Singleton<MapData>.Instance.ConfigData.GuestSecondTowerRightPos, Singleton<MapData>.Instance.ConfigData.GuestAttackDirect);

                // our magic tower
                MonsterSessionData sessionData1 = new MonsterSessionData(Singleton<ConfigDataManager<MonsterConfigData>>.Instance.GetConfigData(Singleton<BattleData>.Instance.MainTowerMonsterId));
                // Both magic towers use the main tower config and are spawned directly as
                // FaShuSession at the main tower positions and directions from the map config,
                // with no map position id or player link.
                sessionData1.Id = Singleton<BattleData>.Instance.GetMonsterNewId();
                sessionData1.Camp = Singleton<GameData>.Instance.SelfSession.Camp;
                sessionData1.gameRound = Singleton<BattleData>.Instance.CurGameRounds;
                FaShuSession session1 = EntitySessionFactory.CreateSession<FaShuSession>(
                    sessionData1,
                    "Town_Magic_" + sessionData1.Id,
                    "MonsterRoot",
                    Singleton<MapData>.Instance.ConfigData.HostMainTowerPos,
                    Singleton<MapData>.Instance.ConfigData.HostAttackDirect);
                // The host's own magic tower stands on the host main tower position and is stored
                // as MyMagicMonster; the opposing one goes on the guest side.
                Singleton<BattleData>.Instance.MyMagicMonster = session1;

                // other's magic tower
                MonsterSessionData sessionData2 = new MonsterSessionData(Singleton<ConfigDataManager<MonsterConfigData>>.Instance.GetConfigData(Singleton<BattleData>.Instance.MainTowerMonsterId));
                sessionData2.Id = Singleton<BattleData>.Instance.GetMonsterNewId();
                sessionData2.Camp = other;
                sessionData2.gameRound = Singleton<BattleData>.Instance.CurGameRounds;
                FaShuSession session2 = EntitySessionFactory.CreateSession<FaShuSession>(
                    sessionData2,
                    "Town_Magic_" + sessionData2.Id,
                    "MonsterRoot",
                    Singleton<MapData>.Instance.ConfigData.GuestMainTowerPos,
                    Singleton<MapData>.Instance.ConfigData.GuestAttackDirect);
                Singleton<BattleData>.Instance.EnemyMagicMonster = session2;
            }
            else
            {
                // Guest branch: the same six positions, with the opposing camp tagged Host on ids
                // 1 to 3 and the local camp on ids 4 to 6.
                CreateBaseTower(1, Singleton<BattleData>.Instance.MainTowerMonsterId, other,HostGuestType.Host,
                    Singleton<MapData>.Instance.ConfigData.HostMainTowerPos, Singleton<MapData>.Instance.ConfigData.HostAttackDirect);
                CreateBaseTower(2, Singleton<BattleData>.Instance.SecondTowerMonsterId, other, HostGuestType.Host,
                    Singleton<MapData>.Instance.ConfigData.HostSecondTowerLeftPos, Singleton<MapData>.Instance.ConfigData.HostAttackDirect);
                CreateBaseTower(3, Singleton<BattleData>.Instance.SecondTowerMonsterId, other, HostGuestType.Host,
                    Singleton<MapData>.Instance.ConfigData.HostSecondTowerRightPos, Singleton<MapData>.Instance.ConfigData.HostAttackDirect);
                CreateBaseTower(4, Singleton<BattleData>.Instance.MainTowerMonsterId, Singleton<GameData>.Instance.SelfSession.Camp, Singleton<GameData>.Instance.SelfSession.TheHostGuestType,
                    Singleton<MapData>.Instance.ConfigData.GuestMainTowerPos, Singleton<MapData>.Instance.ConfigData.GuestAttackDirect);
                CreateBaseTower(5, Singleton<BattleData>.Instance.SecondTowerMonsterId, Singleton<GameData>.Instance.SelfSession.Camp, Singleton<GameData>.Instance.SelfSession.TheHostGuestType,
                    Singleton<MapData>.Instance.ConfigData.GuestSecondTowerLeftPos, Singleton<MapData>.Instance.ConfigData.GuestAttackDirect);
                CreateBaseTower(6, Singleton<BattleData>.Instance.SecondTowerMonsterId, Singleton<GameData>.Instance.SelfSession.Camp, Singleton<GameData>.Instance.SelfSession.TheHostGuestType,
                    Singleton<MapData>.Instance.ConfigData.GuestSecondTowerRightPos, Singleton<MapData>.Instance.ConfigData.GuestAttackDirect);

                // other's magic tower
                MonsterSessionData sessionData1 = new MonsterSessionData(Singleton<ConfigDataManager<MonsterConfigData>>.Instance.GetConfigData(Singleton<BattleData>.Instance.MainTowerMonsterId));
                sessionData1.Id = Singleton<BattleData>.Instance.GetMonsterNewId();
                sessionData1.Camp = other;
                sessionData1.gameRound = Singleton<BattleData>.Instance.CurGameRounds;
                FaShuSession session1 = EntitySessionFactory.CreateSession<FaShuSession>(
                    sessionData1,
                    "Town_Magic_" + sessionData1.Id,
                    "MonsterRoot",
                    Singleton<MapData>.Instance.ConfigData.HostMainTowerPos,
                    Singleton<MapData>.Instance.ConfigData.HostAttackDirect);
                // On the guest, the opposing magic tower takes the host main tower position, and
                // the local one (MyMagicMonster) takes the guest main tower position.
                Singleton<BattleData>.Instance.EnemyMagicMonster = session1;

                // our magic tower
                MonsterSessionData sessionData2 = new MonsterSessionData(Singleton<ConfigDataManager<MonsterConfigData>>.Instance.GetConfigData(Singleton<BattleData>.Instance.MainTowerMonsterId));
                sessionData2.Id = Singleton<BattleData>.Instance.GetMonsterNewId();
                sessionData2.Camp = Singleton<GameData>.Instance.SelfSession.Camp;
                sessionData2.gameRound = Singleton<BattleData>.Instance.CurGameRounds;
                FaShuSession session2 = EntitySessionFactory.CreateSession<FaShuSession>(
                    sessionData2,
                    "Town_Magic_" + sessionData2.Id,
                    "MonsterRoot",
                    Singleton<MapData>.Instance.ConfigData.GuestMainTowerPos,
                    Singleton<MapData>.Instance.ConfigData.GuestAttackDirect);
                Singleton<BattleData>.Instance.MyMagicMonster = session2;
            }

            // Sends each MonsterDic entry's world position and config TypeId through
            // TowerPosSignal. OnInit calls CreateCenterAsset after this, so center assets created
            // there are not part of this pass.
            Dictionary<int, MonsterSession>.Enumerator iter = Singleton<BattleData>.Instance.MonsterDic.GetEnumerator();
            while (iter.MoveNext())
            {
                Singleton<MapSignal>.Instance.TowerPosSignal.Dispatch(iter.Current.Value.transform.position, iter.Current.Value.SessionData.ConfigData.TypeId);
            }
        }

        /// <summary>
        /// Same steps as the tower overload but without a host/guest side, player link or map
        /// position id. The position is raised by MapY, and the asset is spawned as
        /// ZhongLiZiYuanSession named CenterAsset_&lt;configId&gt;_&lt;id&gt; under MonsterRoot.
        /// </summary>
        private void CreateCenterAsset(int configId, CampType camp, Vector3 pos, Vector3 angle)
        {
            Vector3 ppos = pos + new Vector3(0, Singleton<BattleData>.Instance.MapY, 0);
            MonsterSessionData sessionData = new MonsterSessionData(Singleton<ConfigDataManager<MonsterConfigData>>.Instance.GetConfigData(configId));
            sessionData.Id = Singleton<BattleData>.Instance.GetMonsterNewId();
            sessionData.Camp = camp;
            sessionData.Position = ppos;
            sessionData.Rotation = Quaternion.Euler(angle);
            sessionData.gameRound = Singleton<BattleData>.Instance.CurGameRounds;
            ZhongLiZiYuanSession session = EntitySessionFactory.CreateSession<ZhongLiZiYuanSession>
                (sessionData, "CenterAsset_" + configId + "_" + sessionData.Id, "MonsterRoot", ppos, angle);
        }

        /// <summary>
        /// Two center assets with the same config and CampType.Center, on the left and right center
        /// positions, both facing HostAttackDirect.
        /// </summary>
        public void CreateCenterAsset()
        {
            CreateCenterAsset(Singleton<BattleData>.Instance.CenterAssetId, CampType.Center,
            Singleton<MapData>.Instance.ConfigData.CenterAssetLeftPos,
            Singleton<MapData>.Instance.ConfigData.HostAttackDirect);
            CreateCenterAsset(Singleton<BattleData>.Instance.CenterAssetId, CampType.Center,
            Singleton<MapData>.Instance.ConfigData.CenterAssetRightPos,
            Singleton<MapData>.Instance.ConfigData.HostAttackDirect);
        }

        /// <summary>
        /// World bounds come from the FindPathGrid object's BoxCollider in the XZ plane. The centre
        /// is rounded to 4 decimals, half the collider size is subtracted in x and z for one corner
        /// and added for the other, and y stays at the centre's. Example: centre (0,0,0) and size
        /// (40,1,20) give (-20,0,-10) and (20,0,10). If the object or the collider is missing, it
        /// logs an error and returns, leaving both worlds uninitialized.
        /// </summary>
        private void InitPhysicalAndFindPathWorld()
        {
            GameObject FindPathWorld = GameObject.FindWithTag("FindPathGrid");
            if (FindPathWorld == null)
            {
                Debug.LogError("cannot find FindPathGrid Object! See Prefabs in map Scene.");
                return;
            }

            //global 2D box collider.
            BoxCollider box = FindPathWorld.GetComponent<BoxCollider>();
            if (box == null)
            {
                Debug.LogError("cannot find BoxCollider in FindPathGrid! See FindPathGrid Prefab.");
                return;
            }
            Vector3 WorldLeftBottom = FloatTool.RoundVector3(FindPathWorld.transform.position, 4) - new Vector3(box.size.x * 0.5f, 0, box.size.z * 0.5f);
            Vector3 WorldRightTop = FloatTool.RoundVector3(FindPathWorld.transform.position, 4) + new Vector3(box.size.x * 0.5f, 0, box.size.z * 0.5f);
            InitPhysicalWorld(FindPathWorld, WorldLeftBottom, WorldRightTop);

            //A* map.
            InitFindPathWorld(FindPathWorld, WorldLeftBottom, WorldRightTop);
        }

        /// <summary>
        /// Initializes SimplePhysics with the bounds, then gives every child under border an
        /// immovable axis-aligned box and every child under block an immovable circle. World x and
        /// z map to the physics plane's two axes, and every value is rounded to 4 decimals like the
        /// bounds. A child named border and a child named block must exist, since their gameObject
        /// is read directly.
        /// </summary>
        private void InitPhysicalWorld(GameObject findPathWorld, Vector3 WorldLeftBottom, Vector3 WorldRightTop)
        {
            SimplePhysics.PhysicManager.Init(WorldLeftBottom, WorldRightTop);
            GameObject borderParent = findPathWorld.transform.Find("border").gameObject;
            // GetComponentsInChildren returns the parent and all descendants, so the parent is
            // skipped explicitly.
            foreach (Transform border in borderParent.GetComponentsInChildren<Transform>())
            {
                if (border == borderParent.transform)
                    continue;
                BoxCollider box = border.GetComponent<BoxCollider>();
                if (box == null)
                {
                    Debug.LogErrorFormat("cannot find BoxCollider in border {0}! See FindPathGrid Prefab.", border.name);
                    continue;
                }
                // A child that has no BoxCollider, or is not on the Unwalkable layer, is logged
                // and skipped and gets no physics body.
                if (border.gameObject.layer != LayerMask.NameToLayer("Unwalkable"))
                {
                    Debug.LogErrorFormat("border {0} is not Unwalkable Layer! See FindPathGrid Prefab.", border.name);
                    continue;
                }

                SimplePhysics.PhysicBody body = border.gameObject.AddComponent<SimplePhysics.PhysicBody>();
                // HalfHeight comes from the collider's z size because world z is the physics
                // plane's second axis; size (4,1,2) gives HalfWidth 2 and HalfHeight 1.
                body.HalfWidth = FloatTool.Round(box.size.x * 0.5f, 4);
                body.HalfHeight = FloatTool.Round(box.size.z * 0.5f, 4);
                Vector2 pos = new Vector2(FloatTool.Round(border.position.x, 4), FloatTool.Round(border.position.z, 4));
                // Orientation is the child's forward vector projected onto x and z; forward
                // (0,0,1) becomes (0,1).
                Vector2 ori = new Vector2(FloatTool.Round(border.forward.x, 4), FloatTool.Round(border.forward.z, 4));
                body.Init(pos, ori, SimplePhysics.CollisionSpaceType.GroupOnly, SimplePhysics.CollisionShapeType.AABox, SimplePhysics.PhysicQuantityType.Immovable);
            }

            GameObject blockParent = findPathWorld.transform.Find("block").gameObject;
            foreach (Transform block in blockParent.GetComponentsInChildren<Transform>())
            {
                if (block == blockParent.transform)
                    continue;
                SphereCollider sphere = block.GetComponent<SphereCollider>();
                if (sphere == null)
                {
                    Debug.LogErrorFormat("cannot find SphereCollider in block {0}! See FindPathGrid Prefab.", block.name);
                    continue;
                }
                if (sphere.gameObject.layer != LayerMask.NameToLayer("Unwalkable"))
                {
                    Debug.LogErrorFormat("block {0} is not Unwalkable Layer! See FindPathGrid Prefab.", block.name);
                    continue;
                }

                SimplePhysics.PhysicBody body = block.gameObject.AddComponent<SimplePhysics.PhysicBody>();
                // Circles use the SphereCollider radius as given, rounded to 4 decimals; the
                // transform's scale is not applied.
                body.Radius = FloatTool.Round(sphere.radius, 4);
                Vector2 pos = new Vector2(FloatTool.Round(block.position.x, 4), FloatTool.Round(block.position.z, 4));
                Vector2 ori = new Vector2(FloatTool.Round(block.forward.x, 4), FloatTool.Round(block.forward.z, 4));
                body.Init(pos, ori, SimplePhysics.CollisionSpaceType.GroupOnly, SimplePhysics.CollisionShapeType.Circle, SimplePhysics.PhysicQuantityType.Immovable);
            }
        }

        private void InitFindPathWorld(GameObject findPathWorld, Vector3 WorldLeftBottom, Vector3 WorldRightTop)
        {
            // The A* grid gets the same object and rounded bounds as the physics world, so both
            // cover the same area.
            Singleton<SimpleAstar.AstarPathManager>.Instance.InitFindPath(findPathWorld, WorldLeftBottom, WorldRightTop);
        }
    }
}
