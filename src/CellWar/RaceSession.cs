/*
 * Drives an ore tile entity on the battle map. At load it resolves its grid node, adds buff and
 * monster-generator components, registers with its player's formation manager and subscribes to
 * that manager's formation-build event. Loading the game object then takes pooled prefabs, wires
 * the generator's renderer and animator, and reports the render object to fog of war. Moving the
 * ore updates its node, shifts the monsters tied to it and notifies the formation manager. Omega
 * ores flood-fill adjacent Omega ores to share a connection count, and border pieces are shown
 * from a flag set that is mirrored for the guest side.
 */
using System.Collections.Generic;
using UnityEngine;
using ConfigData;
using BelriLix;
using System;
using SimpleECS;
using DG.Tweening;

namespace CellWar
{
    public class RaceSession : EntitySession
    {
        /// <summary>
        /// Formation buff id that OnFormationBuild queues or removes.
        /// </summary>
        private const int AddMaxAttackBuffId = 800105;

        #region 数据
        //==============边框数据=================
        private Transform _borderTop;
        private Transform _borderRight;
        private Transform _borderBottom;
        private Transform _borderLeft;
        //未整合边框
        private EBorder _border;

        private GameObject m_raceGo;
        private GameObject m_selectMonsterSign;
        private SpriteRenderer m_monsterSpriteRender;
        private GameObject m_talentParticleOmega;
        private GameObject m_talentParticlePredator;
        /// <summary>
        /// Nodes visited by the last flood fill from AddTalent; the list also serves as the visited
        /// set that stops the recursion.
        /// </summary>
        private readonly List<MapNode> m_connectRaceMap = new List<MapNode>();
        /// <summary>
        /// For each visited node, the direction codes of its Omega neighbours: 0 for z+1, 1 for
        /// z-1, 2 for x-1, 3 for x+1. Nodes with no such neighbour get no entry.
        /// </summary>
        private Dictionary<MapNode, List<int>> m_connectDic = new Dictionary<MapNode, List<int>>();
        #endregion

        #region 属性
        /// <summary>
        /// Casts the base session data, so the session must have been given RaceSessionData.
        /// </summary>
        public RaceSessionData SessionData
        {
            get
            {
                return (RaceSessionData)m_sessionData;
            }
        }
        #endregion

        public RaceSession() : base()
        {

        }

        #region  外观

        /// <summary>
        /// Collects renderers from the prefab's FlagHandleObject. The fight material is taken from
        /// the first fight renderer, so a non-empty FightRenders list is expected whenever it is
        /// set.
        /// </summary>
        protected void InitMaterial()
        {
            ExteriorComponent component = AddElement<ExteriorComponent>();
            FlagHandleObject flagHandleObject = m_raceGo.GetComponent<FlagHandleObject>();
            if (flagHandleObject != null && flagHandleObject.Renders != null)
            {
                component.CurrentRender.AddRange(flagHandleObject.Renders);
                if (flagHandleObject.FightRenders != null)
                {
                    component.FightRender.AddRange(flagHandleObject.FightRenders);
                    Material material = component.FightRender[0].material;
                    ExteriorSystem.AddFightRenderMaterial(component, material);
                }
            }
            component.ChangeSpeedMaterial = PoolManager.GetAssetOrCreatePool<Material>("prefab/monster", "kuangBao_buff");
            component.ExteriorTransform = m_raceGo.transform;
        }

        #endregion

