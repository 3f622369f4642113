/*
 * Holds per-entity UI widgets and state for health and shield bars, name display, level-up
 * controls and side colours, plus callback delegates that other code assigns and invokes.
 */
using SimpleECS;
using UnityEngine;
using UnityEngine.UI;
using MonoEngine;
namespace CellWar
{
    public class UIComponent : EntityComponent<UIComponent>
    {
        public GameObject monsterStateUI;
        public Vector3 StateUIPoint;

        public Image HpFrame;
        public Image HpImage;
        public Color color;
        public Image ShieldHpImage;
        /// <summary>
        /// Image fill amounts run from 0 to 1, so health starts as a full bar and the shield starts
        /// at 0 by default.
        /// </summary>
        public float FillAmount = 1;
        public float ShieldFillAmout;
        public bool Shine;
        public int ShineTime = 2;
        public int ShineRunTime;
        public bool ShowInFog;
        public MonsterSession monster;

        public Transform NameTran;
        public Text NameText;

        //主机的阵营颜色
        public Color mySideColor = new Color(0.01f, 1, 0.95f);
        //敌人的阵营颜色
        public Color enemySideColor = new Color(1, 0.05f, 0.05f, 1);

        public Vector3 vtr;
        public bool Changed;

        public System.Action<UIComponent> ShowResidueHp;
        public bool AtomicBombStartBuild;
        public bool AtomicBombStartSkill;
        public System.Action<UIComponent, bool, int, Transform> AtomicBombEvent;

        public Transform functionTran;
        public EventTriggerListener levelUpBtn;
        public Image levelUpImage;
        public Image costImage;
        public Text levelText;
        public EventTriggerListener useBtn;

        public System.Action<UIComponent> KingWarEvent;
        public System.Action<UIComponent> PlayerNameFollowEvent;
    }
}
