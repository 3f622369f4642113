/*
 * An ECS system for each monster's overhead status UI. Every update, Process keeps the HP/shield
 * panel following the monster's screen position. It also times the white HP flash and hides enemy
 * panels in fog unless they are shielded or damaged. Two static root transforms under
 * MiddleUICanvas are built when first read, and OnRemove destroys them. ShowResidueHp reveals and
 * fills the bars. AtomicBombEvent pops in the level-up button with DOTween. The VS tip-over signal
 * shows the names of main-tower monsters. PlayerNameFollowEvent places a name above its bar.
 */
using UnityEngine;
using UnityEngine.UI;
using BelriLix;
using SimpleECS;
using DG.Tweening;

namespace CellWar
{
    /// <summary>
    /// UI系统
    /// </summary>
    public class UISystem : EntitySystem
    {
        /// <summary>
        /// These roots are static, so every instance of this system shares them. They are created
        /// on first read and destroyed when set to null.
        /// </summary>
        static Transform m_stateRoot;
        static Transform m_highPriorityRoot;

        /// <summary>
        /// Held so the completion callbacks can kill them. A later AtomicBombEvent call overwrites
        /// both fields.
        /// </summary>
        Tweener MoveTweener;
        Tweener scaleTweener;

        /// <summary>
        /// The getter builds a new root when the field is null, including a destroyed Unity object.
        /// The root is parented to the middle canvas at zero local position and unit scale.
        /// </summary>
        public static Transform MonsterStateUIRoot
        {
            get
            {
                if (m_stateRoot == null)
                {
                    GameObject go = new GameObject();
                    go.transform.SetParent(ContextManager.Instance.MiddleUICanvas);
                    go.name = "MonsterStateUIRoot";
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    m_stateRoot = go.transform;
                }
                return m_stateRoot;
            }

            // Setting null destroys the current root's GameObject, so the next read builds a fresh
            // one. Setting a non-null value replaces the field without destroying the old root.
            set
            {
                if (value == null)
                {
                    if (m_stateRoot != null)
                    {
                        Object.Destroy(m_stateRoot.gameObject);
                    }
                }

                m_stateRoot = value;
            }
        }

        public static Transform MonsterHighPriorityUIRoot
        {
            get
            {
                if (m_highPriorityRoot == null)
                {
                    GameObject go = new GameObject();
                    go.transform.SetParent(ContextManager.Instance.MiddleUICanvas);
                    go.name = "MonsterHighPriorityUIRoot";
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    m_highPriorityRoot = go.transform;
                    // Moved after the siblings that exist at creation, so Unity UI draws it over
                    // them.
                    m_highPriorityRoot.SetAsLastSibling();
                }
                return m_highPriorityRoot;
            }

            set
            {
                if (value == null)
                {
                    if (m_highPriorityRoot != null)
                    {
                        Object.Destroy(m_highPriorityRoot.gameObject);
                    }
                }

                m_highPriorityRoot = value;
            }
        }

        public override void Initialize(int id)
        {
            base.Initialize(id);
            // Registers Process to run for each UIComponent on every update.
            AddUpdate<UIComponent>(Process);
        }
        public override void OnRegisted()
        {
            base.OnRegisted();

            // Subscribes to the VS tip-over signal. OnRemove removes the same listener.
            Singleton<MapSignal>.Instance.VSTipOverSignal.AddListener(TipOverEvent);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            Singleton<MapSignal>.Instance.VSTipOverSignal.RemoveListener(TipOverEvent);
            // Setting the roots to null goes through the setters, which destroy both root
            // GameObjects.
            MonsterStateUIRoot = null;
            MonsterHighPriorityUIRoot = null;
        }

        private void TipOverEvent()
        {
            // When the tip is over, main-tower names are shown again.
            PlayerNameShowOrHide(true);
        }

