/*
 * Runs the battle screen. Awake creates the race, monster, magic, cost and expression sub-views
 * with rootView set to this view, loads the selection-marker model and the guide mask, and starts
 * the entry tween that ends in VSEndSignal. Update reads the first touch and passes it to the
 * down, move and up handlers. These handlers share curRaceId, curMagicId, isUIClicking,
 * isTouching, isTouchDrag and isVacantTouch to decide between dragging a building card, dragging a
 * magic card, or tapping or dragging one of the player's own buildings found by raycast. Selecting
 * a building swaps the card rows through coroutines, and showTpye and selectRaceCountId remember
 * which row is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using MonoEngine;
using strange.extensions.signal.impl;
using ConfigData;
using DG.Tweening;
using BelriLix;

namespace CellWar
{
    public class PlayerNameData
    {
        public Transform tran;
        public Text text;
    }
    /// <summary>
    /// Per-card UI handles for one building card. ButtonDownEvent looks up the dragged card in
    /// raceView.raceDataList by typeId, and the up and move handlers then use its image and
    /// monsterTran.
    /// </summary>
    public class PanelRaceData
    {
        public int typeId;
        public Transform tran;
        public EventTriggerBase btn;
        public Text levelText;
        public Image image;
        public GameObject mask;
        public Text cost;
        public Text name;
        public Transform monsterTran;
        public List<int> monsterIdList;
        public List<Tweener> tweenerList;
        public Tweener moveTweener;
        public Tweener floatTweener;
        public float tweenerValue;
        public bool tweenerable;
    }
    public class RaceMonsterData
    {
        public Transform m_tran;
        public Vector3 m_vtr;
        public Image m_frame;
        public Image m_image;
    }
    public class PanelMonsterData
    {
        public int typeId;
        public Transform tran;
        public Transform progress;
        public Image progressImage;
        public Material progressMat;
        public EventTriggerBase btn;
        public Image image;
        public Transform countLimitTran;
        public Text countLimit;
        public Transform countLimitBackGround;
        public Transform popTran;
        public Text popCost;
        public Transform rotateTran;
        public Text nameText;
        public Transform mask;
        public Transform lockTip;
        public Text limitText;
        public Tweener moveTweener;
        public Tweener floatTweener;
        public float tweenerValue;
        public bool tweenerable;
    }
    public class MagicData
    {
        public int typeId;
        public Transform tran;
        public Image image;
        public EventTriggerListener btn;
        public Text cost;
        public Image coolDown;
        public Image coolGroundback;
        public Image energyImage;
        public Tweener floatTweener;
        public float tweenerValue;
        public bool tweenerable;
    }
    public class BattleMagicData : PrewarCardData
    {
        public Image progressImage;
        public Tweener moveTweener;
        public Tweener floatTweener;
        public float tweenerValue;
        public bool tweenerable;
    }
    public class BattleView : BelriLix.ViewBase
    {
        // 信号
        public Signal<int> LongPressRaceSignal = new Signal<int>();
        /// <summary>
        /// Raised by ButtonMoveEvent on every move while an already placed building is being
        /// dragged. BuildedRaceOverSignal is raised once, in ButtonUpEvent, when that drag is
        /// released.
        /// </summary>
        public Signal BuildedRaceDragSignal = new Signal();
        public Signal BuildedRaceOverSignal = new Signal();
        /// <summary>
        /// Raised when the background's entry tween in StartTween completes, which is the last of
        /// the four entry tweens to be set up.
        /// </summary>
        public Signal VSEndSignal = new Signal();

        
        public RaceBattleView raceView;
        /// <summary>
        /// Building-card count recorded by the last GetCardInitPos call; DisplayAniMainUI passes it
        /// to magicView.ShowTime when the main row comes back.
        /// </summary>
        public int RaceCount = 0;
        public MonsterBattleView monsterView;
        public MagicBattleVIew magicView;
        public CostBattleView costView;
        public ExpressionBattleView expressionView;
        public bool selectRaceDraging = false; // 拖动建造新建筑
        /// <summary>
        /// Type id of the building card being dragged; any value above zero puts ButtonDownEvent,
        /// ButtonMoveEvent and ButtonUpEvent into building-card mode.
        /// </summary>
        public int curRaceId;
        private PanelRaceData curRacePanelData;
        public bool selectMagicDraging = false;
        /// <summary>
        /// Type id of the magic card being dragged; above zero selects the magic branch of each
        /// touch handler.
        /// </summary>
        public int curMagicId;
        /// <summary>
        /// True while a button set up by SetUIBtnIdentify is held down, so that press does not also
        /// start a world touch or a card drag.
        /// </summary>
        public bool isUIClicking = false;
        private bool isTouching = false;
        /// <summary>
        /// Becomes true once a world press has moved more than 50 pixels from where it started.
        /// </summary>
        private bool isTouchDrag = false;
        /// <summary>
        /// True when GetHit found no selectable own building for the current press; releasing such
        /// a press returns to the main card row.
        /// </summary>
        private bool isVacantTouch = false;
        
        public BelriLix.ConfigDataManager<ConfigData.RaceConfigData> raceConfig;
        public BelriLix.ConfigDataManager<ConfigData.MonsterConfigData> monsterConfig;
        public BelriLix.ConfigDataManager<ConfigData.MagicConfigData> magicConfig;
        
        enum ShowType { Race, Monster }

        const float waitTimeValue = 0.05f;
        public float CardOriginalY = -330f;

        public float CardHidePos = -210f;
        public float tweenerTime = 0.5f;
        public float changYTime = 0.1f;
        public WaitForSeconds waitTime = new WaitForSeconds(waitTimeValue);

        public float CardWidth = 130.5f;
        public float CardIntervel = 20f;
        /// <summary>
        /// Gap placed between the building or monster group and the magic group by both layout
        /// helpers.
        /// </summary>
        public float MonsterMagicCardIntervel = 65f;

        public float CardBirthDelay = 0.2f;
        public float CardBirthIntervel = 0.1f;

        public float CardTransTime = 0.6f;

        /// <summary>
        /// Race while the main card row is shown, Monster while a building's monster cards are
        /// shown; SelectRaceEvent switches on it.
        /// </summary>
        private ShowType showTpye;

        /// <summary>
        /// RaceDic key of the selected building; DisplayBattleMainUI resets it to 0.
        /// </summary>
        public int selectRaceCountId;

        public int selectProgressMonsterId;

        private Coroutine raceShowCoroutine;
        private Coroutine monsterShowCoroutine;
        private Coroutine magicShowCoroutine;

        private Transform selectPointTip;
        private Transform selectRaceTip;
        private Transform selectedTip;
        private Transform moveTip;
        private Transform shadowTip;

        private Transform _helpBtn;
        private Transform _guideMask;

        public CardSortType CardType;

        public float RaceInitPos;

        /// <summary>
        /// Maps a building type id to the x of its first monster card, as built by
        /// GetMonsterCardInitPos; the display methods fall back to RaceInitPos for types that are
        /// not in it.
        /// </summary>
        public Dictionary<int, float> MonsterCardInitPosMap;

        public int CardPosIndex;
        public Transform gameTimeTran;



        protected override void Awake()
        {
            base.Awake();

            raceView = new RaceBattleView();
            raceView.rootView = this;
            monsterView = new MonsterBattleView();
            monsterView.rootView = this;
            magicView = new MagicBattleVIew();
            magicView.rootView = this;
            costView = new CostBattleView();
            costView.rootView = this;
            expressionView = new ExpressionBattleView();
            expressionView.rootView = this;


            raceConfig = Singleton<ConfigDataManager<ConfigData.RaceConfigData>>.Instance;
            monsterConfig = Singleton<ConfigDataManager<ConfigData.MonsterConfigData>>.Instance;
            magicConfig = Singleton<ConfigDataManager<ConfigData.MagicConfigData>>.Instance;

            #region tip模型

            selectPointTip = this.transform.Find("SelectTip");

            // One marker model is loaded once and then re-parented under whichever building is
            // selected. Its children Selected, MoveTip and Shadow are switched on and off for the
            // tap and drag states.
            selectRaceTip = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/race", "RaceSelect", null).transform;
            selectRaceTip.localPosition = new Vector3(0f, Singleton<BattleData>.Instance.MapY, 0f);
            selectedTip = selectRaceTip.Find("Selected");
            // Render queue 3100 comes after Unity's default transparent queue (3000), so the
            // marker draws over transparent map geometry.
            selectedTip.GetComponent<MeshRenderer>().material.renderQueue = 3100;
            selectedTip.gameObject.SetActive(false);
            moveTip = selectRaceTip.Find("MoveTip");
            moveTip.GetComponent<MeshRenderer>().material.renderQueue = 3100;
            moveTip.gameObject.SetActive(false);
            shadowTip = selectRaceTip.Find("Shadow");
            shadowTip.gameObject.SetActive(false);

            #endregion

			// 引领
            _helpBtn = transform.Find("Guide/HelpBtn");
            _helpBtn.GetComponent<Button>().onClick.AddListener(OnHelpBtnClick);

            _guideMask = transform.Find("Guide/Mask");
            _guideMask.GetComponent<Button>().onClick.AddListener(OnGuideMaskClick);

            // After this move the mask no longer belongs to this view's hierarchy, which is why
            // OnDestroy destroys it explicitly.
            _guideMask.SetParent(Singleton<ContextManager>.Instance.MiddleUICanvas, false);

            // On the first battle (key missing or 0) the key is saved as 1 and the guide opens at
            // once. Its mask button stays disabled until Update has counted GUIDE_MASK_CLOSE_DELAY
            // seconds.
            if(!Persistence.HasKey("key_first_enter_battle") || Persistence.GetInt("key_first_enter_battle") == 0)
            {
				// 设置不再是第一次进入对战
                Persistence.Set("key_first_enter_battle", 1);

                _firstEnterBattle = true;
				_guideMaskTimestamp = 0;

                _guideMask.GetComponent<Button>().interactable = false;

				OnHelpBtnClick();
			}

            StartTween();

            Singleton<MusicManager>.Instance.PlayAudio("Audio_Ui_BattleBegan2");
        }

        #region 介入信号

        /// <summary>
        /// Selects a placed building by its RaceDic key; the dictionary indexer throws if the key
        /// is absent. The lift tween is killed and the tap markers are shown before the type check,
        /// so an unknown type id logs an error and leaves the markers visible without changing the
        /// card rows.
        /// </summary>
        public void SelectRaceEvent(int raceCountId)
        {
            selectProgressMonsterId = 0;

            RaceSession race = Singleton<BattleData>.Instance.RaceDic[raceCountId];

            int raceId = Singleton<BattleData>.Instance.RaceDic[raceCountId].SessionData.ConfigData.TypeId;

            if (tweener != null)
            {
                tweener.Kill();
            }

            selectPointTip.gameObject.SetActive(true);
            selectPointTip.position = race.Data.Position;
            selectRaceTip.SetParent(race.transform, false);
            selectedTip.gameObject.SetActive(true);
            moveTip.gameObject.SetActive(false);

            if (!Singleton<GameData>.Instance.SelfSession.CurRaceDic.ContainsKey(raceId))
            {
                Debug.LogError("Race Id Error , id : " + raceId);
                return;
            }

            // The map is told about the selection before any card row changes.
            Singleton<BattleSignal>.Instance.MapClickSignal.Dispatch(race.SessionData.Id, true);

            // While a building is still generating its builder, only the main card row shows.
            // showTpye is set back to ShowType.Race, so a later select of the same building shows
            // its monster cards.
            if (RaceSystem.IsGenerateBuilder(raceCountId))
            {
                selectRaceCountId = raceCountId;
                DisplayAniMainUI();
                showTpye = ShowType.Race;
                return;
            }

            // From the Race row this switches to the building's monster cards, and
            // DisplayMainToMonsterUI sets showTpye to Monster. From the Monster row the cards are
            // swapped only when a different building is chosen, so selecting the same building
            // again changes nothing.
            switch (showTpye)
            {
                case ShowType.Race:
                    {
                        DisplayMainToMonsterUI(race);
                        selectRaceCountId = raceCountId;

                        monsterView.DisplayCurMonsterInfo(raceCountId, raceId, race);
                        break;
                    }
                case ShowType.Monster:
                    {
                        if (selectRaceCountId != raceCountId)
                        {
                            selectRaceCountId = raceCountId;
                            DisplayMonsterToMonsterUI(raceCountId, raceId, race);
                        }
                        break;
                    }
            }
        }


        #endregion

        #region 动画
        public RectTransform timeTran;
        public RectTransform roundTran;
        public RectTransform costTran;
        public RectTransform backTran;
        /// <summary>
        /// The anchored positions are read before the offsets are applied, so each tween ends at
        /// the authored layout. Time and cost start 100 up, round starts 100 left and the
        /// background starts 200 down; all of them move back over 0.6 s after a 0.2 s delay.
        /// </summary>
        private void StartTween()
        {
            var tweeningTime = 0.6f;
            var delayTime = 0.2f;
            timeTran = transform.Find("Time").GetComponent<RectTransform>();
            roundTran = transform.Find("Round").GetComponent<RectTransform>();
            costTran = transform.Find("Cost").GetComponent<RectTransform>();
            backTran = transform.Find("BackGround").GetComponent<RectTransform>();
            var timePos = timeTran.anchoredPosition;
            timeTran.anchoredPosition += Vector2.up * 100f;
            timeTran.DOAnchorPos(timePos, tweeningTime).SetDelay(delayTime);

            var roundPos = roundTran.anchoredPosition;
            roundTran.anchoredPosition -= Vector2.right * 100f;
            roundTran.DOAnchorPos(roundPos, tweeningTime).SetDelay(delayTime);

            var costPos = costTran.anchoredPosition;
            costTran.anchoredPosition += Vector2.up * 100f;
            costTran.DOAnchorPos(costPos, tweeningTime).SetDelay(delayTime);

            var backPos = backTran.anchoredPosition;
            backTran.anchoredPosition -= Vector2.up * 200;
            backTran.DOAnchorPos(backPos, tweeningTime).SetDelay(delayTime).OnComplete(() => { VSEndSignal.Dispatch(); });
        }
        #endregion






        #region 引领

        private const float GUIDE_MASK_CLOSE_DELAY = 2; 
		    private bool _firstEnterBattle = false;
        private float _guideMaskTimestamp;

        protected override void OnDestroy()
        {
            // Needed because Awake moved the mask under the middle UI canvas, so it would
            // otherwise outlive this view.
            if(_guideMask != null)
            {
                UnityEngine.Object.Destroy(_guideMask.gameObject);
            }
            base.OnDestroy();
        }

        #endregion

        //---------------------------------------touch-------------------------------------------------
        private Touch touch;
        private Vector3 mouseDownPos;
        private Vector3 hitPos;
        private int selectRaceId;
        private const float longTouchTime = 0.15f;
        private float highValue;
        /// <summary>
        /// Only Input.GetTouch(0) is read. Began, Ended and Moved each call one handler; Stationary
        /// and Canceled call none, so a canceled touch leaves isTouching unchanged.
        /// </summary>
        private void Update()
        {
            if (_firstEnterBattle)
            {
                // The time is summed frame by frame; at 60 fps, for example, about 120 frames pass
                // before the 2 s delay is reached and the mask becomes clickable.
                _guideMaskTimestamp += Time.deltaTime;

                if(_guideMaskTimestamp >= GUIDE_MASK_CLOSE_DELAY)
                {
                    _firstEnterBattle = false;

                    _guideMask.GetComponent<Button>().interactable = true;
                }
            }

            if (Input.touchCount > 0)
            {
                // touch
                touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    ButtonDownEvent(Input.mousePosition);
                }
                if (touch.phase == TouchPhase.Ended)
                {
                    ButtonUpEvent(Input.mousePosition);
                }
                if (touch.phase == TouchPhase.Moved)
                {
                    // rawPosition is where the touch began, so ButtonMoveEvent measures the total
                    // travel from the press point rather than the step since the last frame.
                    ButtonMoveEvent(touch.position, touch.rawPosition);
                }
            }
        }

        #region Touch
        /// <summary>
        /// Three cases are checked in order: a building-card drag when curRaceId is set, a
        /// magic-card drag when curMagicId is set, and a world tap when neither is set. Every case
        /// is skipped while isUIClicking is true. Only the world case resets isTouchDrag and runs
        /// the raycast.
        /// </summary>
        private void ButtonDownEvent(Vector3 pos)
        {
            if (curRaceId > 0 && !isUIClicking)
            {
                curRacePanelData = raceView.raceDataList.Find(a => a.typeId == curRaceId);
                // 开始拖拽建筑
                Singleton<BattleSignal>.Instance.RaceTouchDownSignal.Dispatch();
                isTouching = true;
                selectRaceDraging = true;
            }
            if (curMagicId > 0 && !isUIClicking)
            {
                // 开始拖拽魔法
                magicView.MagicClickDrag(null);
                magicView.MagicTouchDownSignal.Dispatch();
                isTouching = true;
            }
            if (curRaceId <= 0 && curMagicId <= 0 && !isUIClicking)
            {
                // 点击建筑，并判断射线
                isTouchDrag = false;
                isTouching = true;
                // Input.mousePosition follows the first touch on touch devices, so the raycast
                // starts at the press point.
                GetHit(Input.mousePosition);
            }
        }
        /// <summary>
        /// The card branches clear isTouching first, so the world branch below runs only for
        /// presses that began in world mode. A vacant tap returns to the main row. A tap on a
        /// selectable building ends any building drag and then selects that building through
        /// SelectRaceEvent.
        /// </summary>
        private void ButtonUpEvent(Vector3 pos)
        {
            if (curRaceId > 0 && isTouching)
            {
                raceView.SelectUp(curRacePanelData.image.transform);
                isTouching = false;
            }
            if (curMagicId > 0 && isTouching)
            {
                magicView.MagicClickUp(null);
                isTouching = false;
            }
            if (isTouching)
            {
                if (isVacantTouch)
                {
                    DisplayBattleMainUI();
                }
                else
                {
                    if (isTouchDrag)
                    {
                        BuildedRaceOverSignal.Dispatch();
                    }
                    SelectRaceEvent(selectRaceId);
                }
                isTouching = false;
                isTouchDrag = false;
            }
        }
        /// <summary>
        /// A world press becomes a drag once it has moved more than 50 pixels from its start; at
        /// that moment a selected building plays the lift animation. Card drags are forwarded on
        /// every move. BuildedRaceDragSignal fires on each move after a building drag has begun.
        /// </summary>
        private void ButtonMoveEvent(Vector3 orPos, Vector3 curPos)
        {
            if (isTouching && !isTouchDrag && (Vector3.Distance(orPos, curPos) > 50))
            {
                isTouchDrag = true;
                if (selectRaceId > 0)
                {
                    MoveTouchAni();
                }
            }
            if (curRaceId > 0 && !isUIClicking)
            {
                raceView.SelectDrag(curRacePanelData.monsterTran);
            }
            if (curMagicId > 0 && !isUIClicking)
            {
                magicView.MagicClickDrag(null);
            }
            if (isTouching && isTouchDrag && selectRaceId > 0)
            {
                BuildedRaceDragSignal.Dispatch();
            }
        }
        #endregion

        /// <summary>
        /// Raycasts up to 200 units against the MyRace layer only; the mask is 1 shifted left by
        /// the layer index. The hit is compared with each building's child BoxCollider. An own-camp
        /// building whose generator reports IsDeployEnd is selected and the loop stops. A matching
        /// building that fails those checks clears the selection and marks the touch vacant, and so
        /// does a miss. A hit that matches no building leaves selectRaceId and isVacantTouch as
        /// they were after the previous press.
        /// </summary>
        private void GetHit(Vector3 pos)
        {
            Ray hitRay = Camera.main.ScreenPointToRay(pos);
            RaycastHit hit;
            int layer = 1 << (LayerMask.NameToLayer("MyRace"));
            if (Physics.Raycast(hitRay, out hit, 200, layer))
            {
                foreach (KeyValuePair<int, RaceSession> race in BelriLix.Singleton<BattleData>.Instance.RaceDic)
                {
                    if (race.Value.GetComponentInChildren<BoxCollider>().transform.Equals(hit.transform))
                    {
                        GeneratorMonsterComponent generator = race.Value.GetElement<GeneratorMonsterComponent>();
                        if (race.Value.SessionData.Camp == Singleton<GameData>.Instance.SelfSession.Camp && generator != null && generator.IsDeployEnd)
                        {
                            isVacantTouch = false;
                            hitPos = hit.transform.position;
                            selectRaceId = race.Key;
                            break;
                        }
                        selectRaceId = 0;
                        isVacantTouch = true;
                    }
                }
            }
            else
            {
                selectRaceId = 0;
                isVacantTouch = true;
            }
        }
        #region parabola
        private float targetHigh = 0.5f;
        private float junpTime = 0.025f;
        private Tweener tweener;
        /// <summary>
        /// Resets highValue to 0 and tweens it to 0.5 over 0.025 s, moving the building to that
        /// height at its session x and z on each update. Its x and y scale then pulse to 1.1, then
        /// 0.95, then 1, each step taking 0.025 s. The marker switches from the tap look to the
        /// move-and-shadow look, and LongPressRaceSignal carries the building's RaceDic key.
        /// </summary>
        private void MoveTouchAni()
        {
            highValue = 0f;
            RaceSession race = BelriLix.Singleton<BattleData>.Instance.RaceDic[selectRaceId];

            // The earlier tween is killed so that two tweens never drive highValue at the same
            // time.
            if (tweener != null)
            {
                tweener.Kill();
            }
            tweener = DOTween.To(() => highValue, x => { highValue = x; }, targetHigh, junpTime)
                .OnUpdate(() => { race.MoveByTarget(new Vector3(race.SessionData.Position.x, highValue, race.SessionData.Position.z)); })
                .OnComplete(() =>
                {
                    race.transform.DOScale(new Vector3(1.1f, 1.1f, 1f), junpTime).OnComplete(() =>
                    {
                        race.transform.DOScale(new Vector3(.95f, .95f, 1f), junpTime).OnComplete(() =>
                        {
                            race.transform.DOScale(Vector3.one, junpTime);
                        });
                    });
                });

            selectRaceTip.SetParent(race.transform, false);


            selectPointTip.gameObject.SetActive(false);
            selectedTip.gameObject.SetActive(false);
            moveTip.gameObject.SetActive(true);
            shadowTip.gameObject.SetActive(true);

            LongPressRaceSignal.Dispatch(selectRaceId);

        }
        #endregion
        #region  按钮identify
        /// <summary>
        /// Assigns the onDown and onUp handlers, replacing any that were already set on the button.
        /// While the button is held, isUIClicking blocks world presses, card drag starts and card
        /// drag moves.
        /// </summary>
        public void SetUIBtnIdentify(EventTriggerBase btn)
        {
            btn.onDown = (a, b) => { isUIClicking = true; };
            btn.onUp = (a, b) => { isUIClicking = false; };
        }
        #endregion
        #region 卡牌显示动画
        /// <summary>
        /// Stops any card-row coroutine still running, so a new row transition does not interleave
        /// with an unfinished one.
        /// </summary>
        private void StopCardCoroutine()
        {
            if (raceShowCoroutine != null)
            {
                StopCoroutine(raceShowCoroutine);
            }
            if (monsterShowCoroutine != null)
            {
                StopCoroutine(monsterShowCoroutine);
            }
            if (magicShowCoroutine != null)
            {
                StopCoroutine(magicShowCoroutine);
            }
        }
        /// <summary>
        /// Fully deselects: tells the map -1 and false, hides every marker, and resets showTpye to
        /// Race and selectRaceCountId to 0, so the next SelectRaceEvent opens monster cards.
        /// </summary>
        public void DisplayBattleMainUI()
        {
            Singleton<BattleSignal>.Instance.MapClickSignal.Dispatch(-1, false);
            DisplayAniMainUI();
            selectPointTip.gameObject.SetActive(false);
            selectedTip.gameObject.SetActive(false);
            moveTip.gameObject.SetActive(false);
            shadowTip.gameObject.SetActive(false);

            showTpye = ShowType.Race;
            selectRaceCountId = 0;
        }
        /// <summary>
        /// Hides the monster cards (count 6), shows the building cards, and lays out the magic
        /// cards after RaceCount building cards starting at RaceInitPos.
        /// </summary>
        private void DisplayAniMainUI()
        {
            float timeValue = 0f;

            StopCardCoroutine();

            monsterShowCoroutine = StartCoroutine(monsterView.ShowTime(false, 0f, 6));

            raceShowCoroutine = StartCoroutine(raceView.ShowTime(true, 0f));

            magicShowCoroutine = StartCoroutine(magicView.ShowTime(RaceCount, timeValue, RaceInitPos));

            if (tweener != null)
            {
                tweener.Kill();
            }
            // When selectRaceId is still a RaceDic key, that building is tweened from targetHigh
            // down to MapY. highValue is set to 0.5 first, so a building that was never lifted is
            // also moved to 0.5 before it settles.
            if (BelriLix.Singleton<BattleData>.Instance.RaceDic.ContainsKey(selectRaceId))
            {
                RaceSession race = BelriLix.Singleton<BattleData>.Instance.RaceDic[selectRaceId];
                highValue = targetHigh;
                tweener = DOTween.To(() => highValue, x => { highValue = x; }, Singleton<BattleData>.Instance.MapY, junpTime)
                    .OnUpdate(() => { race.MoveByTarget(new Vector3(race.SessionData.Position.x, highValue, race.SessionData.Position.z)); });
            }
        }
        /// <summary>
        /// Uses the building type's entry in MonsterCardInitPosMap as the start x, or RaceInitPos
        /// when there is none. The monster and magic rows are sized by the building's
        /// CurMonsterList count.
        /// </summary>
        private void DisplayMainToMonsterUI(RaceSession race)
        {
            float timeValue = RaceInitPos;
            if (MonsterCardInitPosMap.ContainsKey(race.SessionData.ConfigData.TypeId))
            {
                timeValue = MonsterCardInitPosMap[race.SessionData.ConfigData.TypeId];
            }

            StopCardCoroutine();

            raceShowCoroutine = StartCoroutine(raceView.ShowTime(false, 0f));

            monsterShowCoroutine = StartCoroutine(monsterView.ShowTime(true, timeValue, race.SessionData.CurMonsterList.Count));

            magicShowCoroutine = StartCoroutine(magicView.ShowTime(race.SessionData.CurMonsterList.Count, 0f, timeValue));
            monsterView.SetCardRot();
            showTpye = ShowType.Monster;
        }
        /// <summary>
        /// Works like DisplayMainToMonsterUI, but first hides the previous building's monster cards
        /// and leaves showTpye as Monster. Both monster coroutines run together;
        /// monsterShowCoroutine keeps only the second handle, so a later StopCardCoroutine stops
        /// only that one.
        /// </summary>
        public void DisplayMonsterToMonsterUI(int raceCountId, int raceId, RaceSession race)
        {
            float timeValue = RaceInitPos;
            if (MonsterCardInitPosMap.ContainsKey(race.SessionData.ConfigData.TypeId))
            {
                timeValue = MonsterCardInitPosMap[race.SessionData.ConfigData.TypeId];
            }

            StopCardCoroutine();

            // 隐藏建筑部分卡片
            raceShowCoroutine = StartCoroutine(raceView.ShowTime(false, 0f));

            // 隐藏当前的怪物位置
            monsterShowCoroutine = StartCoroutine(monsterView.ShowTime(false, 0f, 6));
            // 显示选择的建筑的怪物位置
            monsterShowCoroutine = StartCoroutine(monsterView.ShowTime(true, timeValue, race.SessionData.CurMonsterList.Count));
            // 显示中间位置
            magicShowCoroutine = StartCoroutine(magicView.ShowTime(race.SessionData.CurMonsterList.Count, 0f, timeValue));

            // 信息显示
            monsterView.DisplayCurMonsterInfo(raceCountId, raceId, race);
            monsterView.SetCardRot();
        }
        #endregion

        #region Generator相关

        /// <summary>
        /// Acts only when the local player's generator finished and no card is being dragged.
        /// raceId is used directly as the RaceDic key that SelectRaceEvent expects.
        /// </summary>
        public void GenerateEnd(long playerId, int raceId)
        {
            if (Singleton<GameData>.Instance.SelfSession.Id != playerId)
            {
                return;
            }

            if (curRaceId <= 0 && curMagicId <= 0)
            {
                SelectRaceEvent(raceId);
            }
        }

        #endregion

        #region 对战结算
        /// <summary>
        /// Loads the settlement panel under this view and registers its close button with
        /// SetUIBtnIdentify, so pressing that button does not count as a world touch. Win, Lost and
        /// Tie each switch on their own result object.
        /// </summary>
        public void SettlementEvent(FightResultData resultData)
        {
            GameObject obj = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/battle", "SettlementView", transform);
            SettlementView settlementView = new SettlementView();
            settlementView.tran = obj.transform;
            settlementView.InitSettlement();

            SetUIBtnIdentify(settlementView.closeBtn);

            switch (resultData.reslutType)
            {
                case GameResultType.Win: settlementView.resultWin.SetActive(true); break;
                case GameResultType.Lost: settlementView.resultLose.SetActive(true); break;
                case GameResultType.Tie: settlementView.resultTie.SetActive(true); break;
            }

            // Zero and positive scores get an explicit plus sign, while a negative score already
            // carries its minus; for example, -15 is shown as -15. Each of the three cases uses
            // its own colour tag.
            settlementView.resultScore.text = resultData.score == 0 ? string.Format("<color=#ffffff>+{0}</color>", resultData.score)
                : resultData.score > 0 ? string.Format("<color=#f8c102>+{0}</color>", resultData.score) : string.Format("<color=#ff426c>{0}</color>", resultData.score);
        }
        #endregion

        #region 其他
        /// <summary>
        /// Returns the centre x of the first card so that the whole row (buildings, gap, magic) is
        /// centred on 0, and records RaceCount and CardType. Example with 3 buildings and 2 magic
        /// cards: 3*130.5+2*20 = 431.5, 2*130.5+20 = 281, total 431.5+65+281 = 777.5, result
        /// -388.75+65.25 = -323.5. With both counts at zero the result is AllMagic with a total of
        /// 0, returning 65.25.
        /// </summary>
        public float GetCardInitPos(int raceCount, int magicCount)
        {//n个建筑，m个符咒

            RaceCount = raceCount;
            // The clamp keeps the number of gaps at 0 for an empty group, so zero cards never
            // produce a negative width.
            float raceCountTotalLenth = raceCount * CardWidth + Mathf.Clamp(raceCount - 1, 0, int.MaxValue) * CardIntervel;
            float magicCountTotalLenth = magicCount * CardWidth + Mathf.Clamp(magicCount - 1, 0, int.MaxValue) * CardIntervel;

            float totalLenth;
            if (raceCount <= 0)
            {
                totalLenth = magicCountTotalLenth;
                CardType = CardSortType.AllMagic;
            }
            else if (magicCount <= 0)
            {
                totalLenth = raceCountTotalLenth;
                CardType = CardSortType.AllMonster;
            }
            else
            {
                totalLenth = raceCountTotalLenth + MonsterMagicCardIntervel + magicCountTotalLenth;

                CardType = CardSortType.Normal;
            }
            return -1f * totalLenth * 0.5f + CardWidth * 0.5f;
        }
        /// <summary>
        /// Applies the same centring per building type, using that type's monster count. It returns
        /// null for an empty map and drops the middle gap when there is no magic card. Example with
        /// 2 monsters and 1 magic card: 281 + 130.5 + 65 = 476.5, giving -238.25 + 65.25 = -173.
        /// </summary>
        public Dictionary<int, float> GetMonsterCardInitPos(Dictionary<int, List<int>> raceMap, int magicCount)
        {
            if (raceMap.Count <= 0)
            {
                return null;
            }
            Dictionary<int, float> posMap = new Dictionary<int, float>();
            float initInterval = MonsterMagicCardIntervel;

            if (magicCount <= 0)
            {
                initInterval = 0f;
            }

            int raceTypeId;
            int monsterCount;
            float posValue;

            foreach (KeyValuePair<int, List<int>> race in raceMap)
            {
                raceTypeId = race.Key;
                monsterCount = race.Value.Count;

                float raceCountTotalLenth = monsterCount * CardWidth + Mathf.Clamp(monsterCount - 1, 0, int.MaxValue) * CardIntervel;
                float magicCountTotalLenth = magicCount * CardWidth + Mathf.Clamp(magicCount - 1, 0, int.MaxValue) * CardIntervel;

                float totalLenth = raceCountTotalLenth + magicCountTotalLenth + initInterval;

                posValue = -1f * totalLenth * 0.5f + CardWidth * 0.5f;
                posMap.Add(raceTypeId, posValue);
            }

            return posMap;
        }
        /// <summary>
        /// Always returns 0.
        /// </summary>
        public float GetXPos()
        {
            float timeValue = 0f;
            return timeValue;
        }
        #endregion

        #region 引領
        /// <summary>
        /// Opens the guide by playing its clip forward at speed 1. A negative normalizedTime is
        /// clamped to 0 first, so playback begins at the clip's first frame.
        /// </summary>
        private void OnHelpBtnClick()
        {
            Animation anim = _guideMask.GetComponent<Animation>();
            if(anim["BattleGuideOpen"].normalizedTime < 0)
            {
                anim["BattleGuideOpen"].normalizedTime = 0;
            }
            anim["BattleGuideOpen"].speed = 1;
            anim.Play("BattleGuideOpen");
        }

        /// <summary>
        /// Closes the guide by playing the same clip backwards at speed -1. A normalizedTime above
        /// 1 is clamped to 1 first, so the reverse starts from the last frame.
        /// </summary>
        private void OnGuideMaskClick()
        {
            Animation anim = _guideMask.GetComponent<Animation>();
			if(anim["BattleGuideOpen"].normalizedTime > 1)
			{
                anim["BattleGuideOpen"].normalizedTime = 1;
			}
            anim["BattleGuideOpen"].speed = -1;
            anim.Play("BattleGuideOpen");
        }
        #endregion
    }
}
