/*
 * Drives a deck-editing panel with four parts: a scrollable warehouse of monster and magic cards
 * grouped under race titles, a row of cards in the current deck, page tabs that switch between
 * saved decks, and a 3D preview model of the selected card. Init builds the cards, titles and
 * filter buttons from rootView's race config and records each race's scroll offset in filterDic;
 * ShowPage then loads the chosen deck from GameData and ShowCurCardGroup lays it out. Pointer
 * handlers on warehouse cards pass presses and drags on to the ScrollRect. A press held for
 * pressTime opens a detail view, and a short tap selects the card through GetCardTran, which
 * rebuilds the preview model. Cards are added through UsingCard and the AddCardEffect coroutine
 * and removed through the deck cards' release handler; both edit curGardGroup's id lists and then
 * call ShowCurCardGroup. The flags longClick, drag, scrollFuning, inPageAni and isPageOpen carry
 * gesture and animation state between these callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelriLix;
using DG.Tweening;
using MonoEngine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CellWar
{
	/// <summary>
	/// Not a MonoBehaviour: coroutines are started and stopped on rootView, and Init, Update and
	/// OnDestroy run only when its owner calls them.
	/// </summary>
	public class EditorCardGroupView
	{
		/// <summary>
		/// Direction of the scroll sound now playing, so ScrollValueChange starts a new sound only
		/// when the direction changes; ButtonDownEvent resets it to none.
		/// </summary>
		private enum ScrollStage
		{
			none,
			up,
			down
		}

		public PrewarSelectView rootView;

		private Transform tran;

		private EditorDynamicEffectView dynamicView;

		private int curCardCount = 0;

		/// <summary>
		/// Digit display of the deck size, built in Init from ten sprites keyed 0 to 9.
		/// </summary>
		private DigitalTool cardCountTool;

		private RectTransform selectCardFrameTran;

		private Transform selectCardGroupTran;

		private Transform wareTran;

		/// <summary>
		/// One floating card reused in two roles: the drag proxy when a deck card is pressed, and
		/// the card that flies into the deck in AddCardEffect.
		/// </summary>
		private PrewarCardData curSelectCard;

		/// <summary>
		/// Id of the warehouse card last selected. Init seeds it with the first monster id of the
		/// first race that has tabs, so the GetCardTran call in ShowPage has a card to show.
		/// </summary>
		private int curSelectCardId = 0;

		/// <summary>
		/// Set when a deck card is pressed and read by JudgeRemoveCard when it is released.
		/// </summary>
		private int curRemoveCardId = 0;

		private Vector3 curCardOriginalPos;

		private RectTransform addCardTip;

		private List<TitleRaceData> curRaceTitleList;

		private List<PrewarCardFloatData> curCardGroupList;

		private Dictionary<int, List<PrewarCardData>> gamelibCardGroupDic;

		private Transform raceTypeTran;

		/// <summary>
		/// Maps each race filter button to the content anchored y that brings that race's title to
		/// the top. It is filled in race order, and ShowFirstPos and ScrollValueChange walk it in
		/// enumeration order, expecting the offsets to rise.
		/// </summary>
		private Dictionary<FilterRaceData, float> filterDic;

		private FilterRaceData firstFilterRace;

		private Transform baseRaceBtn;

		private Transform baseRaceTitle;

		private RectTransform wareConentTran;

		private RectTransform guide;

		/// <summary>
		/// Layout constants in content units: titleDisPoint is the y of the first title, titleSize
		/// the height taken by each title, cardSizeX/cardSizeY a card cell, and dValue an extra gap
		/// under each title.
		/// </summary>
		private float titleDisPoint = -160f;

		private float titleSize = 130f;

		private float cardSizeX = 158f;

		private float cardSizeY = 230f;

		private float dValue = 10f;

		private Transform scrollTran;

		private ScrollRect scroll;

		private ScrollStage scrollStage;

		/// <summary>
		/// Content y seen on the previous scroll event; the difference to the current y gives the
		/// scroll direction.
		/// </summary>
		private float orgScrollValue;

		/// <summary>
		/// Set while a scroll started from code (GoToPos jump or SetCardLibPos) runs, so that
		/// movement plays no scroll sound; only ButtonDownEvent clears it.
		/// </summary>
		private bool scrollFuning;

		private EventTriggerListener usingBtn;

		private Transform usingTran;

		/// <summary>
		/// Resting y of the deck frame, read at the end of Init; the detail view slides the frame
		/// down by wareHidePos and back to this value.
		/// </summary>
		private float wareOriY;

		/// <summary>
		/// Deck being edited, taken from GameData's CardGroupList by ShowPage; its id lists are
		/// changed in place.
		/// </summary>
		public CardGroupInfo curGardGroup;

		/// <summary>
		/// Warehouse card currently highlighted; null until GetCardTran first finds a card.
		/// </summary>
		private PrewarCardData curSelectLibraryCard;

		private EventTriggerListener showInMainBtn;

		private Transform showInMainSelect;

		/// <summary>
		/// Deck slot i sits at x = wareStartPoint + i * wareDis; for example slot 3 is at -420 + 3
		/// * 158 = 54.
		/// </summary>
		private float wareStartPoint = -420f;

		private float wareEndPoint = 620f;

		private float wareDis = 158f;

		private float wareHidePos = 200f;

		private float inoutTime = 0.2f;

		private Vector3 modelPos = new Vector3(0f, 100f, 0f);

		private Color unselectColor = new Color(1f, 1f, 1f, 0.3f);

		private List<string> ordinaryNameList;

		private List<string> highNameList;

		/// <summary>
		/// Name of the child transform searched for in high-detail models; when it is found, the
		/// show-in-main button is placed at its screen position.
		/// </summary>
		private string lovePoint = "aixinguadian";

		private EventTriggerListener modelRotBtn;

		private Transform pageTran;

		private Dictionary<int, PageBtnData> pageBtnDic;

		/// <summary>
		/// The first ScrollValueChange call only updates the race highlight and returns before the
		/// selected-card tip and the scroll sound logic run.
		/// </summary>
		private bool firstEnter = true;

		/// <summary>
		/// inPageAni blocks SelectPage while tabs move; isPageOpen tells whether the tabs are
		/// fanned out, so the first tab click opens them and a second click picks a page.
		/// </summary>
		private bool inPageAni = false;

		private bool isPageOpen = false;

		/// <summary>
		/// Seconds a warehouse card must be held before it counts as a long click.
		/// </summary>
		private float pressTime = 0.3f;

		public bool inSelectPage = false;

		/// <summary>
		/// If the show-in-main button would land left of this x, GetCardTran mirrors it about the
		/// model's screen x.
		/// </summary>
		private float limitLovePosX = -585f;

		private float showOrHideTime = 0.5f;

		private bool _guideShowing = false;

		private Animation roleAni;

		private FilterRaceData scrollPosRace;

		private float disY;

		private Coroutine longClickCoroutine;

		/// <summary>
		/// Set once InPressTime finishes. While it is set, drags move curSelectCard instead of the
		/// scroll view, and release closes the detail view.
		/// </summary>
		private bool longClick = false;

		private bool drag = false;

		/// <summary>
		/// When the tabs fan out, tab k moves to y = k * -65, so tab 2 goes to -130.
		/// </summary>
		private float pageInterval = -65f;

		private GameObject scrollAudioGo;

		/// <summary>
		/// Set when GetCardTran finds the id, so the outer loop over races can stop too.
		/// </summary>
		private bool getedValue = false;

		/// <summary>
		/// Read in GetCardTran: only when true does a newly selected card that is not in the deck
		/// get a clear mask.
		/// </summary>
		private bool selectable = false;

		private Camera camera;

		private Transform lovePointTran;

		/// <summary>
		/// True when GetCardTran is asked for the card already highlighted; the masks are refreshed
		/// but the model is not rebuilt.
		/// </summary>
		private bool reselect = false;

		/// <summary>
		/// Remembers whether the show-in-main button was visible, so HideDetailInfo can restore it
		/// after the detail view.
		/// </summary>
		private bool isLoveShow = false;

		/// <summary>
		/// Page chosen in SelectPage, stored together with inSelectPage before the save signal is
		/// dispatched.
		/// </summary>
		public int selectPage = 0;

		private bool modelDrag = false;

		/// <summary>
		/// Sum of horizontal drag deltas on the model; WareCardClickDown resets it to zero.
		/// </summary>
		private float modelRotY = 0f;

		/// <summary>
		/// Time at which the current idle wait in RolePlayerAni ends.
		/// </summary>
		private float runTime;

		private Coroutine RolePlayCoroutine;

		private Coroutine RoleClickCoroutine;

		/// <summary>
		/// gPoint and standbyFX cache the effect nodes found by the last PlayStandbyFx so
		/// StopStandbyFx can turn them off.
		/// </summary>
		private Transform gPoint;

		private Transform standbyFX;

		/// <summary>
		/// Must run once before any other member. It creates the race buttons, titles and warehouse
		/// cards, the deck slots, the page tabs and the model controls, then shows
		/// rootView.curPage.
		/// </summary>
		public void Init()
		{
			this.tran = rootView.transform.Find("SelectCardGroup");
			this.tran.gameObject.SetActive(true);
			dynamicView = new EditorDynamicEffectView();
			Transform tran = this.tran.Find("SelectCardFrame/CardCount/Count");
			Dictionary<int, Sprite> dictionary = new Dictionary<int, Sprite>();
			// One sprite per digit, keyed by its value 0 to 9.
			for (int i = 0; i < 10; i++)
			{
				int key = i;
				dictionary.Add(key, Singleton<BundleManager>.Instance.LoadAsset<Sprite>("sprite/digitals", "zqxz_numka" + key));
			}
			cardCountTool = new DigitalTool(tran, dictionary);
			cardCountTool._IsShowAll = false;
			cardCountTool._AlignmentType = AlignmentType.Center;
			cardCountTool._Interval = new Vector3(40f, 10f, 0f);
			selectCardFrameTran = this.tran.Find("SelectCardFrame").GetComponent<RectTransform>();
			// A render queue of 3010 draws the frame background after materials with lower queues;
			// Unity's Transparent range starts at 3000.
			selectCardFrameTran.Find("BackGround").GetComponent<MeshRenderer>().material.renderQueue = 3010;
			selectCardGroupTran = this.tran.Find("SelectCardFrame/SelectCard");
			addCardTip = selectCardGroupTran.Find("AddTip").GetComponent<RectTransform>();
			wareTran = this.tran.Find("CardFrame");
			raceTypeTran = this.tran.Find("CardFrame/RaceType/RaceFrame");
			filterDic = new Dictionary<FilterRaceData, float>();
			curRaceTitleList = new List<TitleRaceData>();
			baseRaceBtn = this.tran.Find("CardFrame/RaceType/Race");
			baseRaceTitle = this.tran.Find("CardFrame/Frame/Title");
			scrollTran = this.tran.Find("CardFrame/Frame/Mask");
			scroll = scrollTran.GetComponent<ScrollRect>();
			scroll.onValueChanged.AddListener(delegate
			{
				ScrollValueChange();
			});
			usingBtn = EventTriggerListener.Get(scrollTran.Find("UsingBtn"));
			usingBtn.onClick = delegate
			{
				UsingCard();
			};
			// Delegate.Combine appends the sound to whatever onUp already holds instead of
			// replacing it.
			usingBtn.onUp = (EventTriggerBase.PointerDelegate)Delegate.Combine(usingBtn.onUp, (EventTriggerBase.PointerDelegate)delegate
			{
				Singleton<MusicManager>.Instance.PlayAudio("Audio_Ui_Use");
			});
			usingTran = scrollTran.Find("UsingBtn/UsingTran");
			dynamicView.InitUseBtnInfo(scrollTran);
			wareConentTran = scrollTran.Find("Conent").GetComponent<RectTransform>();
			guide = scrollTran.Find("Guide").GetComponent<RectTransform>();
			gamelibCardGroupDic = new Dictionary<int, List<PrewarCardData>>();
			int titleCount = 0;
			int rowCount = 0;
			// Races with an empty Tab list get no filter button, no title and no cards, so they
			// also do not advance titleCount or rowCount.
			foreach (KeyValuePair<int, ConfigData.RaceConfigData> item in rootView.raceConfig.configDataDic)
			{
				if (item.Value.Tab.Count <= 0)
				{
					continue;
				}
				// Only the first race that has tabs seeds the selection; its MonsterList must not
				// be empty.
				if (curSelectCardId == 0)
				{
					curSelectCardId = item.Value.MonsterList[0];
				}
				Transform transform = UnityEngine.Object.Instantiate(baseRaceBtn);
				transform.SetParent(raceTypeTran, false);
				FilterRaceData data = new FilterRaceData();
				data.tran = transform;
				data.dark = data.tran.Find("Dark").GetComponent<Image>();
				data.dark.sprite = Singleton<BundleManager>.Instance.LoadAsset<Sprite>("sprite/monster", item.Value.WareHouseDarkCoin);
				data.selectTran = data.tran.Find("SelectFrame");
				data.select = data.tran.Find("SelectFrame/Select").GetComponent<Image>();
				data.select.sprite = Singleton<BundleManager>.Instance.LoadAsset<Sprite>("sprite/monster", item.Value.WareHouseSelectCoin);
				data.btn = EventTriggerListener.Get(data.dark.transform);
				data.btn.onClick = delegate
				{
					GoToPos(data, true);
				};
				data.btn.onDown = delegate
				{
					PageReturn();
				};
				Singleton<MusicManager>.Instance.ClickAudioEvent(data.btn);
				data.tran.gameObject.SetActive(true);
				// Filter buttons stack downward 85 units apart, starting at y = 150.
				data.tran.localPosition = new Vector3(8f, 150 - titleCount * 85, 0f);
				TitleRaceData raceData = new TitleRaceData();
				raceData.tran = UnityEngine.Object.Instantiate(baseRaceTitle).GetComponent<RectTransform>();
				raceData.tran.SetParent(wareConentTran, false);
				raceData.id = item.Value.TypeId;
				raceData.background = raceData.tran.Find("BackGround").GetComponent<Image>();
				raceData.mask = raceData.tran.Find("Mask");
				raceData.raceText = raceData.tran.Find("RaceText").GetComponent<Text>();
				raceData.explain = raceData.tran.Find("Explain").GetComponent<Text>();
				raceData.tran.gameObject.SetActive(true);
				raceData.background.sprite = Singleton<BundleManager>.Instance.LoadAsset<Sprite>("sprite/monster", item.Value.Background);
				raceData.raceText.text = item.Value.TalentName;
				raceData.explain.text = item.Value.TalentDec;
				// Space taken by the earlier races. Example: the third race after races of 4 and 2
				// cards has titleCount 2 and rowCount 3, so the offset is 2 * 130 + 3 * 230 = 950
				// and its title sits at -160 - 950 = -1110.
				float titleOffset = titleCount * titleSize + rowCount * cardSizeY;
				raceData.tran.anchoredPosition = new Vector2(-15f, titleDisPoint - titleOffset);
				filterDic.Add(data, titleOffset);
				curRaceTitleList.Add(raceData);
				List<PrewarCardData> list = rootView.InitCardList(wareConentTran, item.Value.MonsterList.Count);
				for (int j = 0; j < list.Count; j++)
				{
					int id = j;
					list[id].id = item.Value.MonsterList[id];
					bool isMonster = rootView.monsterConfig.configDataDic.ContainsKey(list[id].id);
					list[id].tran.anchorMin = new Vector2(0.5f, 1f);
					list[id].tran.anchorMax = new Vector2(0.5f, 1f);
					rootView.SetCardInfo(list[id], item.Value.MonsterList[id], isMonster);
					list[id].tran.gameObject.SetActive(true);
					list[id].mask.gameObject.SetActive(true);
					// Three cards per row: column (-1, 0 or +1 times cardSizeX) and row within this
					// race.
					int column = id % 3;
					int row = id / 3;
					// Example for the first race (no offset): card 0 has column 0, so x = -158,
					// and y = -160 - (65 + 115 + 10) = -350. Card 3 is in row 1, so y = -160 - (65
					// + 345 + 10) = -580.
					list[id].tran.anchoredPosition = new Vector2((column - 1) * cardSizeX, titleDisPoint - ((titleCount * 2 + 1) * titleSize * 0.5f + (row * 2 + 1) * cardSizeY * 0.5f + rowCount * cardSizeY + dValue));
					// The method group forwards the press to the ScrollRect and runs first; the
					// combined lambda then starts the long-press timer.
					list[id].btn.onDown = WareCardClickDown;
					list[id].btn.onDown = (EventTriggerBase.PointerDelegate)Delegate.Combine(list[id].btn.onDown, (EventTriggerBase.PointerDelegate)delegate
					{
						WareCardClickDown(item.Value.MonsterList[id]);
					});
					// The scroll end-drag runs before the lambda, so it still sees longClick set
					// by a long press and skips ending the drag.
					list[id].btn.onUp = WareCardClickUp;
					list[id].btn.onUp = (EventTriggerBase.PointerDelegate)Delegate.Combine(list[id].btn.onUp, (EventTriggerBase.PointerDelegate)delegate
					{
						WareCardClickUp(item.Value.MonsterList[id]);
					});
					Singleton<MusicManager>.Instance.ClickAudioEvent(list[id].btn);
					list[id].btn.onDrag = WareCardDrag;
				}
				gamelibCardGroupDic.Add(item.Value.TypeId, list);
				titleCount++;
				// Rows used by this race, three cards per row: 4 cards give (4 - 1) / 3 + 1 = 2.
				// Integer division truncates, so an empty list still counts one row.
				rowCount += (item.Value.MonsterList.Count - 1) / 3 + 1;
			}
			curCardGroupList = new List<PrewarCardFloatData>();
			curCardGroupList = rootView.InitFloatCardList(selectCardGroupTran, rootView.maxCardCount);
			// Moving the add tip to the last sibling keeps it drawn above the slot cards.
			addCardTip.SetAsLastSibling();
			List<PrewarCardData> magicCardList = rootView.InitCardList(wareConentTran, rootView.magicConfig.configDataDic.Count);
			// Content height covers every title and row plus half the viewport height, leaving
			// room below the last race.
			wareConentTran.sizeDelta = new Vector2(wareConentTran.sizeDelta.x, titleCount * titleSize + rowCount * cardSizeY + scrollTran.GetComponent<RectTransform>().sizeDelta.y * 0.5f);
			curSelectCard = rootView.InitCard(this.tran.Find("SelectCardFrame"));
			showInMainBtn = EventTriggerListener.Get(rootView.transform.Find("ShowInMain"));
			Singleton<MusicManager>.Instance.ClickAudioEvent(showInMainBtn);
			showInMainSelect = rootView.transform.Find("ShowInMain/Select");
			pageTran = this.tran.Find("Pages");
			isPageOpen = false;
			inPageAni = false;
			pageBtnDic = new Dictionary<int, PageBtnData>();
			// One tab per child of Pages; a tab's page number is its child index.
			for (int i = 0; i < pageTran.childCount; i++)
			{
				int _page = i;
				PageBtnData data = new PageBtnData();
				data.page = _page;
				data.tran = pageTran.GetChild(_page);
				data.btn = EventTriggerListener.Get(data.tran);
				data.btn.onClick = delegate
				{
					// Putting the clicked tab last draws it above the others.
					data.tran.SetAsLastSibling();
					SelectPage(data.page);
				};
				data.btn.onUp = (EventTriggerBase.PointerDelegate)Delegate.Combine(data.btn.onUp, (EventTriggerBase.PointerDelegate)delegate
				{
					Singleton<MusicManager>.Instance.PlayAudio("Audio_Ui_Select");
				});
				data.darkTran = data.tran.Find("Dark");
				data.selectTran = data.tran.Find("Select");
				pageBtnDic.Add(data.page, data);
			}
			// Asset names of the two model bundles; GetCardTran compares them with the lowercased
			// ShowPrefab to choose a bundle.
			ordinaryNameList = Singleton<BundleManager>.Instance.GetAllAssetNames("prefab/monster");
			highNameList = Singleton<BundleManager>.Instance.GetAllAssetNames("prefab/monsterhighmodulus");
			modelRotBtn = EventTriggerListener.Get(this.tran.Find("CardFrame/ModelRotateBtn"));
			modelRotBtn.onDrag = ModelDrag;
			modelRotBtn.onDown = ModelDown;
			modelRotBtn.onUp = ModelUp;
			rootView.StartCoroutine(dynamicView.FloatEvent(curCardGroupList, addCardTip));
			// ShowPage loads the deck and shows the seeded card; ShowFirstPos then highlights and
			// scrolls to the first race.
			ShowPage(rootView.curPage);
			ShowFirstPos();
			wareOriY = selectCardFrameTran.anchoredPosition.y;
		}

		/// <summary>
		/// Called on a pointer press. It stops scroll inertia, resets the sound direction and
		/// clears scrollFuning so later user scrolls play sounds again.
		/// </summary>
		public void ButtonDownEvent()
		{
			scrollStage = ScrollStage.none;
			scroll.StopMovement();
			scrollFuning = false;
		}

		/// <summary>
		/// Lays out the deck: monsters first, then magics, so magic j takes slot monsterCount + j.
		/// Example: with 3 monsters and 2 magics, magic 1 is in slot 4 at x = -420 + 4 * 158 = 212.
		/// curCardGroupList must hold at least as many entries as the deck.
		/// </summary>
		public void ShowCurCardGroup()
		{
			SelectableJudge();
			if (curGardGroup == null)
			{
				return;
			}
			rootView.modelPointRootPos = modelPos;
			tran.gameObject.SetActive(true);
			int cardCount = curGardGroup.monsterIdList.Count + curGardGroup.magicIdList.Count;
			bool isFull = cardCount >= rootView.maxCardCount;
			// slotCount counts the add slot as one extra entry when the deck is not full. It is
			// not read again.
			int slotCount = (isFull ? cardCount : (cardCount + 1));
			cardCountTool.UpdateValue(cardCount);
			for (int i = 0; i < curGardGroup.monsterIdList.Count; i++)
			{
				int id = i;
				rootView.SetCardInfo(curCardGroupList[id], curGardGroup.monsterIdList[id], true);
				curCardGroupList[id].tran.anchoredPosition = new Vector2(wareStartPoint + id * wareDis, 0f);
				// Handlers are assigned, not combined, so repeated calls do not stack them. The
				// closure reads the id list when pressed, not when built.
				curCardGroupList[id].btn.onDown = delegate
				{
					GroupCardClickDown(curGardGroup.monsterIdList[id], curCardGroupList[id]);
				};
				curCardGroupList[id].btn.onUp = delegate
				{
					GroupCardClickUp(curCardGroupList[id]);
					Singleton<MusicManager>.Instance.PlayAudio("Audio_Ui_Delete");
				};
				curCardGroupList[id].btn.onDrag = GroupCardClickDrag;
			}
			for (int j = 0; j < curGardGroup.magicIdList.Count; j++)
			{
				int magicId = j;
				int id2 = curGardGroup.monsterIdList.Count + magicId;
				rootView.SetCardInfo(curCardGroupList[id2], curGardGroup.magicIdList[magicId], false);
				curCardGroupList[id2].tran.anchoredPosition = new Vector2(wareStartPoint + (float)id2 * wareDis, 0f);
				curCardGroupList[id2].btn.onDown = delegate
				{
					GroupCardClickDown(curGardGroup.magicIdList[magicId], curCardGroupList[id2]);
				};
				curCardGroupList[id2].btn.onUp = delegate
				{
					GroupCardClickUp(curCardGroupList[id2]);
					Singleton<MusicManager>.Instance.PlayAudio("Audio_Ui_Delete");
				};
				Singleton<MusicManager>.Instance.ClickAudioEvent(curCardGroupList[id2].btn);
				curCardGroupList[id2].btn.onDrag = GroupCardClickDrag;
			}
			// Slots past the deck size are hidden.
			for (int k = cardCount; k < curCardGroupList.Count; k++)
			{
				curCardGroupList[k].tran.gameObject.SetActive(false);
			}
			addCardTip.gameObject.SetActive(!isFull);
			if (!isFull)
			{
				// The add tip takes the next free slot; with 5 cards it is at -420 + 5 * 158 =
				// 370.
				addCardTip.anchoredPosition = new Vector2(wareStartPoint + cardCount * wareDis, 0f);
			}
		}

		/// <summary>
		/// Clears every highlight first so that GoToPos does not return early, then jumps to the
		/// first race in filterDic.
		/// </summary>
		public void ShowFirstPos()
		{
			foreach (KeyValuePair<FilterRaceData, float> filter in filterDic)
			{
				filter.Key.selectTran.gameObject.SetActive(false);
			}
			foreach (KeyValuePair<FilterRaceData, float> filter2 in filterDic)
			{
				firstFilterRace = filter2.Key;
				GoToPos(firstFilterRace, true);
				break;
			}
		}

		/// <summary>
		/// With junp set, tweens the content to the race's stored offset and marks the scroll as
		/// code-driven. The highlight changes only when this race is not already highlighted.
		/// </summary>
		private void GoToPos(FilterRaceData filter, bool junp)
		{
			if (junp)
			{
				scrollFuning = true;
				wareConentTran.DOAnchorPosY(filterDic[filter], inoutTime);
			}
			if (filter.selectTran.gameObject.activeSelf)
			{
				return;
			}
			foreach (KeyValuePair<FilterRaceData, float> filter2 in filterDic)
			{
				filter2.Key.selectTran.gameObject.SetActive(false);
			}
			filter.selectTran.gameObject.SetActive(true);
		}

		private void ScrollValueChange()
		{
			// Picks the last race whose offset the content y has reached. Example: with offsets 0,
			// 590 and 950 and y = 700, the second race is picked.
			scrollPosRace = firstFilterRace;
			foreach (KeyValuePair<FilterRaceData, float> filter in filterDic)
			{
				if (wareConentTran.anchoredPosition.y >= filter.Value)
				{
					scrollPosRace = filter.Key;
					continue;
				}
				break;
			}
			GoToPos(scrollPosRace, false);
			if (firstEnter)
			{
				firstEnter = false;
				return;
			}
			dynamicView.RefreshSelectedTip(curSelectLibraryCard.tran.position, false, usingBtn.transform);
			// A positive disY means the content moved up, toward later races.
			disY = wareConentTran.anchoredPosition.y - orgScrollValue;
			orgScrollValue = wareConentTran.anchoredPosition.y;
			// A sound starts only when the direction changes and the scroll was not started by
			// code; the previous sound is cleared first.
			if (disY < 0f && scrollStage != ScrollStage.down && !scrollFuning)
			{
				if (scrollAudioGo != null)
				{
					Singleton<MusicManager>.Instance.ClearAudio(scrollAudioGo);
				}
				scrollStage = ScrollStage.down;
				scrollAudioGo = Singleton<MusicManager>.Instance.PlayAudio("Audio_Ui_Movedown");
			}
			else if (disY > 0f && scrollStage != ScrollStage.up && !scrollFuning)
			{
				if (scrollAudioGo != null)
				{
					Singleton<MusicManager>.Instance.ClearAudio(scrollAudioGo);
				}
				scrollStage = ScrollStage.up;
				scrollAudioGo = Singleton<MusicManager>.Instance.PlayAudio("Audio_Ui_Moveup");
			}
		}

		/// <summary>
		/// Resets the gesture flags, collapses the tabs and starts the timer that turns this press
		/// into a long click.
		/// </summary>
		private void WareCardClickDown(int cardId)
		{
			longClick = false;
			drag = false;
			modelRotY = 0f;
			PageReturn();
			longClickCoroutine = rootView.StartCoroutine(InPressTime(cardId));
		}

		/// <summary>
		/// Passes the press to the ScrollRect so a drag that starts on a card still scrolls the
		/// warehouse.
		/// </summary>
		private void WareCardClickDown(GameObject go, PointerEventData eventData)
		{
			scroll.OnBeginDrag(eventData);
		}

		/// <summary>
		/// A plain tap with no long click and no drag selects the card and scrolls to it; releasing
		/// after a long click closes the detail view. Stopping the timer cancels a long click that
		/// has not fired yet.
		/// </summary>
		private void WareCardClickUp(int cardId)
		{
			if (!longClick)
			{
				if (!drag)
				{
					curSelectCardId = cardId;
					GetCardTran(curSelectCardId, true);
				}
			}
			else
			{
				longClick = false;
				HideDetailInfo();
			}
			drag = false;
			rootView.StopCoroutine(longClickCoroutine);
		}

		private void WareCardClickUp(GameObject go, PointerEventData eventData)
		{
			if (!longClick)
			{
				scroll.OnEndDrag(eventData);
			}
		}

		/// <summary>
		/// Any drag cancels a pending long click. Before a long click fires, the drag scrolls the
		/// warehouse; after it fires, it moves curSelectCard by the raw delta.
		/// </summary>
		private void WareCardDrag(GameObject go, PointerEventData eventData)
		{
			drag = true;
			rootView.StopCoroutine(longClickCoroutine);
			if (!longClick)
			{
				scroll.OnDrag(eventData);
				return;
			}
			RectTransform rectTransform = curSelectCard.tran;
			rectTransform.localPosition += new Vector3(eventData.delta.x, eventData.delta.y, 0f);
		}

		/// <summary>
		/// Shows the floating copy of the pressed deck card and masks the slot. With a touch, it
		/// places the copy under the first finger: screen position minus screen centre minus the
		/// parent's local position, scaled by ratioToStandard. Example: a touch at (1000, 500) on
		/// 1920x1080 gives (40, -40) before the parent offset.
		/// </summary>
		private void GroupCardClickDown(int cardId, PrewarCardData card)
		{
			curRemoveCardId = cardId;
			rootView.SetCardInfo(curSelectCard, cardId, rootView.monsterConfig.configDataDic.ContainsKey(cardId));
			curSelectCard.tran.gameObject.SetActive(true);
			curCardOriginalPos = card.btn.transform.position;
			card.mask.gameObject.SetActive(true);
			PageReturn();
			if (Input.touchCount > 0)
			{
				curSelectCard.tran.localPosition = (Input.touches[0].position - new Vector2((float)Screen.width * 0.5f, (float)Screen.height * 0.5f) - (Vector2)curSelectCard.tran.parent.localPosition) * Singleton<ContextManager>.Instance.ratioToStandard;
			}
		}

		/// <summary>
		/// The card is removed on every release, wherever it was dragged to.
		/// </summary>
		private void GroupCardClickUp(PrewarCardData card)
		{
			JudgeRemoveCard(card);
		}

		private void GroupCardClickDrag(GameObject go, PointerEventData eventData)
		{
			RectTransform rectTransform = curSelectCard.tran;
			// Unlike WareCardDrag, this scales the delta by ratioToStandard.
			rectTransform.localPosition += new Vector3(eventData.delta.x, eventData.delta.y, 0f) * Singleton<ContextManager>.Instance.ratioToStandard;
		}

		/// <summary>
		/// Waits pressTime seconds, one frame at a time. It then selects the card without
		/// scrolling, opens the detail view and ends the first-edit guide.
		/// </summary>
		private IEnumerator InPressTime(int id)
		{
			float time = Time.time + pressTime;
			while (time > Time.time)
			{
				yield return null;
			}
			longClick = true;
			curSelectCardId = id;
			GetCardTran(curSelectCardId, false);
			ShowDetailedInfo();
			HideGuide();
		}

		/// <summary>
		/// Finds the first warehouse card with this id in any race and updates its mask, the guide
		/// and the use button. Unless the card was already selected, it then replaces the preview
		/// model. If the id is not found, nothing changes.
		/// </summary>
		private void GetCardTran(int id, bool setPos)
		{
			reselect = curSelectLibraryCard != null && curSelectLibraryCard.id == id;
			getedValue = false;
			foreach (KeyValuePair<int, List<PrewarCardData>> item in gamelibCardGroupDic)
			{
				for (int i = 0; i < item.Value.Count; i++)
				{
					if (item.Value[i].id != id)
					{
						continue;
					}
					bool isMonster = rootView.monsterConfig.configDataDic.ContainsKey(id);
					usingBtn.gameObject.SetActive(true);
					bool isInCardGroup = dynamicView.IsInCardGroup(curGardGroup, id);
					dynamicView.SelectWareCard(isInCardGroup, curSelectLibraryCard, item.Value[i], usingBtn.transform);
					ShowGuide(curSelectLibraryCard, item.Value[i]);
					// The previous card's mask returns to dim only if it was clear, that is,
					// selected and not in the deck; a white mask (in the deck) is kept.
					if (curSelectLibraryCard != null && curSelectLibraryCard.mask.color == Color.clear)
					{
						curSelectLibraryCard.mask.color = unselectColor;
					}
					curSelectLibraryCard = item.Value[i];
					if (setPos)
					{
						scrollFuning = true;
						dynamicView.SetCardLibPos(wareConentTran, scroll, curSelectLibraryCard);
					}
					if (isInCardGroup)
					{
						item.Value[i].mask.color = Color.white;
					}
					else if (selectable)
					{
						item.Value[i].mask.color = Color.clear;
					}
					// Reselecting the same card stops here, keeping the current model and its
					// animation.
					if (reselect)
					{
						getedValue = true;
						break;
					}
					dynamicView.RefreshSelectedTip(item.Value[i].tran.position, true, usingBtn.transform);
					// The old model, its coroutines and its standby effects are removed before the
					// new model is built.
					if (rootView.model != null)
					{
						UnityEngine.Object.Destroy(rootView.model);
					}
					if (RolePlayCoroutine != null)
					{
						rootView.StopCoroutine(RolePlayCoroutine);
					}
					if (RoleClickCoroutine != null)
					{
						rootView.StopCoroutine(RoleClickCoroutine);
					}
					roleAni = null;
					lovePointTran = null;
					StopStandbyFx();
					if (isMonster)
					{
						GameObject model;
						Animator component = null;
						ConfigData.MonsterConfigData config = rootView.monsterConfig.configDataDic[id];
						string prefabName = config.ShowPrefab.ToLower();
						// Ordinary models come first and use an Animator. Otherwise the
						// high-detail bundle is used, which needs the Animation idle/standby loop,
						// the lovePoint node and the preview camera.
						int ordinaryIndex = ordinaryNameList.FindIndex((string a) => a == prefabName);
						if (ordinaryIndex >= 0)
						{
							model = UnityEngine.Object.Instantiate(Singleton<BundleManager>.Instance.LoadAsset<GameObject>("prefab/monster", ordinaryNameList[ordinaryIndex]));
							component = model.GetComponent<Animator>();
						}
						else
						{
							int highIndex = highNameList.FindIndex((string a) => a == prefabName);
							model = UnityEngine.Object.Instantiate(Singleton<BundleManager>.Instance.LoadAsset<GameObject>("prefab/monsterhighmodulus", highNameList[highIndex]));
							roleAni = model.GetComponent<Animation>();
							if (roleAni != null)
							{
								RolePlayCoroutine = rootView.StartCoroutine(RolePlayerAni());
							}
							lovePointTran = TransformTool.FindTran(model.transform, lovePoint);
							if (camera == null)
							{
								// Looked up once and then cached for all later models.
								camera = rootView.modelPointRoot.Find("Light/Camera").GetComponent<Camera>();
							}
						}
						// Instantiate appends "(Clone)" to the name; it is stripped here.
						model.name = model.name.Replace("(Clone)", string.Empty);
						model.transform.SetParent(rootView.modelPointRoot, false);
						model.transform.localPosition = config.ShowPos;
						model.transform.localEulerAngles = config.ShowRot;
						model.transform.localScale = config.ShowSca;
						if (lovePointTran != null)
						{
							Vector2 lovePoint = UICommonTool.WorldToScreenPoint(lovePointTran.position, camera);
							showInMainBtn.transform.localPosition = lovePoint;
							showInMainBtn.gameObject.SetActive(true);
							// The select mark shows when this type is the one saved as the
							// displayed model.
							showInMainSelect.gameObject.SetActive(Singleton<GameData>.Instance.DisplayModelId == config.TypeId);
							showInMainBtn.onClick = delegate
							{
								ShowInMain(config.TypeId);
							};
							for (int j = 0; j < showInMainBtn.transform.childCount; j++)
							{
								showInMainBtn.transform.GetChild(j).localScale = Vector2.one;
							}
							// Mirrors the button about the model's screen x. Example: with the
							// model at x 100 and the point at -700, the button moves to 2 * 100 +
							// 700 = 900, and its children are flipped with x scale -1.
							if (showInMainBtn.transform.localPosition.x < limitLovePosX)
							{
								Vector2 modelPoint = UICommonTool.WorldToScreenPoint(model.transform.position, camera);
								showInMainBtn.transform.localPosition = new Vector2(2f * modelPoint.x - lovePoint.x, lovePoint.y);
								for (int k = 0; k < showInMainBtn.transform.childCount; k++)
								{
									showInMainBtn.transform.GetChild(k).localScale = new Vector2(-1f, 1f);
								}
							}
						}
						else
						{
							showInMainBtn.gameObject.SetActive(false);
						}
						rootView.model = model;
						if (component != null)
						{
							component.Play("Idle");
						}
					}
					else
					{
						// Magic cards always load from the high-detail bundle and never show the
						// show-in-main button.
						GameObject model;
						ConfigData.MagicConfigData config = rootView.magicConfig.configDataDic[id];
						string prefabName = config.ShowPrefab.ToLower();
						int highIndex = highNameList.FindIndex((string a) => a == prefabName);
						model = UnityEngine.Object.Instantiate(Singleton<BundleManager>.Instance.LoadAsset<GameObject>("prefab/monsterhighmodulus", highNameList[highIndex]));
						model.name = model.name.Replace("(Clone)", string.Empty);
						model.transform.SetParent(rootView.modelPointRoot, false);
						model.transform.localPosition = config.ShowPos;
						model.transform.localEulerAngles = config.ShowRot;
						model.transform.localScale = config.ShowSca;
						rootView.model = model;
						showInMainBtn.gameObject.SetActive(false);
					}
					getedValue = true;
					break;
				}
				if (getedValue)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Shows the first-edit guide on the selected card while the persisted key is missing or 0.
		/// </summary>
		private void ShowGuide(PrewarCardData oldCard, PrewarCardData curCard)
		{
			if (!Persistence.HasKey("key_first_edit_cards") || Persistence.GetInt("key_first_edit_cards") == 0)
			{
				_guideShowing = true;
				guide.gameObject.SetActive(true);
				guide.position = curCard.tran.position;
			}
		}

		/// <summary>
		/// Writing 1 to the key keeps the guide from showing again; this runs on the first long
		/// click while the guide is shown.
		/// </summary>
		private void HideGuide()
		{
			if (_guideShowing)
			{
				_guideShowing = false;
				guide.gameObject.SetActive(false);
				Persistence.Set("key_first_edit_cards", 1);
			}
		}

		/// <summary>
		/// Adds the selected card only when the deck has room and the card is not already in its
		/// list. Whether it counts as a monster or a magic depends on which config holds its id.
		/// </summary>
		private void UsingCard()
		{
			if (curGardGroup.monsterIdList.Count + curGardGroup.magicIdList.Count < rootView.maxCardCount)
			{
				dynamicView.SetUseBtnShow(true);
				curSelectLibraryCard.mask.color = Color.white;
				if (rootView.monsterConfig.configDataDic.ContainsKey(curSelectCardId) && curGardGroup.monsterIdList.FindIndex((int a) => a == curSelectCardId) < 0)
				{
					rootView.StartCoroutine(AddCardEffect(true));
					return;
				}
				if (rootView.magicConfig.configDataDic.ContainsKey(curSelectCardId) && curGardGroup.magicIdList.FindIndex((int a) => a == curSelectCardId) < 0)
				{
					rootView.StartCoroutine(AddCardEffect(false));
					return;
				}
				// Reached when the id is already in its list or is in neither config.
				UICommonTool.TipEvent("该卡已在出战卡组中", rootView.transform);
			}
			else
			{
				UICommonTool.TipEvent("卡槽已满", rootView.transform);
			}
		}

		/// <summary>
		/// The id is added to the deck before the card flies, so a second UsingCard during the
		/// flight finds it already there. A monster flies to the slot after the current monsters
		/// (magics shift right on the rebuild); a magic flies to the end.
		/// </summary>
		private IEnumerator AddCardEffect(bool isMonster)
		{
			int selectId = curSelectCardId;
			bool moveOver = false;
			rootView.SetCardInfo(curSelectCard, selectId, rootView.monsterConfig.configDataDic.ContainsKey(selectId));
			curSelectCard.tran.gameObject.SetActive(true);
			curSelectCard.tran.position = curSelectLibraryCard.tran.position;
			Vector2 targetPos = Vector2.zero;
			int cardCount = 0;
			if (isMonster)
			{
				cardCount = curGardGroup.monsterIdList.Count;
				curGardGroup.monsterIdList.Add(selectId);
			}
			else
			{
				cardCount = curGardGroup.monsterIdList.Count + curGardGroup.magicIdList.Count;
				curGardGroup.magicIdList.Add(selectId);
			}
			// Adding SelectCard's local offset converts the slot position into the coordinate
			// space of SelectCardFrame, which holds both the deck row and curSelectCard.
			targetPos = new Vector2(wareStartPoint + (float)cardCount * wareDis + selectCardGroupTran.localPosition.x, selectCardGroupTran.localPosition.y);
			curSelectCard.tran.DOLocalMove(targetPos, 0.25f).OnComplete(delegate
			{
				curSelectCard.tran.gameObject.SetActive(false);
				moveOver = true;
			});
			// Waits for the 0.25 s tween to finish before rebuilding the deck row.
			while (!moveOver)
			{
				yield return null;
			}
			ShowCurCardGroup();
		}

		/// <summary>
		/// List.Remove drops the first matching id and does nothing if the id is absent. The deck
		/// is then rebuilt, and the selected warehouse card is shown again so its mask and the use
		/// button match the new deck.
		/// </summary>
		private void JudgeRemoveCard(PrewarCardData card)
		{
			if (rootView.monsterConfig.configDataDic.ContainsKey(curRemoveCardId))
			{
				curGardGroup.monsterIdList.Remove(curRemoveCardId);
			}
			else
			{
				curGardGroup.magicIdList.Remove(curRemoveCardId);
			}
			ShowCurCardGroup();
			curSelectCard.tran.gameObject.SetActive(false);
			card.mask.gameObject.SetActive(false);
			GetCardTran(curSelectCardId, false);
		}

		/// <summary>
		/// Hides the model, tabs and rotate control and remembers the show-in-main button's
		/// visibility. It then shows stats for a monster or a magic and slides the deck frame down.
		/// </summary>
		private void ShowDetailedInfo()
		{
			rootView.model.gameObject.SetActive(false);
			pageTran.gameObject.SetActive(false);
			modelRotBtn.gameObject.SetActive(false);
			isLoveShow = showInMainBtn.gameObject.activeSelf;
			showInMainBtn.gameObject.SetActive(false);
			bool isMonster = rootView.monsterConfig.configDataDic.ContainsKey(curSelectCardId);
			if (isMonster)
			{
				rootView.monsterDetailedInfoView.ShowMonsterValue(curSelectCardId);
			}
			else
			{
				rootView.monsterDetailedInfoView.ShowMagicValue(curSelectCardId);
			}
			selectCardFrameTran.DOAnchorPosY(wareOriY - wareHidePos, showOrHideTime);
		}

		/// <summary>
		/// Reverses ShowDetailedInfo, restarts any Animator on Idle, and resets wareTran's rotation
		/// and x scale.
		/// </summary>
		private void HideDetailInfo()
		{
			rootView.model.gameObject.SetActive(true);
			Animator componentInChildren = rootView.modelPointRoot.GetComponentInChildren<Animator>();
			if (componentInChildren != null)
			{
				componentInChildren.Play("Idle");
			}
			pageTran.gameObject.SetActive(true);
			modelRotBtn.gameObject.SetActive(true);
			showInMainBtn.gameObject.SetActive(isLoveShow);
			rootView.monsterDetailedInfoView.HideMonsterValue();
			selectCardFrameTran.DOAnchorPosY(wareOriY, showOrHideTime);
			wareTran.DORotate(Vector3.zero, inoutTime);
			wareTran.DOScaleX(1f, inoutTime);
		}

		/// <summary>
		/// Lets the owner close the detail view when a long click is active.
		/// </summary>
		public void JudgeShowOrHide()
		{
			if (longClick)
			{
				longClick = false;
				HideDetailInfo();
			}
		}

		/// <summary>
		/// Sets every warehouse mask to white if the card is in the deck and to dim if not. The
		/// selected card is clear unless it is in the deck. The race title masks are hidden.
		/// </summary>
		private void SelectableJudge()
		{
			foreach (List<PrewarCardData> value in gamelibCardGroupDic.Values)
			{
				for (int i = 0; i < value.Count; i++)
				{
					value[i].mask.color = ((!dynamicView.IsInCardGroup(curGardGroup, value[i].id)) ? unselectColor : Color.white);
				}
			}
			if (curSelectLibraryCard != null)
			{
				curSelectLibraryCard.mask.color = ((!dynamicView.IsInCardGroup(curGardGroup, curSelectLibraryCard.id)) ? Color.clear : Color.white);
			}
			for (int j = 0; j < curRaceTitleList.Count; j++)
			{
				curRaceTitleList[j].mask.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// When the tabs are collapsed, a click only fans them out. When they are open, it asks
		/// rootView to save and stores the page; the deck itself is switched in ShowPage. The
		/// NetWorking check stops a second request while one is pending.
		/// </summary>
		private void SelectPage(int page)
		{
			if (inPageAni)
			{
				return;
			}
			if (!isPageOpen)
			{
				inPageAni = true;
				{
					foreach (KeyValuePair<int, PageBtnData> item in pageBtnDic)
					{
						item.Value.tran.gameObject.SetActive(true);
						// Every tab tween sets the same flags on completion, so the last one to
						// finish leaves the tabs open and unlocked.
						item.Value.tran.DOLocalMoveY((float)item.Key * pageInterval, 0.2f).OnComplete(delegate
						{
							isPageOpen = true;
							inPageAni = false;
						});
					}
					return;
				}
			}
			if (!rootView.NetWorking)
			{
				inSelectPage = true;
				rootView.NetWorking = true;
				selectPage = page;
				rootView.SaveSignal.Dispatch();
			}
		}

		/// <summary>
		/// Collapses the tabs, leaving only the chosen page visible once the tween ends. It then
		/// loads that deck from GameData, lays it out and shows the current card against it.
		/// </summary>
		public void ShowPage(int page)
		{
			inPageAni = true;
			inSelectPage = false;
			foreach (KeyValuePair<int, PageBtnData> item in pageBtnDic)
			{
				item.Value.selectTran.gameObject.SetActive(item.Key == page);
				item.Value.darkTran.gameObject.SetActive(item.Key != page);
				item.Value.tran.DOLocalMoveY(0f, 0.2f).OnComplete(delegate
				{
					item.Value.tran.gameObject.SetActive(item.Key == page);
					inPageAni = false;
					isPageOpen = false;
				});
			}
			curGardGroup = Singleton<GameData>.Instance.CardGroupList[page];
			ShowCurCardGroup();
			GetCardTran(curSelectCardId, false);
		}

		/// <summary>
		/// Collapses the tabs without changing which one is visible; called from every press in the
		/// panel.
		/// </summary>
		private void PageReturn()
		{
			foreach (KeyValuePair<int, PageBtnData> item in pageBtnDic)
			{
				item.Value.tran.DOLocalMoveY(0f, 0.2f).OnComplete(delegate
				{
					inPageAni = false;
					isPageOpen = false;
				});
			}
		}

		/// <summary>
		/// Saves this model as the displayed one only when it is not already marked; clicking again
		/// does not undo it.
		/// </summary>
		private void ShowInMain(int loveId)
		{
			if (!showInMainSelect.gameObject.activeSelf)
			{
				showInMainSelect.gameObject.SetActive(true);
				Singleton<GameData>.Instance.DisplayModelId = loveId;
				Singleton<LocalDataManager>.Instance.SaveData();
			}
		}

		private void ModelDrag(GameObject go, PointerEventData eventData)
		{
			modelDrag = true;
			modelRotY += eventData.delta.x;
			// Yaw is 180 minus the summed drag, so dragging 30 units right turns the model to 150
			// degrees.
			rootView.model.transform.localEulerAngles = new Vector3(rootView.model.transform.localEulerAngles.x, 180f - modelRotY, rootView.model.transform.localEulerAngles.z);
		}

		private void ModelDown(GameObject go, PointerEventData eventData)
		{
			PageReturn();
			modelDrag = false;
		}

		private void ModelUp(GameObject go, PointerEventData eventData)
		{
			// A tap without a drag plays the standby animation, unless it is already playing or
			// the model has no Animation.
			if (!modelDrag && roleAni != null && !roleAni.IsPlaying("standby"))
			{
				RoleClickCoroutine = rootView.StartCoroutine(RoleClickPlay());
			}
		}

		/// <summary>
		/// Idles for a random 3 to 6 seconds, then plays standby with its effects until it ends.
		/// Each cycle starts a fresh coroutine and stores its handle so the current loop can be
		/// stopped. If the model is hidden by the detail view, only the idle wait repeats.
		/// </summary>
		private IEnumerator RolePlayerAni()
		{
			roleAni.Play("idle");
			runTime = Time.time + UnityEngine.Random.Range(3f, 6f);
			while (runTime > Time.time)
			{
				yield return null;
			}
			if (!rootView.model.activeSelf)
			{
				RolePlayCoroutine = rootView.StartCoroutine(RolePlayerAni());
				yield break;
			}
			roleAni.Play("standby");
			PlayStandbyFx();
			while (roleAni.isPlaying)
			{
				yield return null;
			}
			StopStandbyFx();
			RolePlayCoroutine = rootView.StartCoroutine(RolePlayerAni());
		}

		/// <summary>
		/// Stops the idle loop, plays standby once with its effects, and then restarts the loop.
		/// </summary>
		private IEnumerator RoleClickPlay()
		{
			rootView.StopCoroutine(RolePlayCoroutine);
			roleAni.Play("standby");
			PlayStandbyFx();
			while (roleAni.isPlaying)
			{
				yield return null;
			}
			StopStandbyFx();
			RolePlayCoroutine = rootView.StartCoroutine(RolePlayerAni());
		}

		private void PlayStandbyFx()
		{
			// Turns on every child of the node named "guadian" and the child named after the model
			// with "_StandbyFX" appended, when they exist.
			gPoint = TransformTool.FindTran(roleAni.transform, "guadian");
			if (gPoint != null)
			{
				for (int i = 0; i < gPoint.childCount; i++)
				{
					gPoint.GetChild(i).gameObject.SetActive(true);
				}
			}
			standbyFX = roleAni.transform.Find(roleAni.transform.name + "_StandbyFX");
			if (standbyFX != null)
			{
				standbyFX.gameObject.SetActive(true);
			}
		}

		private void StopStandbyFx()
		{
			// Works on the nodes cached by the last PlayStandbyFx; standbyFX is turned off only
			// inside the gPoint check.
			if (gPoint != null)
			{
				for (int i = 0; i < gPoint.childCount; i++)
				{
					gPoint.GetChild(i).gameObject.SetActive(false);
				}
				if (standbyFX != null)
				{
					standbyFX.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Stops the tweens on the deck slot cards and lets the effect view clean up.
		/// </summary>
		public void OnDestroy()
		{
			dynamicView.OnDestroy();
			for (int i = 0; i < curCardGroupList.Count; i++)
			{
				curCardGroupList[i].floatTweener.Kill();
			}
		}

		/// <summary>
		/// Each frame while the guide shows, moves it onto the selected warehouse card so it
		/// follows the card as the content scrolls.
		/// </summary>
		public void Update()
		{
			if (!_guideShowing)
			{
				return;
			}
			foreach (KeyValuePair<int, List<PrewarCardData>> item in gamelibCardGroupDic)
			{
				for (int i = 0; i < item.Value.Count; i++)
				{
					if (item.Value[i].id == curSelectCardId)
					{
						guide.position = item.Value[i].tran.position;
						return;
					}
				}
			}
		}
	}
}