        private void Process(UIComponent component)
        {
            // Components without a status panel are skipped entirely.
            if (component.monsterStateUI == null)
            {
                return;
            }
            // Refreshed every update, even when Changed is false. ShowResidueHp and
            // PlayerNameFollowEvent read this cached point.
            component.StateUIPoint = component.monster.SessionData.Position;
            // Once ShowResidueHp sets Changed, the panel follows the monster each update. Its
            // position is the screen point raised by BloodHight.
            if (component.Changed == true)
            {
                component.vtr = UICommonTool.WorldToScreenPoint(component.StateUIPoint, Camera.main) + 
                    new Vector2(0, component.monster.SessionData.BloodHight);
                component.monsterStateUI.transform.localPosition = component.vtr;
            }
            // With ShineTime 3, the bar is white after the first two updates, and the third update
            // restores component.color.
            if (component.Shine == true)
            {
                component.HpImage.color = Color.white;

                component.ShineRunTime++;
                if (component.ShineRunTime >= component.ShineTime)
                {
                    component.Shine = false;
                    component.ShineRunTime = 0;
                    component.HpImage.color = component.color;
                }
            }
            // Fog handling applies only to monsters whose camp differs from the local player's
            // session.
            if (component.monster.SessionData.Camp != GameData.Instance.SelfSession.Camp)
            {
                if (!component.ShowInFog)
                {
                    component.monsterStateUI.SetActive(false);

                }
                else if (component.ShowInFog)
                {
                    // Shown only when the shield is above zero or HP is not full. This branch
                    // never hides a panel.
                    if (component.ShieldFillAmout > 0 || component.FillAmount != 1)   //敌人在迷雾里的时候跳过不显示 但是在破盾或者血量没满显示
                    {
                        component.monsterStateUI.SetActive(true);
                    }
                }
            }
        }
        /// <summary>
        /// 显示残血
        /// </summary>
        /// <param name="component"></param>
        public void ShowResidueHp(UIComponent component)
        {
            if (component.monsterStateUI == null)
            {
                return;
            }
            // On first reveal, the panel is placed at the monster's screen point, activated and
            // marked Changed so Process keeps it tracking.
            if (component.monsterStateUI.activeSelf == false)
            {
                component.ShieldHpImage.gameObject.SetActive(component.ShieldFillAmout > 0);
                component.vtr = UICommonTool.WorldToScreenPoint(component.StateUIPoint, Camera.main) +
                   new Vector2(0, component.monster.SessionData.BloodHight);
                component.monsterStateUI.transform.localPosition = component.vtr;
                component.monsterStateUI.SetActive(true);
                component.HpImage.gameObject.SetActive(true);
                component.Changed = true;
            }
            // While a shield remains, only the shield bar updates and the HP fill keeps its last
            // value. For example, Hp 30 of FullHp 120 gives a fill of 0.25 once the shield is
            // gone.
            if (component.ShieldFillAmout > 0)
            {
                component.ShieldHpImage.gameObject.SetActive(true);
                component.ShieldHpImage.fillAmount = component.ShieldFillAmout;
            }
            else
            {
                if (component.ShieldHpImage.gameObject.activeSelf)
                {
                    component.ShieldHpImage.gameObject.SetActive(false);
                }
                component.FillAmount = (float)component.monster.SessionData.Hp / (float)component.monster.SessionData.FullHp;
                component.HpImage.fillAmount = component.FillAmount;
            }

        }

        /// <summary>
        /// 显示升级按钮及消耗
        /// </summary>
        /// <param name="component"></param>
        /// <param name="costEnough"></param>
        /// <param name="cost"></param>
        /// <param name="uiPoint"></param>
        public void AtomicBombEvent(UIComponent component,
            bool costEnough,int cost, Transform uiPoint)
        {
            // Does nothing unless the fight is running.
            if (BattleData.Instance.FightState != FightStateType.FightRuning)
            {
                return;
            }
            // If the button is already visible, it is only brightened when the cost becomes
            // affordable. It is never greyed again and the animation is not replayed.
            if (component.levelUpBtn.gameObject.activeSelf == true)
            {
                if (costEnough == true)
                {
                    component.levelUpImage.color = Color.white;
                    component.costImage.color = Color.white;
                }
                return;
            }
            component.levelUpBtn.gameObject.SetActive(true);

            endPos = UICommonTool.WorldToScreenPoint(uiPoint.position, Camera.main);
            // The button starts 30 units below its target screen point, at half scale, and is grey
            // when the cost is unaffordable.
            startPos = endPos + Vector2.down * 30;
            color = costEnough ? Color.white : Color.grey;
            component.levelUpImage.color = color;
            component.costImage.color = color;
            component.levelText.text = cost.ToString();
            component.functionTran.localPosition = startPos;
            component.functionTran.localScale = startScale;
            //动画展示
            MoveTweener = component.functionTran.DOLocalMove(endPos, time)
            .OnComplete(() =>
            {
                MoveTweener.Kill();
            });
            // The move lasts time (0.1s). The scale goes 0.5→1 over 0.1s, →1.1 over 0.1s, →0.9
            // over 0.2s and back to 1 over 0.1s, which makes a 0.5s bounce.
            scaleTweener = component.functionTran.DOScale(Vector3.one, time)
            .OnComplete(() =>
            {
                component.functionTran.DOScale(Vector3.one * 1.1f, scaleTime)
                .OnComplete(() =>
                {
                    component.functionTran.DOScale(Vector3.one * 0.9f, scaleTime*2)
                    .OnComplete(() =>
                    {
                        component.functionTran.DOScale(Vector3.one, scaleTime)
                        .OnComplete(() =>
                        {
                            scaleTweener.Kill();
                        });
                    });
                });
            });
        }
        /// <summary>
        /// Working values for AtomicBombEvent. They are stored per system instance and overwritten
        /// on each new reveal.
        /// </summary>
        Vector2 startPos;
        Vector2 endPos;
        Color color;
        Vector3 startScale = Vector3.one * 0.5f;
        /// <summary>
        /// time sets the move duration and the first scale step. scaleTime sets the length of each
        /// bounce step, and the shrink to 0.9 takes twice as long.
        /// </summary>
        float time = 0.1f;
        float scaleTime = 0.1f;

        private void PlayerNameShowOrHide(bool show)
        {
            // Only monsters whose config TypeId equals MainTowerMonsterId and that have a
            // UIComponent are toggled.
            foreach (var item in BattleData.Instance.MonsterDic.Values)
            {
                if (item.SessionData.ConfigData.TypeId == BattleData.Instance.MainTowerMonsterId)
                {
                    UIComponent com = item.GetElement<UIComponent>();
                    if (com != null)
                    {
                        com.NameTran.gameObject.SetActive(show);
                    }
                }

            }
        }

        public void PlayerNameFollowEvent(UIComponent component)
        {
            // The name sits 15 units above the status bar's offset and uses the StateUIPoint that
            // Process last cached.
            component.NameTran.localPosition = UICommonTool.WorldToScreenPoint(component.StateUIPoint, Camera.main) +
                  new Vector2(0, component.monster.SessionData.BloodHight+15);
        }
    }
}
