/*
 * Connects the map view to battle input signals and runs the magic-skill placement flow.
 * OnRegister subscribes view handlers and its own magic handlers to the shared BattleSignal and
 * PlayerSignal singletons and to the injected MapSignal, then builds the map once right away.
 * OnRemove unsubscribes the same set, so each added listener needs a matching removal. A magic
 * gesture runs down, drag, then fire. Down records the selected magic id in the session and
 * initialises the lazily created MoveMagicCtrl with its config. Drag raycasts the first touch onto
 * the placement layer. Fire plays the skill only if a drag happened, then resets the selection to
 * -1.
 */
using UnityEngine;
using BelriLix;
using ConfigData;

namespace CellWar
{
    public class MapMediator : MediatorBase
    {
        [Inject]
        public MapView ViewContext { get; set; }
        [Inject]
        public MapSignal SglMap { get; set; }
        [Inject]
        public MapModel model { get; set; }
        /// <summary>
        /// Backing field for moveMagicCtrl; it stays null until the property is first read.
        /// </summary>
        MoveMagicCtrl m_moveMagicCtrl;

        /// <summary>
        /// Last touch and its screen position, read only inside MagicDragEvent.
        /// </summary>
        Touch touch;
        Vector2 pos;
        /// <summary>
        /// Creates the controller on first access, so every magic handler shares one instance for
        /// the mediator's lifetime.
        /// </summary>
        private MoveMagicCtrl moveMagicCtrl
        {
            get
            {
                if (m_moveMagicCtrl == null)
                {
                    m_moveMagicCtrl = new MoveMagicCtrl();
                }
                return m_moveMagicCtrl;
            }
        }
        public override void OnRegister()
        {
            base.OnRegister();

            // View handlers are attached directly as listeners, so the view receives race gestures
            // without going through this mediator.
            Singleton<BattleSignal>.Instance.RaceClickDownSignal.AddListener(ViewContext.RaceClickDownEvent);
            Singleton<BattleSignal>.Instance.RaceDragSignal.AddListener(ViewContext.RaceDragEvent);
            Singleton<BattleSignal>.Instance.RaceClickUpSignal.AddListener(ViewContext.RaceClickUpEvent);
            Singleton<BattleSignal>.Instance.RaceLongClickUpSignal.AddListener(ViewContext.RaceLongClickUpEvent);
            Singleton<BattleSignal>.Instance.RaceTouchDownSignal.AddListener(ViewContext.RaceTouchDownEvent);
            Singleton<BattleSignal>.Instance.MagicDownSignal.AddListener(MagicDownEvent);
            Singleton<BattleSignal>.Instance.MagicDragSignal.AddListener(MagicDragEvent);
            Singleton<BattleSignal>.Instance.MagicFireSignal.AddListener(MagicFireEvent);
            Singleton<BattleSignal>.Instance.MagicTouchDownSignal.AddListener(MagicTouchDownEvent);
            Singleton<BattleSignal>.Instance.LongPressRaceSignal.AddListener(ViewContext.LongPressRaceEvent);
            Singleton<BattleSignal>.Instance.BuildedRaceDragSignal.AddListener(ViewContext.BuildedRaceDragEvent);
            Singleton<BattleSignal>.Instance.BuildedRaceDragOverSignal.AddListener(ViewContext.BuildedRaceDragOverEvent);
            // Each later entry into a fight room rebuilds the map through InitMap.
            Singleton<PlayerSignal>.Instance.EnterFightRoom.AddListener(ViewContext.InitMap);



            // Builds the map now as well, before any EnterFightRoom signal arrives.
            ViewContext.InitMap();

            SglMap.TowerPosSignal.AddListener(ViewContext.SetTowerStateEvent);
            SglMap.TowerPosReSetSignal.AddListener(ViewContext.ResetTowerStateEvent);
            SglMap.FogVisualFieldSignSignal.AddListener(ViewContext.FogVisualFieldSignEvent);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            // Removal mirrors OnRegister one for one; a listener left on the singleton signals
            // would keep referencing this view after it is removed.
            Singleton<BattleSignal>.Instance.RaceClickDownSignal.RemoveListener(ViewContext.RaceClickDownEvent);
            Singleton<BattleSignal>.Instance.RaceDragSignal.RemoveListener(ViewContext.RaceDragEvent);
            Singleton<BattleSignal>.Instance.RaceClickUpSignal.RemoveListener(ViewContext.RaceClickUpEvent);
            Singleton<BattleSignal>.Instance.RaceLongClickUpSignal.RemoveListener(ViewContext.RaceLongClickUpEvent);
            Singleton<BattleSignal>.Instance.RaceTouchDownSignal.RemoveListener(ViewContext.RaceTouchDownEvent);
            Singleton<BattleSignal>.Instance.MagicDownSignal.RemoveListener(MagicDownEvent);
            Singleton<BattleSignal>.Instance.MagicDragSignal.RemoveListener(MagicDragEvent);
            Singleton<BattleSignal>.Instance.MagicFireSignal.RemoveListener(MagicFireEvent);
            Singleton<BattleSignal>.Instance.MagicTouchDownSignal.RemoveListener(MagicTouchDownEvent);
            Singleton<BattleSignal>.Instance.LongPressRaceSignal.RemoveListener(ViewContext.LongPressRaceEvent);
            Singleton<BattleSignal>.Instance.BuildedRaceDragSignal.RemoveListener(ViewContext.BuildedRaceDragEvent);
            Singleton<BattleSignal>.Instance.BuildedRaceDragOverSignal.RemoveListener(ViewContext.BuildedRaceDragOverEvent);
            Singleton<PlayerSignal>.Instance.EnterFightRoom.RemoveListener(ViewContext.InitMap);
            SglMap.TowerPosSignal.RemoveListener(ViewContext.SetTowerStateEvent);
            SglMap.TowerPosReSetSignal.RemoveListener(ViewContext.ResetTowerStateEvent);
            SglMap.FogVisualFieldSignSignal.RemoveListener(ViewContext.FogVisualFieldSignEvent);
        }

