/*
 * Runs monster production for each generator component every frame. A deploy timer runs first;
 * when it expires it marks deployment done and signals it. While a monster is selected and the
 * owner has the energy, the population room and is under the monster's count limit, an interval
 * timer advances. When the interval ends it sets CanGeneratoring, and GenerateMonster then spends
 * energy and creates either one builder, replacing any earlier one, or a buff-adjusted group of
 * monsters laid out around the generator. For friendly camps the interval progress goes to a
 * shader property and a signal, and static helpers read and set the race's current builder.
 */
using SimpleECS;
using UnityEngine;
using System.Collections.Generic;
using BelriLix;
using ConfigData;

#region RaceSystem

namespace CellWar
{
    public class RaceSystem : EntitySystem
    {

        /// <summary>
        /// These two values shape the progress curve: CurrentCdPercent subtracts StartCdPercent,
        /// and IsCdEnd compares against 1 - EndCdPercent, which is 0.144.
        /// </summary>
        public static float StartCdPercent = 0.134f;

        public readonly static float EndCdPercent = 0.856f;

        /// <summary>
        /// Read in Initialize from the local player's entry, so BattleData must already hold an
        /// entry for GameData.MyId. SetCd uses it to decide whether progress is shown.
        /// </summary>
        public PlayerSessionData m_playerData;

        public RaceSystem() { }

        public override void Initialize(int id)
        {
            base.Initialize(id);
            m_playerData = Singleton<BattleData>.Instance.PlayerDataList[Singleton<GameData>.Instance.MyId];
            AddUpdate<GeneratorMonsterComponent>(Process);
            
        }

        private void Process(GeneratorMonsterComponent component)
        {
            // The deploy timer advances regardless of the selected monster or the available funds.
            UpdateDeployCd(component, TimeLine.DeltaTime);
                int costMoney;
                // The interval timer advances only while this check passes, so it pauses whenever
                // energy, population or the count limit block production. costMoney is filled
                // before any early return of CanGenerateMonster.
                if (component.CurMonsterId > 0 && CanGenerateMonster(component, out costMoney))
                {
                    UpdateIntervalCd(component, TimeLine.DeltaTime);
                    // Generation happens in the same frame as the interval end, because
                    // UpdateIntervalCd sets CanGeneratoring just before this call.
                    UpdateGenerator(component, costMoney);
                }
        }
       
        /// <summary>
        /// 当前cd百分比 
        /// </summary>
        /// <param name="currentTime"></param>
        /// <param name="topTime"></param>
        /// <returns></returns>
         float CurrentCdPercent(float currentTime, float topTime)
        {
            // Example: with topTime 10 and currentTime 5, percent = 1 - 0.5 - 0.134 = 0.366. At
            // currentTime 0 it is 0.866.
            float percent = 1 - (currentTime / topTime)-StartCdPercent;
            return percent;
        }

        /// <summary>
        /// cd时间结束
        /// </summary>
        /// <param name="percentTimer"></param>
        /// <returns></returns>
        bool IsCdEnd(float percentTimer)
        {
            // The cycle ends once percent is 0.144 or less, which happens when currentTime /
            // topTime is at least 0.722. With topTime 10 that is 7.22 seconds.
            return (percentTimer <= (1 - EndCdPercent));
        }

