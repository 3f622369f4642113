/*
 * Drives the 3D main menu. It loads a persistent scene of function cards around a display monster,
 * and touch input spins the monster, turns the card ring by drag, or flies the camera to a card. A
 * FunctionSelectState field gates taps: Null at the home view, Run while a camera tween plays, and
 * Function once the camera rests at a card. Tapping the focused card again opens its screen behind
 * a transition. cameraRelationDic maps each card's or guide's object name to the camera pose and
 * material values captured in Awake, which later tweens restore. The monster loops idle and
 * standby animations through coroutines that restart themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MonoEngine;
using UnityEngine.EventSystems;
using BelriLix;
using TinySDK;
using UnityEngine.UI;

namespace CellWar
{
    public class MainView : ViewBase
    {
        enum FunctionSelectState
        {
            Null,
            Function,
            Run
        }
        public GameObject MainViewSpace;
        /// <summary>
        /// Distance the camera sits in front of a card when focused, multiplied by the card's
        /// localScale.x.
        /// </summary>
        public int dis = 15;

        private Camera camera;
        private Transform cameraTran;
        private Transform functionTranRoot;
        private Transform modelPoint;
        private Transform modelRoot;
        private Transform modelRole;
        private Transform roleCollider;
        private Animation roleAni;
        private Coroutine RolePlayCoroutine;
        private Coroutine roleClickCoroutine;
        public MainFunctionView functionView;
        private EventTriggerListener backGroundBtn;

        /// <summary>
        /// Set when a press lands on the monster collider; while set, moves spin the monster
        /// instead of the ring, and the next release plays the click animation.
        /// </summary>
        private bool roleSelecting;
        private bool uiSelecting;
        private bool uiDraging;
        private bool touching;

        /// <summary>
        /// Camera pose captured at startup, restored when leaving a card and before switching to
        /// another screen.
        /// </summary>
        private Vector3 originalVisualPos;
        private Vector3 originalVisualAngle;

        private Transform matchTran;
        private Transform editorCardTran;

        private Transform _cardGuide;
        private Transform _matchGuide;

        private Dictionary<string, FunctionCardData> cameraRelationDic;
        private FunctionSelectState funSelectState;
        private string curFunctionName;

        private Tweener posTweener;
        private Tweener rosTweener;

        /// <summary>
        /// Parallel arrays holding each particle renderer's material and its starting _TintColor,
        /// used to fade particles out on focus and back in on return.
        /// </summary>
        private Material[] particleMaterial;
        private Color[] particleColor;

        /// <summary>
        /// Clamp range in degrees for valueY, the drag offset that turns the card ring.
        /// </summary>
        private float minY = -10f;
        private float maxY = 10f;
        /// <summary>
        /// Duration in seconds shared by the camera, material and particle tweens.
        /// </summary>
        private float moveTime = 0.5f;

        protected override void Awake()
        {
            base.Awake();
            Singleton<MusicManager>.Instance.PlayBGM("BGM_Mainloop");
            backGroundBtn = EventTriggerListener.Get(transform.Find("Image"));
            backGroundBtn.onDown = OnDown;
            backGroundBtn.onUp = OnUp;
            backGroundBtn.onDrag = OnDrag;

            // The space is loaded with no parent and kept across scene loads, so it outlives this
            // view.
            MainViewSpace = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/mainview", "MainViewSpace", null);
            DontDestroyOnLoad(MainViewSpace);
            camera = Camera.main;
            cameraTran = camera.transform;

            functionTranRoot = MainViewSpace.transform.Find("Function");

            modelPoint = MainViewSpace.transform.Find("ModelPoint");
            modelRoot = modelPoint.Find("ModelPos");
            // Must follow the modelRoot lookup because the monster prefab is parented under it.
            InitRoleData();
            roleCollider = MainViewSpace.transform.Find("ModelPoint/Collider");

            // Captured before any tween moves the camera, so it is the true home pose.
            originalVisualPos = cameraTran.localPosition;
            originalVisualAngle = cameraTran.localEulerAngles;

            // Object names become keys, and Add throws on a duplicate, so each card and guide
            // needs a distinct name.
            cameraRelationDic = new Dictionary<string, FunctionCardData>();
            InitCameraRelationDic(functionTranRoot.Find("Tribe"));
            // CardGroup and Match are kept in fields because EnterFunction compares the tapped
            // card against them to decide which screen opens.
            editorCardTran = functionTranRoot.Find("CardGroup");
            InitCameraRelationDic(editorCardTran);
            InitCameraRelationDic(functionTranRoot.Find("Plot"));
            InitCameraRelationDic(functionTranRoot.Find("Gene"));
            matchTran = functionTranRoot.Find("Match");
            InitCameraRelationDic(matchTran);
            InitCameraRelationDic(functionTranRoot.Find("Shop"));

            funSelectState = FunctionSelectState.Null;

            _cardGuide = editorCardTran.Find("cards");

            _matchGuide = matchTran.Find("match");

            // A missing key or a stored 0 shows the guide; EnterFunction stores 1 once the card is
            // opened, hiding it on later loads. The guide gets its own dictionary entry that
            // points at the card, so tapping it acts like tapping the card.
            if (!Persistence.HasKey("key_card_btn_guide") || Persistence.GetInt("key_card_btn_guide") == 0)
            {
                _cardGuide.gameObject.SetActive(true);

                Guide_InitCameraRelationDic(_cardGuide, editorCardTran);
            }
            else
            {
                _cardGuide.gameObject.SetActive(false);
            }

            if (!Persistence.HasKey("key_match_btn_guide") || Persistence.GetInt("key_match_btn_guide") == 0)
            {
                _matchGuide.gameObject.SetActive(true);

                Guide_InitCameraRelationDic(_matchGuide, matchTran);
            }
            else
            {
                _matchGuide.gameObject.SetActive(false);
            }

            // Reads each material's tint once so later fades have a colour to return to.
            ParticleSystem[] particle = modelPoint.Find("Particle").GetComponentsInChildren<ParticleSystem>();
            particleMaterial = new Material[particle.Length];
            particleColor = new Color[particle.Length];
            for (int i = 0; i < particle.Length; i++)
            {
                particleMaterial[i] = particle[i].GetComponent<Renderer>().material;
                particleColor[i] = particle[i].GetComponent<Renderer>().material.GetColor("_TintColor");
            }

            TinySDK.API.ShowNoticeWithoutCB(TNNotice.BANNER, "ts01");//显示横幅

            TinySDK.API.ShowNoticeWithoutCB(TNNotice.VIDEO, "ts01");//显示视频
        }

        protected override void Start()
        {
            base.Start();
            // The function view gets its back reference before Init runs.
            functionView = new MainFunctionView();
            functionView.rootView = this;
            functionView.Init();
        }

        /// <summary>
        /// Loads the prefab named by the monster config for GameData.DisplayModelId under
        /// modelRoot, zeroes its local pose, and starts the idle/standby loop.
        /// </summary>
        private void InitRoleData()
        {
            var config = Singleton<ConfigDataManager<ConfigData.MonsterConfigData>>.Instance.GetConfigData(Singleton<GameData>.Instance.DisplayModelId);
            modelRole = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/monsterhighmodulus", config.ShowPrefab, modelRoot).transform;
            modelRole.localPosition = Vector3.zero;
            modelRole.localEulerAngles = Vector3.zero;
            roleAni = modelRole.GetComponent<Animation>();
            RolePlayCoroutine = StartCoroutine(RolePlayerAni());
            SkinnedMeshRenderer[] skinedRender = modelRole.GetComponentsInChildren<SkinnedMeshRenderer>();
            MeshRenderer[] meshRender = modelRole.GetComponentsInChildren<MeshRenderer>();
        }

        /// <summary>
        /// Stores a card's focus pose: dis * localScale.x units back along its forward axis plus
        /// its rotation, e.g. dis 15 and scale 2 place the camera 30 units in front. Also keeps the
        /// material's starting _Distance and _Alpha so a focus can be undone.
        /// </summary>
        private void InitCameraRelationDic(Transform tran)
        {
            FunctionCardData vo = new FunctionCardData();
            vo.name = tran.name;
            vo.name2 = tran.name;
            vo.pos = tran.position - tran.forward * dis * tran.localScale.x;
            vo.ros = tran.eulerAngles;
            Material mat = tran.GetComponent<SpriteRenderer>().material;
            vo.mat = mat;
            vo.vague = mat.GetFloat("_Distance");
            vo.alpha = mat.GetFloat("_Alpha");
            cameraRelationDic.Add(vo.name, vo);
        }

        /// <summary>
        /// Same as InitCameraRelationDic, but keyed by the guide's name while pose, material and
        /// name2 come from the card, so a hit on the guide routes to that card.
        /// </summary>
        private void Guide_InitCameraRelationDic(Transform guide, Transform tran)
        {
            FunctionCardData vo = new FunctionCardData();
            vo.name = guide.name;
            vo.name2 = tran.name;
            vo.pos = tran.position - tran.forward * dis * tran.localScale.x;
            vo.ros = tran.eulerAngles;
            Material mat = tran.GetComponent<SpriteRenderer>().material;
            vo.mat = mat;
            vo.vague = mat.GetFloat("_Distance");
            vo.alpha = mat.GetFloat("_Alpha");
            cameraRelationDic.Add(vo.name, vo);
        }

        private void Update()
        {
            rayCastButton();
        }

        Touch touch;
        Vector3 mouseDownPos;
        /// <summary>
        /// Only the first touch is read. Moved is ignored over UI and otherwise spins the monster
        /// by -0.2 degrees per pixel of horizontal delta; a 50-pixel swipe right turns it -10
        /// degrees.
        /// </summary>
        private void rayCastButton()
        {
            if (Input.touchCount > 0)
            {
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
                    if (RayCastUI(touch.position))
                    {
                        return;
                    }
                    ButtonMoveEvent(touch.deltaPosition.x * -0.2f);
                }
            }
        }
        /// <summary>
        /// Marks the monster as selected when a press that is not over UI hits its collider on the
        /// Default layer within 1000 units.
        /// </summary>
        private void ButtonDownEvent(Vector3 pos)
        {
            if (RayCastUI(pos))
            {
                return;
            }
            Ray ray = camera.ScreenPointToRay(pos);
            RaycastHit hit;
            int layerDefault = 1 << LayerMask.NameToLayer("Default");
            if (Physics.Raycast(ray, out hit, 1000, layerDefault))
            {
                if (hit.transform.Equals(roleCollider))
                {
                    roleSelecting = true;
                }
            }
        }
        /// <summary>
        /// Release handling in priority order. A release over UI or at the end of a ring drag does
        /// nothing. A release after pressing the monster restarts its click animation. Otherwise a
        /// Default-layer hit decides the camera action.
        /// </summary>
        private void ButtonUpEvent(Vector3 pos)
        {
            if (RayCastUI(pos))
            {
                return;
            }
            if (uiDraging)
            {
                return;
            }
            if (roleSelecting)
            {
                roleSelecting = false;
                if (roleClickCoroutine != null)
                {
                    StopCoroutine(roleClickCoroutine);
                }
                roleClickCoroutine = StartCoroutine(RoleClickPlay());
                return;
            }
            Ray ray = camera.ScreenPointToRay(pos);
            RaycastHit hit;
            int layerDefault = 1 << LayerMask.NameToLayer("Default");
            if (Physics.Raycast(ray, out hit, 1000, layerDefault))
            {
                // Taps during a camera move are dropped, so camera tweens do not stack.
                if (funSelectState == FunctionSelectState.Run) { return; }
                // While a card is focused, a hit on the Sky object backs out to the home view.
                if (funSelectState == FunctionSelectState.Function && hit.transform.name == "Sky")
                {
                    CameraReturnOriginal();
                }
                else
                {
                    FunctionCardData vo;
                    if (cameraRelationDic.TryGetValue(hit.transform.name, out vo))
                    {
                        if (funSelectState == FunctionSelectState.Null)
                        {
                            CameraMoveToTarget(vo.name2);
                        }
                        else if (funSelectState == FunctionSelectState.Function)
                        {
                            // curFunctionName holds the focused card's name, so tapping that card
                            // or its guide opens it, while any other card moves the camera there.
                            if (curFunctionName.Contains(vo.name2))
                            {
                                EnterFunction(functionTranRoot.Find(vo.name2));
                            }
                            else
                            {
                                CameraMoveToTarget(vo.name2);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True when a ray from the UI camera through the screen point hits a UI-layer collider
        /// within 100000 units; keeps UI taps from reaching the 3D scene.
        /// </summary>
        private bool RayCastUI(Vector3 pos)
        {
            Ray ray = Singleton<ContextManager>.Instance.UICamera.ScreenPointToRay(pos);
            RaycastHit hit2d;
            int layerUI = LayerMask.GetMask("UI");
            if (Physics.Raycast(ray, out hit2d, 100000, layerUI))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// roleRotateY accumulates without wrapping and becomes the monster's local Y angle,
        /// keeping X and Z.
        /// </summary>
        private void ButtonMoveEvent(float move)
        {
            if (roleSelecting == false)
            {
                return;
            }
            roleRotateY += move;
            modelRole.localEulerAngles = new Vector3(modelRole.localEulerAngles.x, roleRotateY, modelRole.localEulerAngles.z);
        }

        /// <summary>
        /// Each new press clears uiDraging, so a release counts as a drag only if OnDrag ran since
        /// that press.
        /// </summary>
        private void OnDown(GameObject go, PointerEventData eventData)
        {
            uiSelecting = true;
            uiDraging = false;
        }
        private void OnUp(GameObject go, PointerEventData eventData)
        {
            uiSelecting = false;
        }

        float roleRotateY;

        /// <summary>
        /// Turns the ring only at the home view and only when the monster is not held. At 0.05
        /// degrees per pixel, a 100-pixel drag adds 5 degrees; clamping to ±10 keeps the ring's Y
        /// angle between 170 and 190.
        /// </summary>
        private void OnDrag(GameObject go, PointerEventData eventData)
        {
            if (roleSelecting)
            {
                return;
            }
            uiDraging = true;
            if (!string.IsNullOrEmpty(curFunctionName))
            {
                return;
            }
            valueY += eventData.delta.x * 0.05f;
            valueY = Mathf.Clamp(valueY, minY, maxY);
            functionTranRoot.localEulerAngles = new Vector3(0, 180f - valueY, 0);
        }

        float valueY;

        /// <summary>
        /// Undoes a focus. The card material tweens back to its stored values, the camera returns
        /// to its startup pose, particles fade in from clear, and the monster reappears. State
        /// stays Run until the camera arrives, then becomes Null. curFunctionName is cleared only
        /// when the alpha tween completes, because the update callbacks look up the card by that
        /// name.
        /// </summary>
        private void CameraReturnOriginal()
        {
            Singleton<MusicManager>.Instance.PlayAudio("Audio_UI_Skip_out");
            float selectedVague = cameraRelationDic[curFunctionName].mat.GetFloat("_Distance");
            float selectedAlpha = cameraRelationDic[curFunctionName].mat.GetFloat("_Alpha");
            // Each tween drives a local copy seeded from the material's current value and writes
            // every step back into the material.
            DOTween.To(() => selectedVague, x => selectedVague = x, cameraRelationDic[curFunctionName].vague, moveTime).OnUpdate(() =>
            {
                cameraRelationDic[curFunctionName].mat.SetFloat("_Distance", selectedVague);
            });
            DOTween.To(() => selectedAlpha, x => selectedAlpha = x, cameraRelationDic[curFunctionName].alpha, moveTime).OnUpdate(() =>
            {
                cameraRelationDic[curFunctionName].mat.SetFloat("_Alpha", selectedAlpha);
            }).OnComplete(() =>
            {
                curFunctionName = string.Empty;
            });
            funSelectState = FunctionSelectState.Run;
            TweenerClear();
            posTweener = cameraTran.DOMove(originalVisualPos, moveTime).OnComplete(() =>
            {
                funSelectState = FunctionSelectState.Null;
            });
            rosTweener = cameraTran.DORotate(originalVisualAngle, moveTime);

            for (int i = 0; i < particleMaterial.Length; i++)
            {
                // Per-iteration copy of the index, so each closure updates its own particle slot.
                int id = i;
                Color color = Color.clear;
                DOTween.To(() => color, x => color = x, particleColor[id], moveTime).OnUpdate(() =>
                {
                    particleMaterial[id].SetColor("_TintColor", color);
                });
            }
            modelRole.gameObject.SetActive(true);
            roleCollider.gameObject.SetActive(true);
        }

        /// <summary>
        /// Focuses the camera on card str. From another card, that card's material is tweened back.
        /// From the home view, particles fade to clear, the monster and its collider hide, and the
        /// ring turns back to 180 degrees. The new card then tweens _Distance to 0 and _Alpha to 1,
        /// and the camera flies to its pose; state is Run until arrival sets Function.
        /// </summary>
        private void CameraMoveToTarget(string str)
        {
            Singleton<MusicManager>.Instance.PlayAudio("Audio_UI_Skip_in");
            if (!string.IsNullOrEmpty(curFunctionName))
            {
                // The old name is copied because curFunctionName is overwritten below while these
                // tweens still run.
                string oldStr = curFunctionName;
                float selectedVague = cameraRelationDic[oldStr].mat.GetFloat("_Distance");
                float selectedAlpha = cameraRelationDic[oldStr].mat.GetFloat("_Alpha");
                DOTween.To(() => selectedVague, x => selectedVague = x, cameraRelationDic[oldStr].vague, moveTime).OnUpdate(() =>
                {
                    cameraRelationDic[oldStr].mat.SetFloat("_Distance", selectedVague);
                });
                DOTween.To(() => selectedAlpha, x => selectedAlpha = x, cameraRelationDic[oldStr].alpha, moveTime).OnUpdate(() =>
                {
                    cameraRelationDic[oldStr].mat.SetFloat("_Alpha", selectedAlpha);
                }).OnComplete(() =>
                {
                    oldStr = string.Empty;
                });
            }
            else
            {
                for (int i = 0; i < particleMaterial.Length; i++)
                {
                    int id = i;
                    Color color = particleColor[id];
                    DOTween.To(() => color, x => color = x, Color.clear, moveTime).OnUpdate(() =>
                    {
                        particleMaterial[id].SetColor("_TintColor", color);
                    });
                }
                roleCollider.gameObject.SetActive(false);
                modelRole.gameObject.SetActive(false);
                functionTranRoot.DOLocalRotate(new Vector3(0, 180f, 0), moveTime).OnComplete(() =>
                {
                    // The offset resets only once the ring is back at 180, so the next drag starts
                    // from centre.
                    valueY = 0;
                });
            }

            curFunctionName = str;
            float selectingVague = cameraRelationDic[curFunctionName].mat.GetFloat("_Distance");
            float selectingAlpha = cameraRelationDic[curFunctionName].mat.GetFloat("_Alpha");
            DOTween.To(() => selectingVague, x => selectingVague = x, 0, moveTime).OnUpdate(() =>
            {
                cameraRelationDic[curFunctionName].mat.SetFloat("_Distance", selectingVague);
            });
            DOTween.To(() => selectingAlpha, x => selectingAlpha = x, 1, moveTime).OnUpdate(() =>
            {
                cameraRelationDic[curFunctionName].mat.SetFloat("_Alpha", selectingAlpha);
            });
            funSelectState = FunctionSelectState.Run;
            TweenerClear();
            posTweener = cameraTran.DOMove(cameraRelationDic[str].pos, moveTime).OnComplete(() =>
            {
                funSelectState = FunctionSelectState.Function;
            });
            rosTweener = cameraTran.DORotate(cameraRelationDic[str].ros, moveTime);
        }
        /// <summary>
        /// Kills the running camera tweens without completing them, so an earlier OnComplete cannot
        /// set a stale state after a newer move begins.
        /// </summary>
        private void TweenerClear()
        {
            if (posTweener != null)
            {
                posTweener.Kill(false);
            }
            if (rosTweener != null)
            {
                rosTweener.Kill(false);
            }
        }

        float runTime;
        /// <summary>
        /// Plays idle for a random 3 to 6 seconds. If the monster is visible, it then plays standby
        /// with its effects until the animation stops. Either way it starts a fresh copy of itself
        /// and stores it in RolePlayCoroutine, which RoleClickPlay stops.
        /// </summary>
        private IEnumerator RolePlayerAni()
        {
            roleAni.Play("idle");
            runTime = Time.time + Random.Range(3f, 6f);
            while (runTime > Time.time)
            {
                yield return null;
            }
            if (!modelRole.gameObject.activeSelf)
            {
                RolePlayCoroutine = StartCoroutine(RolePlayerAni());
            }
            else
            {
                roleAni.Play("standby");
                PlayStandbyFx();
                while (roleAni.isPlaying)
                {
                    yield return null;
                }
                StopStandbyFx();
                RolePlayCoroutine = StartCoroutine(RolePlayerAni());
            }
        }

        /// <summary>
        /// Stops the idle loop, plays standby with its effects to the end, then restarts the loop.
        /// </summary>
        private IEnumerator RoleClickPlay()
        {
            StopCoroutine(RolePlayCoroutine);
            roleAni.Play("standby");
            PlayStandbyFx();
            while (roleAni.isPlaying)
            {
                yield return null;
            }
            StopStandbyFx();
            RolePlayCoroutine = StartCoroutine(RolePlayerAni());
        }

        Transform gPoint;
        Transform standbyFX;
        /// <summary>
        /// Activates every child of the model's guadian node, found by TransformTool.FindTran, and
        /// a direct child named after the model plus _StandbyFX. Both lookups are kept for
        /// StopStandbyFx.
        /// </summary>
        private void PlayStandbyFx()
        {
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
        /// <summary>
        /// Deactivates the effect objects that PlayStandbyFx found.
        /// </summary>
        private void StopStandbyFx()
        {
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
        /// Only the Match and CardGroup cards open a screen; any other card shows a tip and
        /// returns. For those two, a transition prefab loads on the bottom UI canvas at z -5, and
        /// the guide key is set to 1. The transition then runs a callback that opens the matching
        /// entry UI, closes MainEntry, restores the camera pose and clears aniEndAction.
        /// </summary>
        private void EnterFunction(Transform tran)
        {
            if (!tran.Equals(matchTran) &&
                !tran.Equals(editorCardTran))
            {
                UICommonTool.TipEvent("尽请期待", transform);
                return;
            }
            var go = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/changescene", "ChangeScene1", Singleton<ContextManager>.Instance.BottomUICanvas);
            go.transform.localPosition = new Vector3(0f, 0f, -5f);
            var bottomTransitionAni = go.AddComponent<ChangeSceneAniEvent>();
            Singleton<MusicManager>.Instance.PlayAudio("Audio_Ui_In");
            if (tran.Equals(matchTran))
            {
                Persistence.Set("key_match_btn_guide", 1);
                aniEndAction += () => { Singleton<ContextManager>.Instance.OpenNoCanvasUI<PrewarReadyEntry>(); Singleton<ContextManager>.Instance.Close<MainEntry>(true); cameraTran.position = originalVisualPos; cameraTran.eulerAngles = originalVisualAngle; aniEndAction = null; };
            }
            else if (tran.Equals(editorCardTran))
            {
                Persistence.Set("key_card_btn_guide", 1);
                aniEndAction += () => { Singleton<ContextManager>.Instance.OpenNoCanvasUI<PrewarSelectEntry>(); Singleton<ContextManager>.Instance.Close<MainEntry>(true); cameraTran.position = originalVisualPos; cameraTran.eulerAngles = originalVisualAngle; aniEndAction = null; };
            }
            StartCoroutine(bottomTransitionAni.ChangeEvent(aniEndAction));
        }

        private System.Action aniEndAction;
        /// <summary>
        /// Waits until layer 0 of the animator reaches normalizedTime 1, the end of one pass, then
        /// runs aniEndAction.
        /// </summary>
        private IEnumerator WaitChangeAni(Animator ani)
        {
            while (true)
            {
                AnimatorStateInfo aniInfo = ani.GetCurrentAnimatorStateInfo(0);
                if (aniInfo.normalizedTime >= 1)
                {
                    break;
                }
                yield return null;
            }
            aniEndAction();
        }
    }
    /// <summary>
    /// Value stored in cameraRelationDic: name is the key (card or guide), pos and ros the camera
    /// focus pose, mat the card's material, and vague and alpha its starting _Distance and _Alpha.
    /// </summary>
    public class FunctionCardData
    {
        public string name;
        public string name2;//卡片的名字
        public Vector3 pos;
        public Vector3 ros;
        public Material mat;
        public float vague;
        public float alpha;
    }
}