        /// <summary>
        /// Stores the id as the session's current magic and loads its config so the controller can
        /// prepare the preview.
        /// </summary>
        private void MagicDownEvent(int id)
        {
            Singleton<GameData>.Instance.SelfSession.CurSelectMagicId = id;
            MagicConfigData data = Singleton<ConfigDataManager<MagicConfigData>>.Instance.GetConfigData(id);
            moveMagicCtrl.Init(data);
        }
        private void MagicDragEvent()
        {
            // Records that a drag occurred; MagicFireEvent plays the skill only when this flag is
            // set.
            if (!magicCreated)
            {
                magicCreated = true;
            }

            // Requires an active touch, since Input.GetTouch(0) throws when touchCount is 0.
            touch = Input.GetTouch(0);
            pos = touch.position;
            Ray ray = Camera.main.ScreenPointToRay(pos);
            RaycastHit hit;
            // Bit mask with only the RaceDisplayArea layer set; rays stop at 200 units and ignore
            // every other layer.
            int layerMask = 1 << LayerMask.NameToLayer("RaceDisplayArea");
            // When the ray misses, no point is passed to the controller this frame.
            if (Physics.Raycast(ray, out hit, 200f, layerMask))
            {
                moveMagicCtrl.JudgeAccuratePoint(hit.point);
            }
        }

        bool magicCreated;
        bool magicable;
        private void MagicFireEvent()
        {
            //发送魔法技能命令
            if (magicCreated)
            {
                // The flag is cleared before playing, so a second fire without a new drag does
                // nothing.
                magicCreated = false;
                moveMagicCtrl.PlaySkill();
                SglMap.PlayMagicEndSignal.Dispatch();
            }
            // Cleared even when no drag happened; for example, a tap without movement cancels the
            // chosen magic.
            Singleton<GameData>.Instance.SelfSession.CurSelectMagicId = -1;
        }

        private void MagicTouchDownEvent()
        {
            // Hides the preview object on a fresh touch, but only if the controller has created
            // one.
            if (moveMagicCtrl.previewMagic != null)
            {
                moveMagicCtrl.previewMagic.tran.gameObject.SetActive(false);
            }
        }

        MapNode magicNode;
        Vector3 magicPos;
        int magicSkillId;


        /// <summary>
        /// Parses WarningRange so that only "2_2" maps to twoByTwo: it splits into ["2","2"] and
        /// matches, while "3_3", "2" or null stay none and log an error naming the skill id.
        /// </summary>
        LimitType GetLimitType(int skillId, string warningRance)
        {
            LimitType limitType = LimitType.none;
            if (!string.IsNullOrEmpty(warningRance))
            {
                string[] limits = warningRance.Split('_');
                if (limits.Length == 2 && limits[0] == limits[1] && limits[0] == "2")
                {
                    limitType = LimitType.twoByTwo;
                }
            }
            if (limitType == LimitType.none)
            {
                Debug.LogError("MagicConfigData表" + skillId + "技能,WarningRange配置不正确");
            }
            return limitType;
        }
    }
}