        /// <summary>
        /// 设置cd
        /// </summary>
        /// <param name="component"></param>
        /// <param name="currentTime"></param>
        /// <param name="topTime"></param>
        void SetCd(GeneratorMonsterComponent component, float currentTime, float topTime)
        {
            // Only camps friendly to the local player get shader and signal updates, and the
            // finished state is reported to both as 0.
            if (m_playerData.IsFriend(component.SessionData.Camp))
            {
                float percent = CurrentCdPercent(currentTime, topTime);
                if (IsCdEnd(percent))
                {
                    percent = 0f;
                }
                if (component.CurrentRender != null)
                {
                    component.CurrentRender.material.SetFloat(component.CdLoadingPropertyName, percent);
                }

                if (component.CurMonsterId != 0)
                {
                    Singleton<BattleSignal>.Instance.ShowMonsterCDSignal.Dispatch(component.SessionData.Id, component.CurMonsterId, percent);
                }
            }
        }
        /// <summary>
        /// 更新出生动画等待cd
        /// </summary>
        /// <param name="component"></param>
        /// <param name="deltaTime"></param>
        public void UpdateDeployCd(GeneratorMonsterComponent component, float deltaTime)
        {
            if (component.StartDeploy)
            {
                // Example: with DeployCd 3 and DeltaTime 0.5, the sixth frame brings the counter
                // to 3 and ends deployment. The counter and flag are then reset, so this block
                // does nothing until StartDeploy is set again.
                component.DeployCdCounter += deltaTime;
                Deploying(component);

                if (component.DeployCdCounter >= component.DeployCd)
                {
                    DeployEnd(component);
                    component.DeployCdCounter = 0f;
                    component.StartDeploy = false;
                }
               
            }
        }
        /// <summary>
        /// 建造中
        /// </summary>
        /// <param name="component"></param>
        void Deploying(GeneratorMonsterComponent component)
        {
        }
        /// <summary>
        /// 建造结束
        /// </summary>
        /// <param name="component"></param>
        void DeployEnd(GeneratorMonsterComponent component)
        {
            //更新三建筑选中状态
            component.IsDeployEnd = true;
            Singleton<BattleSignal>.Instance.GenerateEndSignal.Dispatch(component.SessionData.PlayerId, component.SessionData.Id);
        }
        /// <summary>
        /// 更新生成cd
        /// </summary>
        /// <param name="component"></param>
        /// <param name="deltaTime"></param>
        public void UpdateIntervalCd(GeneratorMonsterComponent component, float deltaTime)
        {
            if (component.StarInterval)
            {
                // A temporary speed-up counts down while it lasts, and the off signal fires on the
                // frame it drops below zero. On a later frame the else branch takes the bonus off
                // the session's create speed and zeroes it, so each bonus is removed only once.
                if (component.UpGeneratorSpeedKeepTime > 0f)
                {
                    component.UpGeneratorSpeedKeepTime -= deltaTime;
                    if (component.UpGeneratorSpeedKeepTime < 0f)
                    {
                        component.UpGeneratorSpeedKeepTime = 0f;
                        Singleton<MapSignal>.Instance.GeneratorSpeedUpSignal.Dispatch(component.SessionData.Id, false);
                    }
                }
                else if (component.UpGeneratorSpeedPercent != 0f)
                {
                    component.SessionData.RemoveMonsterCreateSpeedPercent(component.UpGeneratorSpeedPercent);
                    component.UpGeneratorSpeedPercent = 0f;
                }
                component.IntervalCdCounter += (deltaTime);
                // The speed percent divides the base interval. For example, IntervalCd 5 with
                // MonsterCreateSpeedPercent 1.25 gives topTime 4.0, rounded to four decimals.
                float topTime = FloatTool.Round(component.IntervalCd / component.SessionData.MonsterCreateSpeedPercent, 4);

                Intervaling(component, component.IntervalCdCounter, topTime);
                float percent = CurrentCdPercent(component.IntervalCdCounter, topTime);
                if (IsCdEnd(percent))
                {
                    // The counter resets here and IntervalEnd clears StarInterval, so this timer
                    // stays idle until something sets StarInterval again.
                    IntervalEnd(component);
                    component.IntervalCdCounter = 0f;
                }
            }
        }
        /// <summary>
        /// 生产过程中
        /// </summary>
        /// <param name="component"></param>
        /// <param name="currentTime"></param>
        /// <param name="topTime"></param>
        void Intervaling(GeneratorMonsterComponent component, float currentTime, float topTime)
        {
            SetCd(component, currentTime, topTime);
        }
        /// <summary>
        /// 生产cd结束
        /// </summary>
        /// <param name="component"></param>
        void IntervalEnd(GeneratorMonsterComponent component)
        {
            if (component.CurrentRender != null)
            {
                // This runs after SetCd in the same frame, so the progress property finishes the
                // cycle at 1 even when SetCd has just written 0.
                component.CurrentRender.material.SetFloat(component.CdLoadingPropertyName, 1f);
            }
            component.StarInterval = false;
            component.CanGeneratoring = true;
        }

