/*
 * Requests a monster spawn for every eligible race each time UnifyCreatMonsterSignal fires.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class MonsterView : ViewBase
    {

        public Touch touch;

        protected override void Start()
        {
            base.Start();
        }

        void Update()
        {

        }

        #region public method
        public void CreatMonsterEvent()
        {
            // A race spawns only if three things hold: it has a GeneratorMonsterComponent, the
            // selected monster id is not 0, and RaceSystem.IsGenerateBuilder is false for its
            // session id. For example, a race whose selection is 0 is skipped.
            foreach (RaceSession race in Singleton<BattleData>.Instance.RaceDic.Values)
            {
                GeneratorMonsterComponent generator = race.GetElement<GeneratorMonsterComponent>();
                if (generator != null && generator.CurSelectMonsterId != 0 && RaceSystem.IsGenerateBuilder(race.SessionData.Id) == false)
                {
                    ApplyMonsterEvent(race.SessionData.Id, generator.CurSelectMonsterId);
                }
            }
        }

        public void ApplyMonsterEvent(int raceCountId, int monsterId)
        {
            // The session id goes in RaceId and the monster id in Id; MonsterContext routes this
            // signal to RequestCreateMonsterCmd.
            MvcSignalData data = new MvcSignalData();
            data.RaceId = raceCountId;
            data.Id = monsterId;
            Singleton<MonsterSignal>.Instance.RequestCreateMonster.Dispatch(data);
        }
        #endregion
    }

}
