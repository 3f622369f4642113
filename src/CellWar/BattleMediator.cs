/*
 * Connects the battle view to battle events in both directions and sets up the battle UI when the
 * mediator is registered. OnRegister subscribes mediator handlers to the view's input signals, and
 * those handlers re-dispatch on the injected BattleSignal. It also binds view methods directly to
 * the global PlayerSignal and MapSignal events and to the injected BattleSignal. It then
 * dispatches StartFormationBuffSignal, groups the session's monsters by race, collects its magic
 * ids, and uses both to place cards and initialise each sub-view. OnRemove detaches the same
 * listeners, so the two methods must be kept in step.
 */
using System;
using System.Collections.Generic;
using BelriLix;
using ConfigData;

namespace CellWar
{
    public class BattleMediator : MediatorBase
    {
        [Inject]
        public BattleView view { get; set; }

        [Inject]
        public BattleSignal signal { get; set; }

        /// <summary>
        /// Keys of the session's CurMagicDic, in the dictionary's enumeration order. Its Count
        /// feeds both card layout calls, and the list itself goes to magicView.InitMagicData.
        /// </summary>
        private List<int> magicList;

        /// <summary>
        /// Maps each race to the TypeIds of the session's current monsters of that race, and is
        /// rebuilt on every OnRegister. Its Count is the number of distinct races.
        /// </summary>
        private Dictionary<int, List<int>> gameInfoDic;

        public override void OnRegister()
        {
            // Subscriptions to view input: each handler forwards to the matching signal on the
            // injected BattleSignal, except TimeOutEvent, which ends the game directly.
            view.raceView.RaceLongClickUpSignal.AddListener(RaceLongClickUpEvent);
            view.LongPressRaceSignal.AddListener(LongPressRaceEvent);
            view.BuildedRaceDragSignal.AddListener(BuildedRaceDragEvent);
            view.BuildedRaceOverSignal.AddListener(BuildedRaceDragOverEvent);
            view.VSEndSignal.AddListener(ShowPlayerName);
            view.magicView.MagicDownSignal.AddListener(MagicDownEvent);
            view.magicView.MagicDragSignal.AddListener(MagicDragEvent);
            view.magicView.MagicFireSignal.AddListener(MagicFireEvent);
            view.magicView.MagicTouchDownSignal.AddListener(MagicTouchDownEvent);
            view.expressionView.TimeOutSignal.AddListener(TimeOutEvent);


            // Global and battle signals are bound straight to view methods, so their payloads
            // reach the view without passing through the mediator.
            Singleton<PlayerSignal>.Instance.FightOverCallBackSignal.AddListener(view.SettlementEvent);
            Singleton<MapSignal>.Instance.CreatPreviewSignal.AddListener(view.raceView.CreatPreviewEvent);
            Singleton<MapSignal>.Instance.PlayMagicEndSignal.AddListener(view.magicView.PlayMagicEnd);
            Singleton<MapSignal>.Instance.CreatBuilderSignal.AddListener(view.raceView.CreatBuildeEvent);
            Singleton<MapSignal>.Instance.DeathMonsterSignal.AddListener(view.raceView.DeathMonsterEvent);
            signal.ShowMonsterCDSignal.AddListener(view.monsterView.ShowUICDEvent);
            signal.MoveTimeSignal.AddListener(view.costView.SetMoveTimeValue);
            signal.PopulationSignal.AddListener(view.costView.SetPopValue);
            signal.ManaSignal.AddListener(view.costView.SetPsychicForceValue);
            signal.EnergySignal.AddListener(view.costView.SetEnergyValue);
            // EnergySignal has two listeners, so one energy update refreshes both the cost panel
            // value and the race view.
            signal.EnergySignal.AddListener(view.raceView.UpdateEnergy);
            // In the same way, an energy tip string reaches both the cost view and the expression
            // view.
            signal.EnergyTipSignal.AddListener(view.costView.DeficiencyEnergyTip);
            signal.EnergyTipSignal.AddListener(view.expressionView.TipEvent);
            signal.GenerateEndSignal.AddListener(view.GenerateEnd);
            signal.MonsterLimitCountSignal.AddListener(view.monsterView.CountLimit);
            signal.MercenaryAddWealthSignal.AddListener(view.expressionView.MercenaryGetWealthEvent);
            signal.KillAddWealthSignal.AddListener(view.expressionView.KillGetWealthEvent);
            signal.CenterAssetAddWealthSignal.AddListener(view.expressionView.CenterAssetGetWealthEvent);
            signal.PanelAddWealthSignal.AddListener(view.costView.AddWealthExpEvent);
            signal.KingWarEnterSignal.AddListener(view.expressionView.KingWarEnterEvent);
            signal.CenterAssetTipSignal.AddListener(view.expressionView.CenterAssetPointTip);
            signal.UpdateRaceCostSignal.AddListener(view.raceView.UpdateRaceCostEvent);
            signal.GameRoundTimeSignal.AddListener(view.expressionView.UpdateRoundTimeEvent);
            signal.GameRoundSignal.AddListener(view.expressionView.UpdateRoundEvent);
            signal.UIBtnSignSignal.AddListener(view.SetUIBtnIdentify);
            // 进行编队选则种族buff
             signal.StartFormationBuffSignal.Dispatch();
            //根据编队种族buff获得本局种族
            gameInfoDic = new Dictionary<int, List<int>>();

            // CurMonsterDic is read only after StartFormationBuffSignal has been dispatched.
            // Strange Signal.Dispatch calls listeners synchronously, so any change they make to
            // the session is already visible here. A list is created the first time a race is
            // seen, and each TypeId is appended to it. For example, entries (race 1, type 101),
            // (race 2, type 201), (race 1, type 102) give {1: [101, 102], 2: [201]}. An empty
            // session leaves the dictionary empty.
            foreach (var pair in Singleton<GameData>.Instance.SelfSession.CurMonsterDic)
            {
                var race = pair.Value.Race;
                if (!gameInfoDic.ContainsKey(race))
                {
                    var list = new List<int>();
                    gameInfoDic.Add(race, list);
                }

                gameInfoDic[race].Add(pair.Value.TypeId);
            }

            // Only the keys of CurMagicDic are kept; its values are not read.
            magicList = new List<int>();
            foreach (var item in Singleton<GameData>.Instance.SelfSession.CurMagicDic)
                magicList.Add(item.Key);
            
                // Layout is computed before any sub-view is initialised. Race card positions use
                // the race count and the magic count, and monster card positions use the full
                // race-to-types map and the magic count.
                view.RaceInitPos = view.GetCardInitPos(gameInfoDic.Count, magicList.Count);
                view.MonsterCardInitPosMap = view.GetMonsterCardInitPos(gameInfoDic, magicList.Count);

                view.raceView.InitRaceData(gameInfoDic);
                view.monsterView.InitMonsterData();
                view.magicView.InitMagicData(magicList);
                view.costView.InitCostData();
                view.expressionView.InitExpressionData();
                // Seeds the cost panel with current session values by calling the same setters
                // that MoveTimeSignal, PopulationSignal and EnergySignal invoke later. Move time
                // and energy are keyed by the session Id, and population by its Camp.
                view.costView.SetMoveTimeValue(Singleton<GameData>.Instance.SelfSession.Id, Singleton<GameData>.Instance.PlayerBattleInitMoveTime);
                view.costView.SetPopValue(Singleton<GameData>.Instance.SelfSession.Camp,Singleton<BattleData>.Instance.CurMyPopulation); 
                view.costView.SetEnergyValue(Singleton<GameData>.Instance.SelfSession.Id, Singleton<GameData>.Instance.SelfSession.CurEnergy);
                // Calls the GameRoundSignal handler once directly, without any round signal being
                // dispatched.
                view.expressionView.UpdateRoundEvent();



        }

