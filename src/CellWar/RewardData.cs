/*
 * Holds the transform, click listener and info image of one reward entry; TouchBattleView declares
 * no members.
 */
using BelriLix;
using MonoEngine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CellWar
{
    public class RewardData
    {
        public Transform tran;
        public EventTriggerListener btn;
        public Image rewardInfo;
    }

    public class TouchBattleView
    { 

    }
}