        protected override void OnLoadEntityBegin()
        {
            base.OnLoadEntityBegin();
            // Resolved first, since IsOmega and GetMirrorRace read AtMapNode.
            SessionData.AtMapNode = Singleton<MapData>.Instance.Grid.GetNode(SessionData.Position);
            InitBuff();
            PlayerSessionData playerSessionData = Singleton<BattleData>.Instance.PlayerDataList[SessionData.PlayerId];
            // Every formation build re-evaluates this race's attack buff through OnFormationBuild.
            playerSessionData.formationManager.OnFormationBuild += OnFormationBuild;
            playerSessionData.formationManager.RegisterRaceSession(this);
            GeneratorMonsterComponent generatorMonsterComponent = AddElement<GeneratorMonsterComponent>();
            generatorMonsterComponent.Init(SessionData, null, SessionData.ConfigData.DeployTime, 5f, "_TEX", "_V1", "_color");
            // The generator's spawn point keeps the race's x and z but uses the map height,
            // rounded by FloatTool with 4; MoveMonster recomputes it the same way.
            generatorMonsterComponent.CurPosition = FloatTool.RoundVector3(new Vector3(SessionData.Position.x, Singleton<BattleData>.Instance.MapY, SessionData.Position.z), 4);
            // OriginRacePos records the load position; OnMove overwrites it after each move.
            SessionData.OriginRacePos = SessionData.Position;

        }

        protected override void LoadGameObjectAsync()
        {
            base.LoadGameObjectAsync();
            if (!PoolManager.Has(SessionData.ConfigData.RacePrefab))
            {
                PoolManager.CreatePool("prefab/race", SessionData.ConfigData.RacePrefab, 10);
            }

            // Pooled prefab instance parented to this transform, raised by 0.001 on y.
            m_raceGo = PoolManager.TakeOut(SessionData.ConfigData.RacePrefab, transform, new Vector3(0,0.001f,0), Quaternion.identity);
            m_raceGo.transform.localScale = Vector3.one;

            // Only races on the local player's host/guest side get the selection sign. For all
            // others m_monsterSpriteRender stays null, so ShowSelectmonster is only usable on
            // local-side races.
            if (SessionData.TheHostGuestType == Singleton<GameData>.Instance.SelfSession.TheHostGuestType)
            {
                if (!PoolManager.Has("SelectMonsterSign"))
                {
                    PoolManager.CreatePool("prefab/race", "SelectMonsterSign", 10);
                }
                m_selectMonsterSign = PoolManager.TakeOut("SelectMonsterSign", transform);
                m_selectMonsterSign.name = "SelectMonster";
                m_selectMonsterSign.transform.localPosition = Vector3.zero;
                m_selectMonsterSign.transform.localEulerAngles = new Vector3(90, 180, 0);
                m_selectMonsterSign.transform.localScale = Vector3.one * 1.7f;
                m_monsterSpriteRender = m_selectMonsterSign.GetComponent<SpriteRenderer>();
            }

            if (!PoolManager.Has("miaobian1"))
            {
                PoolManager.CreatePool("prefab/race", "miaobian1", 10);
            }
            m_talentParticleOmega = PoolManager.TakeOut("miaobian1", transform);
            m_talentParticleOmega.name = "miaobian1";

            // The generator's renderer and optional animator come from the prefab's diban child.
            Transform itemRender = m_raceGo.transform.Find("diban");
            m_raceGo.transform.localScale = Vector3.one;
            GeneratorMonsterComponent generatorMonsterComponent = AddElement<GeneratorMonsterComponent>();
            generatorMonsterComponent.CurrentRender = itemRender.GetComponent<Renderer>();
            Animator animator = itemRender.GetComponent<Animator>();
            if (animator != null)
            {
                // Playback speed is set to 1 / DeployCd, tying the clip's pace to the deploy
                // cooldown.
                animator.speed = 1 / generatorMonsterComponent.DeployCd;
                generatorMonsterComponent.CurrentAnimator = animator;
            }
            // The cooldown loading property starts at 1.
            generatorMonsterComponent.CurrentRender.material.SetFloat(generatorMonsterComponent.CdLoadingPropertyName, 1);

            var renderObject = Singleton<RenderSystem>.Instance.GetRenderObject(SessionData.RenderId);
            // Registers this render object with fog of war as a visible race for its camp.
            Singleton<FOWSignal>.Instance.AddVisibleRaceRoSignal.Dispatch(SessionData.Camp, renderObject);
        }