        /// <summary>
        /// Removes every listener that OnRegister added, pairing each AddListener with a
        /// RemoveListener on the same signal and method. A subscription added without its removal
        /// here would stay attached to the singleton PlayerSignal or MapSignal after this mediator
        /// is removed.
        /// </summary>
        public override void OnRemove()
        {
            view.raceView.RaceLongClickUpSignal.RemoveListener(RaceLongClickUpEvent);
            view.LongPressRaceSignal.RemoveListener(LongPressRaceEvent);
            view.BuildedRaceDragSignal.RemoveListener(BuildedRaceDragEvent);
            view.BuildedRaceOverSignal.RemoveListener(BuildedRaceDragOverEvent);
            view.VSEndSignal.RemoveListener(ShowPlayerName);

            view.magicView.MagicDownSignal.RemoveListener(MagicDownEvent);
            view.magicView.MagicDragSignal.RemoveListener(MagicDragEvent);
            view.magicView.MagicFireSignal.RemoveListener(MagicFireEvent);
            view.magicView.MagicTouchDownSignal.RemoveListener(MagicTouchDownEvent);
            view.expressionView.TimeOutSignal.RemoveListener(TimeOutEvent);

            Singleton<PlayerSignal>.Instance.FightOverCallBackSignal.RemoveListener(view.SettlementEvent);
            Singleton<MapSignal>.Instance.CreatPreviewSignal.RemoveListener(view.raceView.CreatPreviewEvent);
            Singleton<MapSignal>.Instance.PlayMagicEndSignal.RemoveListener(view.magicView.PlayMagicEnd);
            Singleton<MapSignal>.Instance.CreatBuilderSignal.RemoveListener(view.raceView.CreatBuildeEvent);
            Singleton<MapSignal>.Instance.DeathMonsterSignal.RemoveListener(view.raceView.DeathMonsterEvent);
            signal.ShowMonsterCDSignal.RemoveListener(view.monsterView.ShowUICDEvent);
            signal.MoveTimeSignal.RemoveListener(view.costView.SetMoveTimeValue);
            signal.PopulationSignal.RemoveListener(view.costView.SetPopValue);
            signal.ManaSignal.RemoveListener(view.costView.SetPsychicForceValue);
            signal.EnergySignal.RemoveListener(view.costView.SetEnergyValue);
            signal.EnergySignal.RemoveListener(view.raceView.UpdateEnergy);
            signal.EnergyTipSignal.RemoveListener(view.costView.DeficiencyEnergyTip);
            signal.EnergyTipSignal.RemoveListener(view.expressionView.TipEvent);
            signal.GenerateEndSignal.RemoveListener(view.GenerateEnd);
            signal.MonsterLimitCountSignal.RemoveListener(view.monsterView.CountLimit);
            signal.MercenaryAddWealthSignal.RemoveListener(view.expressionView.MercenaryGetWealthEvent);
            signal.KillAddWealthSignal.RemoveListener(view.expressionView.KillGetWealthEvent);
            signal.CenterAssetAddWealthSignal.RemoveListener(view.expressionView.CenterAssetGetWealthEvent);
            signal.PanelAddWealthSignal.RemoveListener(view.costView.AddWealthExpEvent);
            signal.KingWarEnterSignal.RemoveListener(view.expressionView.KingWarEnterEvent);
            signal.CenterAssetTipSignal.RemoveListener(view.expressionView.CenterAssetPointTip);
            signal.UpdateRaceCostSignal.RemoveListener(view.raceView.UpdateRaceCostEvent);
            signal.GameRoundTimeSignal.RemoveListener(view.expressionView.UpdateRoundTimeEvent);
            signal.GameRoundSignal.RemoveListener(view.expressionView.UpdateRoundEvent);
            signal.UIBtnSignSignal.RemoveListener(view.SetUIBtnIdentify);
        }


