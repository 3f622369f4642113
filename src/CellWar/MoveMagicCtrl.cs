/*
 * Handles dragging an area magic card onto the map. The constructor builds the card preview, the
 * switch particle and the ground plane, and fixes the x line that splits the card side from the
 * plane side. Init reads a magic's footprint and cost and sets the placement rectangle.
 * JudgeAccuratePoint runs on each pointer move and shows either the card or the snapped plane, and
 * PlaySkill runs on release to dispatch the cast. Init must come before JudgeAccuratePoint, and
 * PlaySkill acts only on the latest JudgeAccuratePoint result.
 */
using UnityEngine;
using BelriLix;
using UnityEngine.UI;

namespace CellWar
{
    public class MoveMagicCtrl
    {
        public BattleMagicData previewMagic;
        private ParticleSystem magicSwitchParticle;
        private GameObject magicPreviewPlane;
        private bool isHost;
        private LimitType limitType;
        /// <summary>
        /// Rectangle that the plane's anchor node is clamped into; it is set per magic in Init.
        /// </summary>
        private IMapLimit twoByTwoLimit;
        /// <summary>
        /// World x where the preview switches between card and plane.
        /// </summary>
        private float changeLine;
        private MapNode node;
        private float mapWidth;
        private Vector3 magicPos;
        private bool canPlaySkill;
        private int cost;
        private MapData mapData;
        private int dLength;
        private int dWidth;
        /// <summary>
        /// Set by a card-side call; the next plane-side call plays the switch particle and clears
        /// it. It starts false, so a drag that begins on the plane side plays no particle.
        /// </summary>
        private bool once;

        public MoveMagicCtrl()
        {
            GameObject iamge = new GameObject("MagicPreviewImage");
            iamge.transform.SetParent(Singleton<ContextManager>.Instance.BottomUICanvas);
            iamge.transform.localScale = Vector3.one;
            CreatePreviewMagic();

            magicSwitchParticle = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/battle", "UI_xiaosan1", null).GetComponent<ParticleSystem>();
            magicPreviewPlane = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/race", "diban_zi_jianzao", null);
            magicPreviewPlane.transform.GetChild(1).gameObject.SetActive(false);
            magicPreviewPlane.SetActive(false);
            magicSwitchParticle.Stop();

            isHost = Singleton<GameData>.Instance.SelfSession.TheHostGuestType == HostGuestType.Host;
            ConfigData.MapConfigData mapConfig = Singleton<MapData>.Instance.ConfigData;
            if (isHost)
            {
                // The host line is the outer x edge of the last grid column: with that column's
                // centre at 9.5 and NodeWidth 1, it is 10.
                changeLine = Singleton<MapData>.Instance.Grid.Nodes[mapConfig.XCount - 1, 0].Position.x
                    + mapConfig.NodeWidth * 0.5f;
                Debug.Log("主场");
            }
            else
            {
                // The guest line is the outer x edge of column 0, half a node before its centre.
                changeLine = Singleton<MapData>.Instance.Grid.Nodes[0, 0].Position.x - mapConfig.NodeWidth * 0.5f;
                Debug.Log("客场");
            }
            mapWidth = mapConfig.NodeWidth;
            twoByTwoLimit = new TwoByTwoLimit();
        }

        /// <summary>
        /// 区域放兵预览数据
        /// </summary>
        private void CreatePreviewMagic()
        {
            previewMagic = new BattleMagicData();
            // The card comes from the pool under the bottom UI canvas, and each Find path below
            // must exist in it.
            previewMagic.tran = PoolManager.TakeOut("BattleMagicCard", Singleton<ContextManager>.Instance.BottomUICanvas).GetComponent<RectTransform>();
            previewMagic.cardImage = previewMagic.tran.Find("Card/Monster").GetComponent<Image>();
            previewMagic.cost = previewMagic.tran.Find("Card/CostImage/Value").GetComponent<Text>();
            previewMagic.name = previewMagic.tran.Find("Card/Name/Text").GetComponent<Text>();
            previewMagic.progressImage = previewMagic.tran.Find("Card/Progress").GetComponent<Image>();
            previewMagic.mask = previewMagic.tran.Find("Card/Mask").GetComponent<Image>();

            previewMagic.progressImage.gameObject.SetActive(false);
            previewMagic.mask.gameObject.SetActive(false);
            // The whole card stays hidden until JudgeAccuratePoint shows it.
            previewMagic.tran.gameObject.SetActive(false);
        }