        protected override void OnLoadEntityCompleted()
        {
            base.OnLoadEntityCompleted();
            // The child order of the border object is fixed: 2 is top, 0 right, 3 bottom, 1 left.
            Transform bolderObject = transform.Find("miaobian1").GetChild(0);
            _borderTop = bolderObject.GetChild(2);
            _borderRight = bolderObject.GetChild(0);
            _borderBottom = bolderObject.GetChild(3);
            _borderLeft = bolderObject.GetChild(1);
            // Reapplies the flags stored by any earlier SetBorderVisible call, which could not
            // reach the transforms while they were still null.
            SetBorderVisible(_border);
        }


        protected override void InitBuff()
        {
            //BUff注册
            AddElement<BuffComponent>();
        }


        /// <summary>
        /// Race buffs set no target or SelfSessionData; only the self-entity fields, effect
        /// placement and component are filled before queuing.
        /// </summary>
        public override void PlayBuff(int buffId, InstanceData insData)
        {
            BuffComponent component = this.GetElement<BuffComponent>();
            if (component != null)
            {
                InstanceData data = insData != null ? insData : new InstanceData();
                data.BuffId = buffId;
                data.SelfEntitySessionData = SessionData;
                data.SelfTransform = transform;
                data.SelfEntitySession = this;
                data.FxPosition = SessionData.Position;
                data.FxRotation = SessionData.Rotation;
                data.FxParent = BodyTransForm;
                data.BuffComponent = component;
                component.WaitForRunBuffs.Enqueue(data);
            }
        }


        /// <summary>
        /// 驯化矿石移动
        /// </summary>
        public void OnMove(Vector3 sourcePos,Vector3 targetPos)
        {
            // Order matters here. The node is updated first, and OriginRacePos is read after
            // MoveByTarget so it records the position that call leaves. MoveMonster still gets the
            // old sourcePos for its offsets.
            SessionData.AtMapNode = Singleton<MapData>.Instance.Grid.GetNode(targetPos);
            MoveByTarget(targetPos);
            SessionData.OriginRacePos = SessionData.Position;
            MoveMonster(sourcePos, targetPos);
            PlayerSessionData playerSessionData = Singleton<BattleData>.Instance.PlayerDataList[SessionData.PlayerId];
            // The formation manager is told last, once node and position reflect the move.
            playerSessionData.formationManager.UpdateRaceSession(this);
        }

