/*
 * Holds the settlement panel's parts. InitSettlement looks them up under tran, which must be
 * assigned before it is called. It also wires the close button to dispatch
 * SettlementToReturnSignal.
 */
using BelriLix;
using MonoEngine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CellWar
{
    public class SettlementView
    {
        public Transform tran;
        public Transform infoTran;

        public GameObject resultWin;
        public GameObject resultTie;
        public GameObject resultLose;
        public Text resultScore;

        public Text info_1;
        public Text info_2;

        public List<RewardData> rewardList;
        public EventTriggerListener closeBtn;

        public void InitSettlement()
        {
            closeBtn = EventTriggerListener.Get(tran.Find("CloseBtn"));
            closeBtn.onClick = delegate (GameObject a, PointerEventData b) {
                Singleton<BattleSignal>.Instance.SettlementToReturnSignal.Dispatch();
            };

            // The win, lose and tie objects and the score text are only located here; they are not
            // shown, hidden or filled.
            resultWin = tran.Find("ResultInfo/ResultWin").gameObject;
            resultLose = tran.Find("ResultInfo/ResultLose").gameObject;
            resultTie = tran.Find("ResultInfo/ResultTie").gameObject;
            resultScore = tran.Find("ResultInfo/ScoreImage/ResultScore").GetComponent<Text>();
        }
    }
}