        public void Init(ConfigData.MagicConfigData magicData)
        {
            // MapData is fetched on the first Init and reused afterwards.
            if (mapData == null)
            {
                mapData = Singleton<MapData>.Instance;
            }
            if (magicData.WarningType == ConfigData.MagicWarningType.Circular)
            {
            }
            else if (magicData.WarningType == ConfigData.MagicWarningType.Square)
            {
                dLength = magicData.SquareLength;
                dWidth = magicData.SquareWidth;
                // The plane is scaled to the footprint in x and z, with a y scale of 0.
                magicPreviewPlane.transform.localScale = new Vector3(dLength, 0, dWidth);
                cost = magicData.DeployCost;
                // Only All sets the limit corners; the other areas leave startPoint and endPoint
                // as they were before SetLimitPoint below.
                switch (magicData.EffectArea)
                {
                    case ConfigData.MagicEffectArea.TopRight:
                        break;
                    case ConfigData.MagicEffectArea.ButtomLeft:
                        break;
                    case ConfigData.MagicEffectArea.InPlay:
                        break;
                    case ConfigData.MagicEffectArea.OutPlay:
                        break;
                    case ConfigData.MagicEffectArea.All:
                        if (isHost)
                        {
                            // For the host the lowest anchor is node (dLength−1, dWidth−1), e.g.
                            // node (1,1) for a 2×2 footprint.
                            twoByTwoLimit.startPoint = mapData.Grid.Nodes[dLength - 1, dWidth - 1].Position;
                            // The indices must stay within the grid, so the last column is
                            // XCount − 1.
                            twoByTwoLimit.endPoint = mapData.Grid.Nodes[mapData.ConfigData.XCount - 1, mapData.ConfigData.ZCount - 1].Position;
                        }
                        else
                        {
                            // The guest mirrors this: with XCount 10, ZCount 6 and a 2×2
                            // footprint, the rectangle runs from node (8,4) to node (0,0), and
                            // SetLimitPoint sorts the corners.
                            twoByTwoLimit.startPoint = mapData.Grid.Nodes[mapData.ConfigData.XCount - dLength
                                , mapData.ConfigData.ZCount - dWidth].Position;
                            twoByTwoLimit.endPoint = mapData.Grid.Nodes[0, 0].Position;
                        }
                        break;
                    default:
                        break;
                }
                twoByTwoLimit.SetLimitPoint(twoByTwoLimit.startPoint, twoByTwoLimit.endPoint);

                previewMagic.cardImage.sprite = Singleton<BundleManager>.Instance.LoadAsset<Sprite>("sprite/monster", magicData.Avatar);
                previewMagic.cost.text = magicData.DeployCost.ToString();
                previewMagic.name.text = magicData.Name;
            }
        }

        public void JudgeAccuratePoint(Vector3 hitPos)
        {
            // The card follows the pointer in screen space, and the switch particle sits on the
            // card.
            previewMagic.tran.localPosition =  UICommonTool.WorldToScreenPoint(hitPos, Camera.main);
            magicSwitchParticle.transform.position = previewMagic.tran.position;
            bool isSamePlayerSide = false;
            // The host sees the card when x is past changeLine and the guest when x is before it;
            // otherwise the plane is shown and casting is armed.
            if (isHost)
                isSamePlayerSide = hitPos.x > changeLine;
            else
                isSamePlayerSide = hitPos.x < changeLine;

            previewMagic.tran.gameObject.SetActive(isSamePlayerSide);
            magicPreviewPlane.SetActive(!isSamePlayerSide);

            if (!isSamePlayerSide)
            {
                if (once)
                {
                    once = false;
                    magicSwitchParticle.Play();
                }

                // The anchor is the hit clamped into the limit rectangle, so the anchor node stays
                // inside it.
                node = twoByTwoLimit.GetMapNode(hitPos);
                magicPos = node.Position;
                // For square footprints the plane moves half a node in −x and −z for the host, or
                // +x and +z for the guest, onto a node corner, which for 2×2 is the centre of a
                // 2×2 block of nodes. Other footprints stay at the node centre.
                if (dLength == dWidth)
                {
                    if (isHost)
                        magicPos = node.Position + Vector3.back * mapWidth * 0.5f + Vector3.left * mapWidth * 0.5f;
                    else
                        magicPos = node.Position + Vector3.forward * mapWidth * 0.5f + Vector3.right * mapWidth * 0.5f;
                }
                magicPreviewPlane.transform.position = magicPos;
            }
            else
            {
                once = true;
            }
            // Casting is armed only if this move ended on the plane side.
            canPlaySkill = !isSamePlayerSide;
        }

        public void PlaySkill()
        {
            // Both previews hide on release, whatever the outcome.
            magicPreviewPlane.SetActive(false);
            previewMagic.tran.gameObject.SetActive(false);
            if (canPlaySkill)
            {
                // Cleared first, so a second release without a new move casts nothing.
                canPlaySkill = false;
                // Cost is checked at release; the payload carries the player id, the selected
                // magic id and the snapped position.
                if (Singleton<GameData>.Instance.SelfSession.CanPlayMagicSkill(cost))
                {
                    MvcSignalData data = new MvcSignalData();
                    data.Lid = Singleton<GameData>.Instance.SelfSession.Id;
                    data.Id = Singleton<GameData>.Instance.SelfSession.CurSelectMagicId;
                    data.Position = magicPos;
                    Singleton<MonsterSignal>.Instance.MagicSignal.Dispatch(data);
                }
                else
                {
                    Singleton<BattleSignal>.Instance.EnergyTipSignal.Dispatch("精神力不足");
                }
                // The selection resets only when a cast was attempted.
                Singleton<GameData>.Instance.SelfSession.CurSelectMagicId = -1;
            }
        }
    }

}