        /// <summary>
        /// Places both player names when the view's VS sequence ends, dispatching through
        /// Singleton&lt;BattleSignal&gt;.Instance rather than the injected signal. Either branch
        /// first sends Host with HostMainTowerPos, then sends a second name at GuestMainTowerPos:
        /// Guest when the local player is host, and otherwise the local player's own HostGuestType.
        /// </summary>
        private void ShowPlayerName()
        {
            if (Singleton<GameData>.Instance.SelfSession.TheHostGuestType == HostGuestType.Host)
            {
                Singleton<BattleSignal>.Instance.CreatPlayerNameSignal.Dispatch(Singleton<GameData>.Instance.SelfSession.TheHostGuestType, Singleton<MapData>.Instance.ConfigData.HostMainTowerPos);
                Singleton<BattleSignal>.Instance.CreatPlayerNameSignal.Dispatch(HostGuestType.Guest, Singleton<MapData>.Instance.ConfigData.GuestMainTowerPos);
            }
            else
            {
                Singleton<BattleSignal>.Instance.CreatPlayerNameSignal.Dispatch(HostGuestType.Host, Singleton<MapData>.Instance.ConfigData.HostMainTowerPos);
                Singleton<BattleSignal>.Instance.CreatPlayerNameSignal.Dispatch(Singleton<GameData>.Instance.SelfSession.TheHostGuestType, Singleton<MapData>.Instance.ConfigData.GuestMainTowerPos);
            }

        }

        /// <summary>
        /// Each of these handlers relays a view event, with its id where there is one, to the
        /// matching signal on the injected BattleSignal. The view's BuildedRaceOverSignal ends up
        /// on BuildedRaceDragOverSignal.
        /// </summary>
        private void RaceLongClickUpEvent()
        {
            signal.RaceLongClickUpSignal.Dispatch();
        }
        private void LongPressRaceEvent(int id)
        {
            signal.LongPressRaceSignal.Dispatch(id);
        }
        private void BuildedRaceDragEvent()
        {
            signal.BuildedRaceDragSignal.Dispatch();
        }
        private void BuildedRaceDragOverEvent()
        {
            signal.BuildedRaceDragOverSignal.Dispatch();
        }
        private void MagicDownEvent(int id)
        {
            signal.MagicDownSignal.Dispatch(id);
        }
        private void MagicDragEvent()
        {
            signal.MagicDragSignal.Dispatch();
        }
        private void MagicFireEvent()
        {
            signal.MagicFireSignal.Dispatch();
        }
        private void MagicTouchDownEvent()
        {
            signal.MagicTouchDownSignal.Dispatch();
        }
        /// <summary>
        /// Handles the expression view's timeout by calling BattleData.GameOver with 0 directly; no
        /// BattleSignal is dispatched.
        /// </summary>
        private void TimeOutEvent()
        {
            Singleton<BattleData>.Instance.GameOver(0);
        }
    }
}