        /// <summary>
        /// 是否可以生成一个怪
        /// </summary>
        /// <param name="component"></param>
        /// <param name="costMoney"></param>
        /// <returns></returns>
        bool CanGenerateMonster(GeneratorMonsterComponent component, out int costMoney)
        {
            MonsterConfigData monsterData = Singleton<ConfigDataManager<MonsterConfigData>>.Instance.GetConfigData(component.CurMonsterId);

            PlayerSessionData playerData = Singleton<BattleData>.Instance.PlayerDataList[component.SessionData.PlayerId];
            // The cost covers the whole batch: CreateCost 10 with CreatNum 3 passes 30 to the
            // session's GetGeneratorCost, which returns the final price.
            costMoney = component.SessionData.GetGeneratorCost(monsterData.CreateCost* monsterData.CreatNum);
            if (playerData.CurEnergy < costMoney)
            {
                return false;
            }
            // A player whose camp is CampType.My is checked against CurMyPopulation; all others
            // are checked against CurEnemyPopulation. Example: 18 used, Population 2, CreatNum 2
            // and a top of 20 gives 22, so the check refuses.
            int curPopulation = (int)playerData.Camp == (int)CampType.My ? Singleton<BattleData>.Instance.CurMyPopulation : Singleton<BattleData>.Instance.CurEnemyPopulation;
            if (curPopulation + monsterData.Population * monsterData.CreatNum > Singleton<BattleData>.Instance.TopPopulation)
            {
                return false;
            }
          
            // A negative LimitNum means no cap. A monster with no CurLimitNum entry counts as zero
            // made, and a LimitNum of 0 always refuses.
            if (monsterData.LimitNum >= 0)
            {
                PlayerSessionData data = Singleton<BattleData>.Instance.PlayerDataList[component.SessionData.PlayerId];
                int curCount = 0;
                MonsterLimitCountData limitData;
                if (data.CurLimitNum.TryGetValue(component.CurMonsterId, out limitData))
                {
                    curCount = limitData.curCount;
                }
                if (curCount >= monsterData.LimitNum)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 生成怪
        /// </summary>
        /// <param name="component"></param>
        /// <param name="costMoney"></param>
        void UpdateGenerator(GeneratorMonsterComponent component, int costMoney)
        {
            if (component.CanGeneratoring == false) { return; }
            GenerateMonster(component,costMoney);
        }
        /// <summary>
        /// 生成怪
        /// </summary>
        /// <param name="component"></param>
        /// <param name="costMoney"></param>
        void GenerateMonster(GeneratorMonsterComponent component, int costMoney)
        {
            PlayerSessionData playerData = Singleton<BattleData>.Instance.PlayerDataList[component.SessionData.PlayerId];
            RaceSession raceSession = Singleton<BattleData>.Instance.RaceDic[component.SessionData.Id];
            MonsterConfigData monsterData = Singleton<ConfigDataManager<MonsterConfigData>>.Instance.GetConfigData(component.CurMonsterId);

            // Cleared first, so one interval end leads to one generation.
            component.CanGeneratoring = false;
            MonsterSession monsRoot = null;
            if (monsterData.BattleTypeEnum == MonsterBattleType.BuilderForce)
            {
                // An existing builder from this race is stripped of hp, physics and path finding
                // and unlinked before the new one is made, so the race keeps a single current
                // builder.
                if (IsGenerateBuilder(component.SessionData.Id))
                {
                    raceSession.SessionData.CurGeneratedBuilder.RemoveAllHp(null);
                    raceSession.SessionData.CurGeneratedBuilder.RemovePhysic();
                    raceSession.SessionData.CurGeneratedBuilder.RemoveFindPath();
                    SetGeneratedBuilder(component.SessionData.Id, null);
                }

                // The builder is placed at CurPosition as is, whereas ordinary monsters below have
                // their height replaced by MapY.
                Vector3 pos = component.CurPosition;
                MonsterSessionData monsterSessionData = new MonsterSessionData(monsterData);
                monsterSessionData.Camp = playerData.Camp;
                monsterSessionData.TheHostGuestType = playerData.TheHostGuestType;
                monsterSessionData.Id = Singleton<BattleData>.Instance.GetMonsterNewId();
                monsterSessionData.PlayerSession = Singleton<BattleData>.Instance.PlayerDataList[raceSession.SessionData.PlayerId];
                monsterSessionData.RSession = raceSession;
                monsterSessionData.Position = pos;
                monsterSessionData.Rotation = raceSession.SessionData.Rotation;
                monsterSessionData.gameRound = Singleton<BattleData>.Instance.CurGameRounds;

                monsRoot = (MonsterSession)EntitySessionFactory.CreateSession(monsterSessionData.ConfigData.AttributeTypeEnum,
                monsterSessionData,
                "Building_" + component.CurMonsterId.ToString() + "_" + monsterSessionData.Id.ToString(), "MonsterRoot", pos, raceSession.transform.eulerAngles);
                monsterSessionData.Session = monsRoot;
                monsterSessionData.EntitySession = monsRoot;
                SetGeneratedBuilder(component.SessionData.Id, monsRoot);
                Singleton<MapSignal>.Instance.CreatBuilderSignal.Dispatch(component.SessionData.Id);
                // Builder production also stops the interval timer explicitly.
                component.StarInterval = false;
            }
            else
            {
                int createCount = monsterData.CreatNum;
                BuffComponent buffComponent = raceSession.GetElement<BuffComponent>();
                // Buff triggers may change createCount by reference before the layout is built, so
                // the number of positions can differ from CreatNum.
                buffComponent.ExcuteTrigger((trigger) =>
                {
                    trigger.OnProduce(ref createCount);
                });

                // The layout is built from createCount, CurPosition and the race's forward
                // direction, and the loop creates one monster for each returned position.
                List<Vector3> posList = MathTool.PositionLayout(createCount, 0.35f, component.CurPosition, raceSession.SessionData.Forward);

                for (int i = 0; i < posList.Count; i++)
                {
                    MonsterSessionData data = new MonsterSessionData(monsterData);
                    data.Camp = playerData.Camp;
                    data.TheHostGuestType = playerData.TheHostGuestType;
                    data.Id = Singleton<BattleData>.Instance.GetMonsterNewId();
                    data.PlayerSession = Singleton<BattleData>.Instance.PlayerDataList[raceSession.SessionData.PlayerId];
                    data.RSession = raceSession;
                    Vector3 pos = new Vector3(posList[i].x, Singleton<BattleData>.Instance.MapY, posList[i].z);
                    data.Position = pos;
                    data.Rotation = raceSession.SessionData.Rotation;
                    data.gameRound = Singleton<BattleData>.Instance.CurGameRounds;
                    monsRoot = (MonsterSession)EntitySessionFactory.CreateSession(data.ConfigData.AttributeTypeEnum,
                    data,
                    "Monster_" + component.CurMonsterId.ToString() + "_" + data.Id.ToString(), "MonsterRoot", pos, raceSession.transform.eulerAngles);
                    Singleton<MapSignal>.Instance.FogVisualFieldSignSignal.Dispatch(data.Id,monsRoot.transform);
                    int curPopulation = (int)data.Camp == (int)CampType.My ? Singleton<BattleData>.Instance.CurMyPopulation : Singleton<BattleData>.Instance.CurEnemyPopulation;
                    //人口满了
                    if (curPopulation + data.ConfigData.Population >= Singleton<BattleData>.Instance.TopPopulation)
                    {
                        break;
                    }
                }
            }
            // The energy removed is costMoney from CanGenerateMonster, computed from the
            // configured CreatNum, whatever count the buffs or the population break actually
            // produced.
            playerData.RemoveEnergy(costMoney);
            //建筑生成特效
            if (Singleton<RenderSystem>.Instance.IsCanRender() &&Singleton<FOWLogic>.Instance.IsFxCanShow(component.CurPosition))
            {
                //特效出生
                if (!PoolManager.Has(raceSession.SessionData.ConfigData.BirthFx))
                {
                    PoolManager.CreatePool("prefab/monster", raceSession.SessionData.ConfigData.BirthFx, 5);
                }
                GameObject fx = PoolManager.TakeOut(raceSession.SessionData.ConfigData.BirthFx, component.CurPosition, raceSession.transform.rotation);

                Singleton<FOWSignal>.Instance.AddVisibleFxTranSignal.Dispatch(component.SessionData.Camp, fx.transform);

                //添加自动销毁组建
                FxSystem.AddAutoDestroyComponentByPool(fx, 1);
            }
        }

        public static bool IsGenerateBuilder(int raceId)
        {
            // An unknown race id reports no builder, and SetGeneratedBuilder likewise ignores such
            // ids.
            if (Singleton<BattleData>.Instance.RaceDic.ContainsKey(raceId))
            {
                RaceSession raceSession = Singleton<BattleData>.Instance.RaceDic[raceId];
                return raceSession.SessionData.CurGeneratedBuilder != null;
            }
            return false;
        }
        public static void SetGeneratedBuilder(int raceId, MonsterSession session)
        {
            if (Singleton<BattleData>.Instance.RaceDic.ContainsKey(raceId))
            {
                RaceSession raceSession = Singleton<BattleData>.Instance.RaceDic[raceId];
                raceSession.SessionData.CurGeneratedBuilder = session;
            }
        }
        public static void SetCurrentBuilderNull(RaceSession session)
        {
            session.SessionData.CurGeneratedBuilder = null;
        }
    }
}
#endregion
