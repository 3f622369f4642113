/*
 * Holds battle events as public Signal fields on a Singleton<BattleSignal>, each created in its
 * field initialiser. Senders call Dispatch with the typed arguments, and receivers attach with
 * AddListener. BattleMediator relays view input onto several of these signals and binds others
 * directly to view methods. The fields are not readonly, so assigning a new Signal to one leaves
 * the existing listeners on the old instance, and they no longer receive dispatches.
 */
using ConfigData;
using BelriLix;
using strange.extensions.signal.impl;
using MonoEngine;
using UnityEngine;

namespace CellWar
{
    public class BattleSignal : Singleton<BattleSignal>
    {
        /// <summary>
        /// Dispatched at the start of BattleMediator.OnRegister, before the session's monsters are
        /// grouped by race.
        /// </summary>
        public Signal StartFormationBuffSignal = new Signal();/*开始进行编队准备*/
        /// <summary>
        /// ShowPlayerName dispatches this twice each time the VS sequence ends, once for each side,
        /// with that side's main tower position.
        /// </summary>
        public Signal<HostGuestType, Vector3> CreatPlayerNameSignal = new Signal<HostGuestType, Vector3>();/*创建玩家名称*/
        public Signal RaceDragSignal = new Signal();       /*拖动种族状态*/
        public Signal<int> RaceClickDownSignal = new Signal<int>();    /*按下怪物卡牌事件*/
        public Signal RaceTouchDownSignal = new Signal();    /*按下怪物卡牌是否有效事件*/
        public Signal RaceClickUpSignal = new Signal();    /*放下怪物卡牌事件*/
        /// <summary>
        /// BattleMediator dispatches this when the race view's own RaceLongClickUpSignal fires.
        /// </summary>
        public Signal RaceLongClickUpSignal = new Signal();/*放下怪物之后取消长按事件*/
        /// <summary>
        /// Carries an EventTriggerBase; BattleMediator routes it to view.SetUIBtnIdentify.
        /// </summary>
        public Signal<EventTriggerBase> UIBtnSignSignal = new Signal<EventTriggerBase>();

        /// <summary>
        /// 长按怪物事件
        /// </summary>
        public Signal<int> LongPressRaceSignal = new Signal<int>();
        /// <summary>
        /// 已经建造的怪物长按拖动信号
        /// </summary>
        public Signal BuildedRaceDragSignal = new Signal(); 
        /// <summary>
        /// 已经建造的怪物长按拖动结束信号
        /// </summary>
        public Signal BuildedRaceDragOverSignal = new Signal();

        public Signal BuildedRaceDragCallBackSignal = new Signal();

        /*按下魔法事件*/
        public Signal<int> MagicDownSignal = new Signal<int>();
        /// <summary>
        /// BattleMediator dispatches this, with no arguments, when the magic view's touch-down
        /// signal fires.
        /// </summary>
        public Signal MagicTouchDownSignal = new Signal();

        /*魔法在地图上拖动事件*/
        public Signal MagicDragSignal = new Signal();
        /*魔法在地图上释放 用于播放完毕动画回收*/
        public Signal MagicFireSignal = new Signal();
        /*显示怪物等待CD*/
        public Signal<int, int, float> ShowMonsterCDSignal = new Signal<int, int, float>();
        /*移动时间更新事件*/
        public Signal<long, int> MoveTimeSignal = new Signal<long, int>();
        /*人口数量更新事件*/
        public Signal<CampType, int> PopulationSignal = new Signal<CampType, int>();
        /*能量数量更新事件*/
        public Signal<long, int> EnergySignal = new Signal<long, int>();
        /*灵力数量更新事件*/
        public Signal<long, int> ManaSignal = new Signal<long, int>();
        /*能量不足显示提示*/
        public Signal<string> EnergyTipSignal = new Signal<string>();
        /*更新种族消耗能量*/
        public Signal<long, int> UpdateRaceCostSignal = new Signal<long, int>();

        /// <summary>
        /// Carries a long and an int; BattleMediator routes it to monsterView.CountLimit.
        /// </summary>
        public Signal<long, int> MonsterLimitCountSignal = new Signal<long, int>();
        /// <summary>
        /// 佣兵获取财富
        /// </summary>
        public Signal<MonsterSession, int> MercenaryAddWealthSignal = new Signal<MonsterSession, int>();
        /// <summary>
        /// 击杀怪物获取财富
        /// </summary>
        public Signal<MonsterSession, int> KillAddWealthSignal = new Signal<MonsterSession, int>();
        /// <summary>
        /// 插旗获取财富
        /// </summary>
        public Signal<MonsterSession, CurrencyType, int> CenterAssetAddWealthSignal = new Signal<MonsterSession, CurrencyType, int>();
        /// <summary>
        /// 财富加入面板
        /// </summary>
        public Signal<CurrencyType> PanelAddWealthSignal = new Signal<CurrencyType>();

        /// <summary>
        /// 怪物生成结束
        /// </summary>
        public Signal<long, int> GenerateEndSignal = new Signal<long, int>();
        /// <summary>
        /// 游戏中每局每时每刻时间
        /// </summary>
        public Signal<float> GameRoundTimeSignal = new Signal<float>();
        /// <summary>
        /// 游戏中每局开始
        /// </summary>
        public Signal GameRoundSignal = new Signal();
        /// <summary>
        /// 游戏阶段转变事件
        /// </summary>
        public Signal BattleStageChangeSignal = new Signal();

        /// <summary>
        /// 结算界面返回事件
        /// </summary>
        public Signal SettlementToReturnSignal = new Signal();

        /// <summary>
        /// 地图上被点击信号
        /// </summary>
        public Signal<int,bool> MapClickSignal = new Signal<int, bool>();

        public Signal VSAnimationEndSignal = new Signal();

        public Signal<int,int> AtomicBombClickSignal = new Signal<int, int>();//原子弹准备信号

        public Signal<int, int> AtomicBombActiveClickSignal = new Signal<int, int>();//原子弹button准备信号

        public Signal<int> AtomicBombAnimEndSignal = new Signal<int>();

        public Signal<int> AtomicBombShowSignal = new Signal<int>();

        /// <summary>
        /// BattleMediator routes this argument-less signal to expressionView.KingWarEnterEvent.
        /// </summary>
        public Signal KingWarEnterSignal = new Signal();

        public Signal<int> MonsterDeathSignal = new Signal<int>();

        /// <summary>
        /// Pairs a HostGuestType with a bool, and BattleMediator routes it to
        /// expressionView.CenterAssetPointTip.
        /// </summary>
        public Signal<HostGuestType, bool> CenterAssetTipSignal = new Signal<HostGuestType, bool>();

    }
}
