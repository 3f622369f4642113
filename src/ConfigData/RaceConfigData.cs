/*
 * Serializable config row for a race: map size, colors, deploy cost, monster lists and display
 * assets. DeployCost is one string holding three integers, which the cost properties parse
 * together on first read. Tab supplies the two warehouse tab icons by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ConfigData {
    [Serializable]
    public class RaceConfigData {
        /// <summary>
        /// 地图宽
        /// </summary>
        public int MapWidth;

        /// <summary>
        /// 地图长
        /// </summary>
        public int MapLength;

        public RaceType TypeEnum;


        /// <summary>
        /// This color is not derived from CdColor in this class; the two fields are independent.
        /// </summary>
        public Color CdRuningColor;

        public string CdColor;



        public int TypeId;

        public string Name;

        /// <summary>
        /// 出兵价格表达式
        /// </summary>
        public string DeployCost;
        int iniDeployCost;
        public int IniDeployCost {
            get {
                if (this.iniDeployCost == 0) {
                    AnalysisDeployCost();
                }
                return this.iniDeployCost;
            }
        }
        int supPosCost;
        public int SupPosCost {
            get {
                if (this.supPosCost == 0) {
                    AnalysisDeployCost();
                }
                return this.supPosCost;
            }
        }
        int maxDeployCost;
        public int MaxDeployCost {
            get {
                if (this.maxDeployCost == 0) {
                    AnalysisDeployCost();
                }
                return this.maxDeployCost;
            }
        }
        /// <summary>
        /// Splits "initial_step_max" on '_', so "10_2_30" gives an IniDeployCost of 10, a
        /// SupPosCost of 2 and a MaxDeployCost of 30. Fewer than three parts throws, and any cost
        /// that is 0 makes its getter parse again on each read.
        /// </summary>
        private void AnalysisDeployCost() {
            string[] arr = this.DeployCost.Split('_');
            this.iniDeployCost = int.Parse(arr[0]);
            this.supPosCost = int.Parse(arr[1]);
            this.maxDeployCost = int.Parse(arr[2]);
        }

        public int RaceType;

        public List<int> MonsterList;

        /// <summary>
        /// 出兵时间
        /// </summary>
        public float DeployTime;


        public string BirthFx;

        public int LevelUnlcok;

        public List<int> DefaultMonster;

        public string Avatar1;

        public string Background;

        public string BackgroundIcon;
        /// <summary>
        /// 种族仓库标签页图标 0选中的，1没选中的
        /// </summary>
        public List<string> Tab;

        /// <summary>
        /// Index 0 is the selected icon and index 1 the unselected one. A Tab list with fewer
        /// entries makes the getter throw ArgumentOutOfRangeException.
        /// </summary>
        public string WareHouseSelectCoin {
            get {
                return Tab[0];
            }
        }
        public string WareHouseDarkCoin {
            get {
                return Tab[1];
            }
        }

        public string TalentName;

        public string TalentDec;

        public string RacePrefab;
    }
}
