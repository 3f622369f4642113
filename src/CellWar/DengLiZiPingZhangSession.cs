/*
 * A bunker-type monster session that, on each update, gathers same-camp monsters standing in an
 * entry box beside it and packs them into square slots around its own position. Load time builds
 * the SquarePacker and the entry box in local space. ComputeWorldZone places that box in the
 * world, mirrored by host or guest side, and MoveByTarget places it again after each move.
 * Admitted monsters are kept in _sessions and linked back through PingZhangData. They are moved to
 * their slots whenever a new one joins or the bunker moves, and on death each held monster is
 * released and unlinked.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CellWar
{
    public class DengLiZiPingZhangSession : MonsterSession
    {
        /// <summary>
        /// _zone is the entry box relative to the bunker. _worldZone is the same box shifted to the
        /// bunker's current position and side, and it is the box UpdateSession tests monsters
        /// against.
        /// </summary>
        private Bounds _zone;
        private Bounds _worldZone;

        /// <summary>
        /// Packs occupants into a square of side 2*ShapeRadius. UpdateSession and MoveByTarget
        /// subtract ShapeRadius from each node's cx and cy, treating them as coordinates inside
        /// that square measured from a corner.
        /// </summary>
        private SquarePacker _packer;
        /// <summary>
        /// Every monster admitted to the bunker, in admission order. OnDeathEnter walks this list
        /// to release them.
        /// </summary>
        private readonly List<MonsterSession> _sessions = new List<MonsterSession>();
        private readonly List<MonsterSession> _sessionsToMove = new List<MonsterSession>();
        /// <summary>
        /// Scratch arrays reused by CheckCanPlaceAround for the eight neighbouring cells and their
        /// failed results, so no array is allocated per call.
        /// </summary>
        private readonly Bounds[] _unOrderedBounds = new Bounds[8];
        private readonly SearchResult[] _searchResults = new SearchResult[8];

        /// <summary>
        /// Outcome of testing a cell. Success means it is free, Failed means another bunker stands
        /// in it, and OverRange means its centre is off the ground navigation map.
        /// </summary>
        private enum SearchResult
        {
            Success,
            Failed,
            OverRange
        }

        public DengLiZiPingZhangSession() : base()
        {

        }

        protected override void OnLoadEntityBegin()
        {
            base.OnLoadEntityBegin();

            _packer = new SquarePacker(ShapeRadius * 2, ShapeRadius * 2);
            // Worked example with ShapeRadius 1 and BunkerEnterArea 4: the centre is (0,0,-3) and
            // the size is (4,1,4). The box then spans x -2..2 and z -1..-5, starting at the
            // bunker's edge on the -z side and reaching BunkerEnterArea deep. Its height equals
            // ShapeRadius.
            _zone = new Bounds(Vector3.back * (ShapeRadius + SessionData.ConfigData.BunkerEnterArea * 0.5f), new Vector3(SessionData.ConfigData.BunkerEnterArea, ShapeRadius, SessionData.ConfigData.BunkerEnterArea));
            
            // This call needs _zone built first, since the world box is derived from it.
            ComputeWorldZone(SessionData.Position);
        }

        protected override void OnLoadEntityCompleted()
        {
            base.OnLoadEntityCompleted();
        }

        void SetCollisiion(Vector3 position)
        {
        }

        protected override void InitState()
        {
            if (m_fsm == null)
            {
                // The manager is created only if none exists. The states are then registered and
                // the machine is started, with Start last so that every state is already added
                // when it runs.
                m_fsm = new BelriLix.FsmStateManager<MonsterSession>(this);
            }
            m_fsm.Add<BirthState>();
            m_fsm.Add<Idletate>();
            m_fsm.Add<DeathState>();
            m_fsm.Add<BeHitState>();
            m_fsm.Add<DestroyState>();

            m_fsm.Start();
        }

        protected override void InitAnimator()
        {
            base.InitAnimator();

            var animComponent = AddElement<AnimationComponent>();
            animComponent.Init(this, m_monsterGo.transform, SessionData.Id, "ActionId");

            var startLayerName = "Base Layer.Birth";
            var idleLayerName = "Base Layer.Idle";
            var layerName = "Base Layer.Death";

            // Each state path gets an index (0, 1, 5), and its end frame is looked up in the
            // config by the same path string. The config therefore needs an entry for all three
            // names.
            animComponent.AddState(startLayerName, 0, SessionData.ConfigData.AnimationsEndFrames[startLayerName]);
            animComponent.AddState(idleLayerName, 1, SessionData.ConfigData.AnimationsEndFrames[idleLayerName]);
            animComponent.AddState(layerName, 5, SessionData.ConfigData.AnimationsEndFrames[layerName]);

            var animatorSystem = BelriLix.Singleton<SimpleECS.EntityManager>.Instance.GetSystem<AnimatorSystem>();
            // These callbacks route this entity's animation enter, exit and update events to the
            // shared AnimatorSystem.
            animComponent.OnEnter = animatorSystem.OnAnimationEnter;
            animComponent.OnExit = animatorSystem.OnAnimationExit;
            animComponent.OnUpdate = animatorSystem.OnAnimationUpdate;
        }

        void ComputeWorldZone(Vector3 targetPos)
        {
            // The host adds the local centre and the guest subtracts it, which mirrors the box to
            // +z for the guest. With centre (0,0,-3) and target (5,0,10), the host box is centred
            // at (5,0,7) and the guest box at (5,0,13). The size is kept unchanged.
            var worldPos = SessionData.PlayerSession.TheHostGuestType == HostGuestType.Host ? targetPos + _zone.center : targetPos - _zone.center;
            _worldZone = new Bounds(worldPos, _zone.size);
        }

        public override void UpdateSession(int frameIndex)
        {
            base.UpdateSession(frameIndex);

            // Dead bunkers and bunkers still in the Birth state admit no one.
            if (SessionData.IsDeath || SessionData.SessionState == SessionStateType.Birth)
            {
                return;
            }

            var monsterDic = BelriLix.Singleton<BattleData>.Instance.MonsterDic;
            foreach (var item in monsterDic)
            {
                var monsterSession = item.Value;
                var monsterData = monsterSession.SessionData;
                var monsterPos = monsterSession.BodyPosition;
                // A monster qualifies only when all of these hold: it is in StandBy, Idle, Walk or
                // Attack; it is not already in a bunker; it is in the same camp; its type is
                // listed in BunkerEnterHash; and its body is inside _worldZone. The y axis counts
                // in that test, so the body must be within ShapeRadius/2 of the box's centre
                // height.
                if (monsterData.SessionState != SessionStateType.StandBy &&
                    monsterData.SessionState != SessionStateType.Idle &&
                    monsterData.SessionState != SessionStateType.Walk &&
                    monsterData.SessionState != SessionStateType.Attack)
                {
                    continue;
                }

                if (monsterData.IsInBunker)
                {
                    continue;
                }

                if (monsterData.Camp != SessionData.Camp)
                {
                    continue;
                }

                if (!SessionData.ConfigData.BunkerEnterHash.Contains(monsterData.ConfigData.TypeId))
                {
                    continue;
                }

                if (!_worldZone.Contains(monsterPos))
                {
                    continue;
                }

                var node = new NodeData(monsterSession);

                // When the packer has no room, the monster is skipped and stays outside. Later
                // updates test it again.
                if (!_packer.TryAdd(node))
                {
                    continue;
                }

                _sessions.Add(monsterSession);
                // The monster's data points back at this bunker's data until OnDeathEnter clears
                // the link.
                monsterSession.SessionData.PingZhangData = SessionData;

                // Every packed occupant, not just the new one, is sent to its slot again. Example
                // with ShapeRadius 2: a node at cx 1, cy 3 lands at BodyPosition + (-1,0,1). When
                // Forward.z is negative it lands at BodyPosition + (1,0,-1), which mirrors the
                // layout for the other side.
                foreach (var packedNode in _packer.nodeList)
                {
                    var to = BodyPosition + new Vector3(packedNode.cx - ShapeRadius, 0, packedNode.cy - ShapeRadius) * Mathf.Sign(SessionData.Forward.z);
                    (packedNode.data as NodeData).session.MoveByTarget(to);
                }
                // BeginEnterBunker is called only after the whole layout has been moved.
                monsterSession.BeginEnterBunker(this);
            }
        }

        public void BeginEnterPingZhangEffect(MonsterSession session)
        {

        }

        public void AfterEnterPingZhangEffect(MonsterSession session)
        {
            // Both After methods forward to the occupant, passing this bunker as the argument.
            session.AfterEnterPingZhangEffect(this);
        }

        public void AfterEnterPingZhangSkill(MonsterSession session)
        {
            session.AfterEnterPingZhangSkill(this);
        }

        public override void MoveByTarget(Vector3 target)
        {
            // Occupants are laid out around target rather than BodyPosition, using the same
            // formula as UpdateSession, and each one is told that the bunker moved.
            base.MoveByTarget(target);
            SetCollisiion(target);

            foreach (var node in _packer.nodeList)
            {
                var to = target + new Vector3(node.cx - ShapeRadius, 0, node.cy - ShapeRadius) * Mathf.Sign(SessionData.Forward.z);
                var session = (node.data as NodeData).session;
                session.MoveByTarget(to);
                session.OnBunkerMoved(this);
            }
            // The entry box is recomputed last so that it follows the bunker to target.
            ComputeWorldZone(target);
        }

        public bool CanPlaced(Vector3 gridCenter, float gridWidth, float gridHeight)
        {
            return true;
        }

        private bool GridHasMonster(Bounds bounds, List<MonsterSession> sessionsToMove)
        {
            // Adds to sessionsToMove every monster whose body lies in bounds and that is not yet
            // in a bunker, then reports whether the list is non-empty. The list is not cleared
            // first, so entries already in it also count.
            var monsterDic = BelriLix.Singleton<BattleData>.Instance.MonsterDic;
            foreach (var item in monsterDic)
            {
                MonsterSession session = item.Value;

                var pos = session.BodyPosition;
                if (bounds.Contains(pos))
                {
                    if (session.SessionData.IsInBunker == false)//已经在掩体不能加入
                    {
                        sessionsToMove.Add(session);
                    }
                }
            }
            return sessionsToMove.Count > 0;
        }

        private SearchResult CheckCanPlaceAround(Bounds bounds, int offset, out Bounds boundsPlaced)
        {
            // Despite its name, extents holds the full size, so the eight cells are whole
            // neighbours of bounds. With offset 1 and size (2,*,2), the centres sit 2 units away
            // on each axis, and offset 2 reaches the ring beyond. The cells are shuffled so that
            // the first free one found is random.
            var center = bounds.center;
            var extents = bounds.size;
            _unOrderedBounds[0] = new Bounds(center + new Vector3(0, 0, extents.z) * offset, extents);
            _unOrderedBounds[1] = new Bounds(center + new Vector3(extents.x, 0, extents.z) * offset, extents);
            _unOrderedBounds[2] = new Bounds(center + new Vector3(extents.x, 0, 0) * offset, extents);
            _unOrderedBounds[3] = new Bounds(center + new Vector3(extents.x, 0, -extents.z) * offset, extents);
            _unOrderedBounds[4] = new Bounds(center + new Vector3(0, 0, -extents.z) * offset, extents);
            _unOrderedBounds[5] = new Bounds(center + new Vector3(-extents.x, 0, -extents.z) * offset, extents);
            _unOrderedBounds[6] = new Bounds(center + new Vector3(-extents.x, 0, 0) * offset, extents);
            _unOrderedBounds[7] = new Bounds(center + new Vector3(-extents.x, 0, extents.z) * offset, extents);
            RandomTool.Shuffle(_unOrderedBounds);

            var searchResultCount = _unOrderedBounds.Length;

            // The loop returns on the first Success. _searchResults is filled only for cells that
            // failed, so all eight entries are filled when the loop runs to the end.
            for (int i = 0; i < searchResultCount; i++)
            {
                var searchResult = CheckCanPlaceGrid(_unOrderedBounds[i]);
                if (searchResult == SearchResult.Success)
                {
                    boundsPlaced = _unOrderedBounds[i];
                    return SearchResult.Success;
                }
                else
                {
                    _searchResults[i] = searchResult;
                }
            }
            boundsPlaced = new Bounds();

            // OverRange is returned only when all eight cells were off the map. Any cell blocked
            // by a bunker makes the result Failed.
            for (int i = 0; i < searchResultCount; i++)
            {
                if (_searchResults[i] != SearchResult.OverRange)
                {
                    return SearchResult.Failed;
                }
            }
            return SearchResult.OverRange;
        }

        private SearchResult CheckCanPlaceGrid(Bounds bounds)
        {
            var nodeManager = BelriLix.Singleton<SimpleAstar.AstarPathManager>.Instance.GetNodeManager(SimpleAstar.MapNavigationType.Ground);
            // Only the cell's centre is checked against the map.
            if (!nodeManager.IsPositionInMap(bounds.center))
            {
                return SearchResult.OverRange;
            }

            var monsterDic = BelriLix.Singleton<BattleData>.Instance.MonsterDic;
            foreach (var item in monsterDic)
            {
                var session = item.Value;
                // Only DengLiZiPingZhangSession bodies block a cell; ordinary monsters standing in
                // it do not.
                if (!(session is DengLiZiPingZhangSession))
                {
                    continue;
                }
                var pos = session.BodyPosition;
                if (bounds.Contains(pos))
                {
                    return SearchResult.Failed;
                }
            }

            return SearchResult.Success;
        }

        public override void OnBeHitEnter(MonsterSession other)
        {
            base.OnBeHitEnter(other);

            ExteriorComponent exterior = GetElement<ExteriorComponent>();
            if (exterior != null)
            {
                // The flag is set only when an ExteriorComponent is attached.
                exterior.IsPingZhangBeHit = true;
            }
        }

        public override void OnDeathEnter(MonsterSession other)
        {
            var i = 0;
            var len = _sessions.Count;
            // Each occupant is told to exit and is unlinked. The list is then cleared, and only
            // after that does the base death handling run.
            for (; i < len; i++)
            {
                var session = _sessions[i];
                session.OnExitBunker(this);
                session.SessionData.PingZhangData = null;
            }
            _sessions.Clear();

            base.OnDeathEnter(other);
        }
    }
}
