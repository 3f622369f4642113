/*
 * Binds the pre-fight layout under tranRoot to one record per player seat. Init picks the
 * SingleMode or DoubleMode child by fight type. It creates a FightPlayerInfo for each seat in that
 * layout, stores the seat's transform in it and then shows the layout. tranRoot must be set before
 * Init is called.
 */
using BelriLix;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CellWar
{
    public class ReadyFight
    {
        public Transform tranRoot;

        public FightPlayerInfo player;
        public FightPlayerInfo teammate;
        public FightPlayerInfo opponent;
        public FightPlayerInfo opponentnd;

        public void Init(FightType type)
        {
            // Any type other than Single takes the four-seat layout.
            if(type == FightType.Single)
            {
                InitSingleMode();
            }
            else
            {
                InitDoubleMode();
            }
        }

        /// <summary>
        /// Only player and opponent are created here, so teammate and opponentnd stay null in
        /// single mode.
        /// </summary>
        private void InitSingleMode()
        {
            Transform singleMode = tranRoot.Find("SingleMode");
            player = new FightPlayerInfo();
            InitFightPlayerInfo(singleMode.Find("Player"), player);
            opponent = new FightPlayerInfo();
            InitFightPlayerInfo(singleMode.Find("Opponent"), opponent);
            singleMode.gameObject.SetActive(true);
            Debug.Log(player.tran.name);
            Debug.Log(opponent.tran.name);
        }

        private void InitDoubleMode()
        {
            Transform doubleMode = tranRoot.Find("DoubleMode");
            player = new FightPlayerInfo();
            InitFightPlayerInfo(doubleMode.Find("Player"), player);
            teammate = new FightPlayerInfo();
            InitFightPlayerInfo(doubleMode.Find("Teammate"), teammate);
            opponent = new FightPlayerInfo();
            InitFightPlayerInfo(doubleMode.Find("Opponent"), opponent);
            opponentnd = new FightPlayerInfo();
            InitFightPlayerInfo(doubleMode.Find("Opponentnd"), opponentnd);
            doubleMode.gameObject.SetActive(true);
            
        }

        private void InitFightPlayerInfo(Transform tran, FightPlayerInfo info)
        {
            info.tran = tran;
        }
    }

    /// <summary>
    /// Holds one seat's display nodes. ReadyFight fills only tran.
    /// </summary>
    public class FightPlayerInfo
    {
        public Transform tran;

        public Image image;

        public string name;

        public List<Image> raceList;
    }
}
