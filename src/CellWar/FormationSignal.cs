/*
 * Groups formation-buff events as public Signal fields on a Singleton<FormationSignal>, each
 * created in its field initialiser. Two of them carry data: PurchaseFormationCallBackSignal pairs
 * a long with a FormationBuffData, and BuyFormationBuffSignal carries an MvcSignalData. The other
 * three take no arguments.
 */
using BelriLix;
using strange.extensions.signal.impl;
using UnityEngine;

namespace CellWar
{
    public class FormationSignal : Singleton<FormationSignal>
    {
        /// <summary>
        /// 自动刷新随机buff信号，包括免费刷新，购买刷新
        /// </summary>
        public Signal AutoRefreshBuffSignal = new Signal();
        /// <summary>
        /// 刷新购买消耗
        /// </summary>
        public Signal<long, FormationBuffData> PurchaseFormationCallBackSignal = new Signal<long, FormationBuffData >();
        /// <summary>
        /// 购买或者改变编队buff
        /// </summary>
        public Signal<MvcSignalData> BuyFormationBuffSignal = new Signal<MvcSignalData >();
        /// <summary>
        /// 自动刷新种族货币变化
        /// </summary>
        public Signal RefreshCurFormationSignal = new Signal();
        /// <summary>
        /// 第二回合开始刷新敌人种族Buff
        /// </summary>
        public Signal RefreshEnemyBuffSignal = new Signal();
    }
}
