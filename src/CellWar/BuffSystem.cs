/*
 * Applies queued buffs to each entity and advances the buffs already running. Each frame, Process
 * first drains the component's waiting queue. A buff whose id is already running is resolved by
 * its SameBuffHandleType. Process then updates every running buff's triggers at the current battle
 * frame and drops those whose life has ended. Every buff instance is wired to this system's
 * callbacks. Lifecycle events go to the owning entity session, and trigger events go to the
 * session stored in the buff's InstanceData.
 */
using System.Collections.Generic;
using BelriLix;
using SimpleECS;
using UnityEngine;
using SimpleSys;

namespace CellWar
{
    public class BuffSystem : EntitySystem
    {
        public override void Initialize(int id)
        {
            base.Initialize(id);
            AddUpdate<BuffComponent>(Process);
        }

        /// <summary>
        /// Instances come from BuffManager by id. Callbacks are attached before Start, so any
        /// callback Start raises is already routed. The buff is stamped with the current battle
        /// frame before joining the running list.
        /// </summary>
        void AddBuff(InstanceData data, BuffComponent component)
        {
            var buff = BuffManager.Instance.GetInstance(data.BuffId);
            buff.OnEnter = OnEnter;
            buff.OnLogicExecuted = OnLogicExecuted;
            buff.OnUpdate = OnUpdate;
            buff.OnExit = OnExit;
            buff.OnTriggerEnter = OnTriggerEnter;
            buff.OnTriggerExit = OnTriggerExit;
            buff.OnTriggerReStart = OnTriggerReStart;
            buff.OnTriggerAccumulative = OnTriggerAccumulative;
            buff.Start(data, Singleton<BattleData>.Instance.FrameCount);
            component.RuningBuffs.Add(buff);
        }

        void Process(BuffComponent component)
        {
            // The whole queue is processed in one frame, in arrival order, so several requests for
            // one id are resolved one after another against the running instance.
            while (component.WaitForRunBuffs.Count > 0)
            {
                var data = component.WaitForRunBuffs.Dequeue();
                var runindBuff = component.GetBuff(data.BuffId);
                if (runindBuff != null)
                {
                    // The newest request's data replaces the running buff's data before Reset or
                    // Accumulative uses it.
                    runindBuff.Data = data;
                    switch (runindBuff.HandleType)
                    {
                        case SameBuffHandleType.Reset:
                            runindBuff.ReStart(Singleton<BattleData>.Instance.FrameCount);
                            break;

                        case SameBuffHandleType.Accumulative:
                            runindBuff.Accumulative(Singleton<BattleData>.Instance.FrameCount);
                            break;

                        // RemovePrevious ends the old instance and starts a fresh one; Parallel
                        // keeps the old one and adds another with the same id.
                        case SameBuffHandleType.RemovePrevious:
                            runindBuff.Remove();
                            AddBuff(data, component);
                            break;

                        case SameBuffHandleType.Parallel:
                            AddBuff(data, component);
                            break;
                    }
                }
                else
                {
                    AddBuff(data, component);
                }
            }

            // Iterating from the end lets RemoveAt drop entries without skipping the next one.
            // Buffs added above are updated in this same frame.
            for (int i = component.RuningBuffs.Count-1; i >= 0 ; i--)
            {
                var buff = component.RuningBuffs[i];
                if (buff != null)
                {
                    if (!buff.IsLifeEnd)
                    {
                        buff.UpdateTriggers(Singleton<BattleData>.Instance.FrameCount, 1);
                    }
                    else
                    {
                        buff.Remove();
                        component.RuningBuffs.RemoveAt(i);
                    }
                }
                else
                {
                    Debug.LogWarning(string.Format("buff:{0} null", i));
                    component.RuningBuffs.RemoveAt(i);
                }
            }
        }

        void OnEnter(TriggerData data)
        {
            var info = ((InstanceData)data);
            info.SelfEntitySession.OnBuffEnter(info);
        }

        void OnLogicExecuted(TriggerData data)
        {
        }

        void OnUpdate(InstanceData data)
        {
            var info = ((InstanceData)data);
            info.SelfEntitySession.OnBuffUpdate(info);
        }

        void OnExit(TriggerData data)
        {
            var info = ((InstanceData)data);
            info.SelfEntitySession.OnBuffExit(info);
        }

        /// <summary>
        /// Trigger callbacks expect a Trigger whose Data is an InstanceData, and they forward to
        /// its SelfSession, unlike the lifecycle callbacks, which use SelfEntitySession. A null
        /// data or session drops the event silently.
        /// </summary>
        void OnTriggerEnter(ITrigger trigger)
        {
            var triggerm = trigger as Trigger;
            var instanceData = (InstanceData)triggerm.Data;
            if (instanceData == null)
                return;

            var session = instanceData.SelfSession;
            if (session == null)
                return;

            session.OnFightTriggerEnter(trigger);
        }

        void OnTriggerExit(ITrigger trigger)
        {
            var triggerm = trigger as Trigger;
            var instanceData = (InstanceData)triggerm.Data;
            if (instanceData == null)
                return;

            var session = instanceData.SelfSession;
            if (session == null)
                return;

            session.OnFightTriggerExit(trigger);
        }

        void OnTriggerReStart(ITrigger trigger)
        {
            var triggerm = trigger as Trigger;
            var instanceData = (InstanceData)triggerm.Data;
            if (instanceData == null)
                return;

            var session = instanceData.SelfSession;
            if (session == null)
                return;

            session.OnFightTriggerReStart(trigger);
        }

        void OnTriggerAccumulative(ITrigger trigger)
        {
            var triggerm = trigger as Trigger;
            var instanceData = (InstanceData)triggerm.Data;
            if (instanceData == null)
                return;

            var session = instanceData.SelfSession;
            if (session == null)
                return;

            session.OnFightTriggerAccumulative(trigger);
        }
    }
}
