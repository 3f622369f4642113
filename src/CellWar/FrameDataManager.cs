/*
 * Buffers server turns for lockstep playback and hands them out strictly in turn order.
 * AddOneFrame caches a turn's action queue by index and picks a playback speed from how many turns
 * are waiting. LockStepManager checks HasFrameData, then either calls UpdateFrameData to run the
 * turn at PlayFrameIndex and advance, or calls ProcessLossFrame to ask for missing turns through
 * the GetFrameData signal. The cache dictionary and the index queue hold the same indices, since
 * AddFrameData adds to both, RemoveFrameData takes from both and Clear and Initialize empty both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelriLix;
using strange.extensions.signal.impl;

namespace CellWar
{
    public class FrameDataManager : BelriLix.Singleton<FrameDataManager>
    {
        /// <summary>
        /// Maps a turn index to the actions received for it, with at most one queue per index.
        /// </summary>
        private Dictionary<int, Queue<NetAction>> m_cacheFrameDataDic = new Dictionary<int, Queue<NetAction>>();
        private Queue<NetAction> m_waitforRunActions = new Queue<NetAction>();
        private int m_localFrameIndex;
        /// <summary>
        /// Number of turns LockStepManager runs per fixed step, set by AddOneFrame from the
        /// backlog.
        /// </summary>
        private int m_processSpeed = 1;
        /// <summary>
        /// Next turn to play; it starts at 1 and moves forward only by one, in RemoveFrameData.
        /// </summary>
        private int m_playFrameIndex = 1;
        /// <summary>
        /// Seconds between repeated requests for missing turns. The counter starts at 0, so the
        /// first check sends a request at once.
        /// </summary>
        private float m_loseFrameProcessInteval = 3f;
        private float m_loseFrameProcessCounter = 0f;
        private bool m_loseFrameHandling;
        /// <summary>
        /// Holds the cached turn indices in arrival order, not sorted; ProcessLossFrame reads its
        /// head as the oldest arrival.
        /// </summary>
        private Queue<int> m_waiforExcuteFrameIndex = new Queue<int>();
        public FrameDataManager()
        {
        }

        public int ProcessSpeed
        {
            get
            {
                return this.m_processSpeed;
            }
        }
        public int PlayFrameIndex
        {
            get
            {
                return this.m_playFrameIndex;
            }
        }
        /// <summary>
        /// Each read advances the counter, so after Initialize the first read returns 1, the second
        /// returns 2, and so on.
        /// </summary>
        public int LocalFrameIndex
        {
            get
            {
                this.m_localFrameIndex++; 
                return this.m_localFrameIndex;
            }
        }

        public int FrameDataCount
        {
            get
            {
                return this.m_cacheFrameDataDic.Count;
            }
        }

        public void Initialize()
        {
            this.m_localFrameIndex = 0;
            this.m_playFrameIndex = 1;
            this.m_processSpeed = 1;
            this.m_waiforExcuteFrameIndex.Clear();
            this.m_cacheFrameDataDic.Clear();
            this.m_waitforRunActions.Clear();
        }

        /// <summary>
        /// Unlike Initialize, this keeps the current ProcessSpeed.
        /// </summary>
        public void Clear()
        {
            this.m_localFrameIndex = 0;
            this.m_playFrameIndex = 1;
            this.m_waiforExcuteFrameIndex.Clear();
            this.m_cacheFrameDataDic.Clear();
            this.m_waitforRunActions.Clear();
        }

        public bool HasFrameData
        {
            get
            {
                return this.m_cacheFrameDataDic.ContainsKey(this.m_playFrameIndex);
            }
        }

        /// <summary>
        /// If a queue for this index is already cached, the new one is dropped and the first one
        /// stays.
        /// </summary>
        private void AddFrameData(int frameIndex, Queue<NetAction> actions)
        {
            if (!this.m_cacheFrameDataDic.ContainsKey(frameIndex))
            {
                this.m_cacheFrameDataDic.Add(frameIndex, actions);
                this.m_waiforExcuteFrameIndex.Enqueue(frameIndex);
            }
        }

        /// <summary>
        /// Removes the index of the turn being played from the index queue, keeping the arrival
        /// order of the others.
        /// </summary>
        private void RemoveFrameData()
        {
            this.m_cacheFrameDataDic.Remove(this.m_playFrameIndex);
            int count = this.m_waiforExcuteFrameIndex.Count;
            for (int i = 0; i < count; i++)
            {
                int index = this.m_waiforExcuteFrameIndex.Dequeue();
                if (index != this.m_playFrameIndex)
                {
                    this.m_waiforExcuteFrameIndex.Enqueue(index);
                }
            }
            this.m_playFrameIndex++;
        }

        /// <summary>
        /// Called while the turn at PlayFrameIndex is missing. With play index 5 and oldest cached
        /// turn 8, gap is 3, so the request asks for 3 turns starting at 5. The counter is lowered
        /// by deltaTime on each call.
        /// </summary>
        public void ProcessLossFrame()
        {
            if (this.m_cacheFrameDataDic.Count > 0)
            {
                // The queue cannot be empty here, because it holds the same indices as the
                // non-empty cache.
                int curWaitFrame = this.m_waiforExcuteFrameIndex.Peek();
                int gap = curWaitFrame - this.PlayFrameIndex;
                if (gap == 0)
                {
                    return;
                }
                if (gap < 0)
                {
                    // A negative gap becomes the count -1 in the request.
                    gap = -1;
                }
                // Counting phase: when the counter reaches zero, a request is sent and a wait
                // phase of m_loseFrameProcessInteval seconds starts.
                if (!this.m_loseFrameHandling)
                {
                    this.m_loseFrameProcessCounter -= Time.deltaTime;
                    if (this.m_loseFrameProcessCounter <= 0)
                    {
                        MvcSignalData signalData = new MvcSignalData();
                        signalData.Index = this.PlayFrameIndex;
                        signalData.Count= gap;
                        Singleton<PlayerSignal>.Instance.GetFrameData.Dispatch(signalData);

                        this.m_loseFrameHandling = true;
                        this.m_loseFrameProcessCounter = this.m_loseFrameProcessInteval;
                    }
                }
                else if (this.m_loseFrameHandling)
                {
                    // Wait phase: once the counter runs out, the flag drops, and the next call
                    // sends a new request at once because the counter is already at or below zero.
                    this.m_loseFrameProcessCounter -= Time.deltaTime;
                    if (this.m_loseFrameProcessCounter <= 0f)
                    {
                        this.m_loseFrameHandling = false;
                    }
                }
            }
        }

        /// <summary>
        /// Callers must check HasFrameData first, because the indexer below throws
        /// KeyNotFoundException when the turn at PlayFrameIndex is not cached. Clearing the flag
        /// returns loss handling to its counting phase.
        /// </summary>
        public void UpdateFrameData()
        {
            this.m_loseFrameHandling = false;
            m_waitforRunActions = this.m_cacheFrameDataDic[this.m_playFrameIndex];
            // The turn is removed and PlayFrameIndex advanced before its actions run, so
            // PlayFrameIndex already points to the next turn while they execute.
            RemoveFrameData();

            while (this.m_waitforRunActions.Count > 0)
            {
                NetAction action = this.m_waitforRunActions.Dequeue();
                action.Execute();
            }
            this.m_waitforRunActions.Clear();
        }

        public void AddOneFrame(int frameIndex, Queue<NetAction> actions)
        {
            // Turns older than the one about to play are ignored.
            if (frameIndex >= this.m_playFrameIndex)
            {
                AddFrameData(frameIndex, actions);

                int cacheFrameDataCount = this.m_cacheFrameDataDic.Count;
                // The count is taken after adding. 1 to 4 waiting turns give speed 1, 5 to 8 give
                // 2, 9 to 599 give 3, and 600 or more give count / 5 / 30 in integer division,
                // e.g. 600 → 4, 749 → 4, 750 → 5.
                if (cacheFrameDataCount >= 600)
                {
                    this.m_processSpeed = cacheFrameDataCount / 5 / 30;
                }
                else if (cacheFrameDataCount > 8)
                {
                    this.m_processSpeed = 3;
                }
                else if (cacheFrameDataCount > 4)
                {
                    this.m_processSpeed = 2;
                }
                else
                {
                    this.m_processSpeed = 1;
                }
            }
        }

    }
}