        /// <summary>
        /// 繁衍中的个体随驯化矿一起移动
        /// </summary>
        private void MoveMonster(Vector3 sourcePos,Vector3 targetPos)
        {
            GeneratorMonsterComponent generator = GetElement<GeneratorMonsterComponent>();
            generator.CurPosition = FloatTool.RoundVector3(new Vector3(targetPos.x, Singleton<BattleData>.Instance.MapY, targetPos.z), 4);
            foreach (MonsterSession monsterSession in Singleton<BattleData>.Instance.MonsterDic.Values)
            {
                // Monsters with no race are skipped; the rest must belong to this race by id.
                if (monsterSession.SessionData.RSession == null)
                    continue;
                if (monsterSession.IsMonster(monsterSession.SessionData.ConfigData))
                {
                    if (monsterSession.SessionData.RSession.SessionData.Id == SessionData.Id)
                    {
                        // Builder-force monsters move in any state; others move only while
                        // standing by or being born.
                        if (monsterSession.SessionData.ConfigData.BattleTypeEnum == MonsterBattleType.BuilderForce
                        || monsterSession.SessionData.SessionState == SessionStateType.StandBy || monsterSession.SessionData.SessionState == SessionStateType.Birth)
                        {
                            // Monsters being born snap to the new position; the rest keep their
                            // offset. For example, source (2,0,2), monster (3,0,2) and target
                            // (5,0,5) give direction (1,0,0) and a new target of (6,0,5).
                            if (monsterSession.SessionData.SessionState == SessionStateType.Birth)
                            {
                                monsterSession.MoveByTarget(targetPos);
                            }
                            else
                            {
                                Vector3 direction = monsterSession.SessionData.Position - sourcePos;
                                Vector3 addpos = targetPos + direction;
                                monsterSession.MoveByTarget(addpos);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first flood fill over grid cells. From pos it collects the four neighbours that
        /// are obstacles holding an Omega race, records their direction codes, marks pos visited
        /// and recurses into each of those neighbours.
        /// </summary>
        private void CheckFourDirHasRace(Vector3 pos)
        {
            MapNode node = Singleton<MapData>.Instance.Grid.GetNode(pos);
            // Stops at cells outside the grid or already visited, which ends the recursion and
            // keeps each node from being added twice.
            if (node == null || m_connectRaceMap.Contains(node))
                return;

            MapNode leftNode = Singleton<MapData>.Instance.Grid.GetNode(node.x - 1, node.z);
            MapNode rightNode = Singleton<MapData>.Instance.Grid.GetNode(node.x + 1, node.z);
            MapNode topNode = Singleton<MapData>.Instance.Grid.GetNode(node.x, node.z - 1);
            MapNode botNode = Singleton<MapData>.Instance.Grid.GetNode(node.x, node.z + 1);
            List<MapNode> raceList = new List<MapNode>();
            List<int> dirRaceList = new List<int>();
            if (leftNode != null && leftNode.State == MapNodeState.Obstacle && !raceList.Contains(leftNode) && IsOmega(leftNode))
            {
                raceList.Add(leftNode);
                dirRaceList.Add(2);
            }
            if (rightNode != null && rightNode.State == MapNodeState.Obstacle && !raceList.Contains(rightNode) && IsOmega(rightNode))
            {
                raceList.Add(rightNode);
                dirRaceList.Add(3);
            }
            if (topNode != null && topNode.State == MapNodeState.Obstacle && !raceList.Contains(topNode) && IsOmega(topNode))
            {
                raceList.Add(topNode);
                dirRaceList.Add(1);
            }
            if (botNode != null && botNode.State == MapNodeState.Obstacle && !raceList.Contains(botNode) && IsOmega(botNode))
            {
                raceList.Add(botNode);
                dirRaceList.Add(0);
            }
            // Marked visited before recursing, so neighbours that look back at this cell stop at
            // the check above. This also keeps m_connectDic.Add from meeting a duplicate key.
            m_connectRaceMap.Add(node);
            if (dirRaceList.Count > 0)
                m_connectDic.Add(node, dirRaceList);
            for (int i = 0; i < raceList.Count; i++)
            {
                MapNode next = raceList[i];
                CheckFourDirHasRace(next.Position);
            }
        }

        /// <summary>
        /// For an Omega race, refills the flood fill from its own cell. It then sets
        /// ConnectRaceCount on every race sitting on a visited node to the number of visited nodes,
        /// so three Omega ores in a row on obstacle cells each get 3. Other race types leave both
        /// collections untouched.
        /// </summary>
        public void AddTalent()
        {
            if (SessionData.ConfigData.TypeEnum == RaceType.Omega)
            {
                m_connectRaceMap.Clear();
                m_connectDic.Clear();
                CheckFourDirHasRace(SessionData.Position);
                for (int i = 0; i < m_connectRaceMap.Count; i++)
                {
                    MapNode node = m_connectRaceMap[i];
                    foreach (RaceSession race in Singleton<BattleData>.Instance.RaceDic.Values)
                    {
                        if (node == race.SessionData.AtMapNode)
                        {
                            race.SessionData.ConnectRaceCount = m_connectRaceMap.Count;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches by grid coordinates rather than node reference, scanning every race; returns
        /// true if any race on that cell is Omega.
        /// </summary>
        private bool IsOmega(MapNode node)
        {
            bool isOmega = false;
            foreach (var item in Singleton<BattleData>.Instance.RaceDic)
            {
                if(item.Value.SessionData.AtMapNode.x == node.x &&
                    item.Value.SessionData.AtMapNode.z == node.z &&
                    item.Value.SessionData.ConfigData.TypeEnum == RaceType.Omega)
                {
                    isOmega = true;
                    break;
                }
            }
            return isOmega;
        }

        #region 矿石 -》 边框
        /// <summary>
        /// 裸露在黑雾战场中的边框方向
        /// </summary>
        [Flags]
        public enum EBorder
        {
            /// <summary>
            /// Flags combine; for example, Top | Left is 9, and None hides all four borders.
            /// </summary>
            None = 0,
            Top = 1,
            Right = 2,
            Bottom = 4,
            Left = 8,
        }

        /// <summary>
        /// Stores the flags first so OnLoadEntityCompleted can reapply them; border transforms that
        /// are still null are skipped.
        /// </summary>
        public void SetBorderVisible(EBorder border)
        {
            _border = border;
            if (SessionData.TheHostGuestType == HostGuestType.Host)
            {
                if (_borderTop != null)
                    _borderTop.gameObject.SetActive((border & EBorder.Top) > 0);

                if (_borderRight != null)
                    _borderRight.gameObject.SetActive((border & EBorder.Right) > 0);

                if (_borderBottom != null)
                    _borderBottom.gameObject.SetActive((border & EBorder.Bottom) > 0);

                if (_borderLeft != null)
                    _borderLeft.gameObject.SetActive((border & EBorder.Left) > 0);
            }
            else
            {
                // Any side other than Host sees the board mirrored, so top swaps with bottom and
                // right swaps with left. For example, Top | Right (3) lights the bottom and left
                // pieces.
                if (_borderTop != null)
                    _borderTop.gameObject.SetActive((border & EBorder.Bottom) > 0);

                if (_borderRight != null)
                    _borderRight.gameObject.SetActive((border & EBorder.Left) > 0);

                if (_borderBottom != null)
                    _borderBottom.gameObject.SetActive((border & EBorder.Top) > 0);

                if (_borderLeft != null)
                    _borderLeft.gameObject.SetActive((border & EBorder.Right) > 0);
            }
        }

        #endregion

        private void OnFormationBuild(FormationManager formationManager)
        {
            // Only an exact match with AddMaxAttackBuffId queues the buff. Any other result,
            // including a different buff id, removes an existing instance of it.
            int buffId = formationManager.GetRaceSessionFormationBuff(this);
            if (buffId == AddMaxAttackBuffId)
            {
                PlayBuff(buffId, null);
            }
            else
            {
                BuffInstance buffInstance = GetBuff(AddMaxAttackBuffId);
                if (buffInstance != null)
                    buffInstance.Remove();
            }
        }

        /// <summary>
        /// 获取对向矿石
        /// </summary>
        /// <returns></returns>
        public RaceSession GetMirrorRace()
        {
            // The mirror row is ZCount - 1 - z; for example, with ZCount 10 a race on z 2 looks at
            // z 7.
            int z = Singleton<MapData>.Instance.Grid.ZCount - 1 - SessionData.AtMapNode.z;
            MapNode node = Singleton<MapData>.Instance.Grid.GetNode(SessionData.AtMapNode.x, z);
            RaceSession race = null;
            foreach (var item in Singleton<BattleData>.Instance.RaceDic)
            {
                RaceSession session = item.Value;
                // Only races of the other camp on that exact node count. The last match wins, and
                // null is returned when none is found.
                if (session.SessionData.Camp == SessionData.Camp)
                    continue;
                if (session.SessionData.AtMapNode != node)
                    continue;
                race = session;
            }
            return race;
        }

        public void ShowSelectmonster(string iconName)
        {
            // Needs m_monsterSpriteRender, which LoadGameObjectAsync only sets for local-side
            // races.
            m_monsterSpriteRender.sprite = Singleton<BundleManager>.Instance.LoadAsset<Sprite>("sprite/monster", iconName);
        }
    }
}
