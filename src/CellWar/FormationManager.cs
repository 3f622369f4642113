/*
 * Keeps one player's owned formation buffs and placed race sessions, and after every change
 * recomputes which groups of same-type races on the map grid form a formation. Owned formations
 * are kept sorted by config Priority and sessions sorted by map node index. BuildFormation walks
 * formations in that order and, for each one, tries every unmarked session as the anchor of each
 * configured arrangement. Members of a completed formation are marked so that no later formation
 * reuses them. Results fill a scratch list that is then swapped with the previous result, and
 * CompareLastFormationInfo checks each new candidate against that previous result.
 */
using System;
using System.Collections.Generic;
using BelriLix;
using ConfigData;

#pragma warning disable 649

namespace CellWar
{
    public class FormationManager
    {
        /// <summary>
        /// Raised at the end of every BuildFormation, after the swap; Clear removes all handlers.
        /// </summary>
        public event Action<FormationManager> OnFormationBuild; 
        
        /// <summary>
        /// Keyed by FormationConfigData.Priority, so iteration runs from the lowest priority value
        /// up and earlier entries claim sessions first. Two formations with the same Priority make
        /// Add throw.
        /// </summary>
        private readonly SortedList<int, FormationBuffData> _formationBuffDatas = new SortedList<int, FormationBuffData>();
        /// <summary>
        /// Keyed by map node index. The ascending order decides which session is tried first as an
        /// anchor, and two sessions with the same node index cannot both be added.
        /// </summary>
        private readonly SortedList<int, RaceSession> _sessions = new SortedList<int, RaceSession>();
        /// <summary>
        /// Two-way map between a session and the node it was registered at. The reverse map lets
        /// Update and Unregister find the old node after the session has moved.
        /// </summary>
        private readonly Dictionary<MapNode, RaceSession> _mapNodeToRaceSession = new Dictionary<MapNode, RaceSession>();
        private readonly Dictionary<RaceSession, MapNode> _raceSessionToMapNode = new Dictionary<RaceSession, MapNode>();
        
        /// <summary>
        /// Holds the result of the last completed build, and the public queries read it. During a
        /// rebuild it still holds the previous result, which CompareLastFormationInfo checks and
        /// prunes.
        /// </summary>
        private List<RuntimeFormationInfo> _formationInfosBuffer = new List<RuntimeFormationInfo>();
        /// <summary>
        /// Scratch list that a rebuild fills; at the end it is swapped with the buffer and the old
        /// buffer is cleared.
        /// </summary>
        private List<RuntimeFormationInfo> _formationInfos = new List<RuntimeFormationInfo>();

        /// <summary>
        /// Sessions already placed in a formation during the current build; it is cleared after
        /// each build.
        /// </summary>
        private readonly HashSet<RaceSession> _mark = new HashSet<RaceSession>();

        /// <summary>
        /// Returns the live list, not a copy. At the next BuildFormation this list becomes the
        /// scratch list and is cleared, so a kept reference ends up empty.
        /// </summary>
        public List<RuntimeFormationInfo> GetFormationInfos()
        {
            return _formationInfosBuffer;
        }

        /// <summary>
        /// Linear scan of the owned data by formation id, not by priority key.
        /// </summary>
        public bool ContainsFormation(int id)
        {
            foreach (var pair in _formationBuffDatas)
            {
                var formationBuffData = pair.Value;
                if (formationBuffData.formationID == id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks only at the last build's result and returns -1 when the session belongs to no
        /// formation.
        /// </summary>
        public int GetRaceSessionFormation(RaceSession raceSession)
        {
            for (var i = 0; i < _formationInfosBuffer.Count; i++)
            {
                var formationInfo = _formationInfosBuffer[i];
                if (formationInfo.ContainsRaceSession(raceSession))
                {
                    return formationInfo.formationID;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same search as GetRaceSessionFormation, but returns the buff id, or -1.
        /// </summary>
        public int GetRaceSessionFormationBuff(RaceSession raceSession)
        {
            for (var i = 0; i < _formationInfosBuffer.Count; i++)
            {
                var formationInfo = _formationInfosBuffer[i];
                if (formationInfo.ContainsRaceSession(raceSession))
                {
                    return formationInfo.buffID;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Stores the buff under the formation's config Priority and returns true. It does not
        /// rebuild, so the new formation takes effect only at the next BuildFormation.
        /// </summary>
        public bool AddFormationBuffData(int formationID, int buffID)
        {
            if (ContainsFormation(formationID)) // if contains you shouldn't call this
            {
                return false;
            }

            FormationConfigData configData = Singleton<ConfigDataManager<FormationConfigData>>.Instance
                .GetFormationConfigData(formationID);
            
            _formationBuffDatas.Add(configData.Priority, new FormationBuffData
            {
                formationID = formationID,
                buffID = buffID
            });

            return true;
        }

        /// <summary>
        /// Finds the priority key whose entry has this formation id, removes it and drops the
        /// matching entry from the last result. It returns false if the formation is not owned, and
        /// it does not rebuild.
        /// </summary>
        public bool RemoveFormationBuffData(int formationID)
        {
            var removePriority = -1;

            foreach(var pair in _formationBuffDatas)
            {
                FormationBuffData formationBuffData = pair.Value;
                if (formationBuffData.formationID != formationID)
                {
                    continue;
                }
                removePriority = pair.Key;
                break;
            }

            if (removePriority < 0)
            {
                return false;
            }

            _formationBuffDatas.Remove(removePriority);
            DismantleFormationByID(formationID);
            return true;
        }

        /// <summary>
        /// Copies the owned data in ascending priority order; PurchaseBattleBuffAction indexes into
        /// this order.
        /// </summary>
        public List<FormationBuffData> GetFormationData()
        {
            var datas = new List<FormationBuffData>();
            foreach(var pair in _formationBuffDatas)
            {
                datas.Add(pair.Value);
            }
            return datas;
        }

        public void RegisterRaceSession(RaceSession raceSession)
        {
            // A session that is already registered is ignored.
            if (_sessions.ContainsValue(raceSession))
            {
                return;
            }

            // The node is read now and cached in the reverse map, so UpdateRaceSession can later
            // find the old entries through the cached node.
            MapNode mapNode = raceSession.SessionData.AtMapNode;

            _mapNodeToRaceSession[mapNode] = raceSession;
            _raceSessionToMapNode[raceSession] = mapNode;
            _sessions.Add(mapNode.index, raceSession);
            
            BuildFormation(); //! must build everytime
        }

        public void UnregisterRaceSession(RaceSession raceSession)
        {
            // The indexer throws KeyNotFoundException for a session that was never registered.
            var mapNode = _raceSessionToMapNode[raceSession];
            _sessions.Remove(mapNode.index);
            _mapNodeToRaceSession.Remove(mapNode);
            _raceSessionToMapNode.Remove(raceSession);
            // Drops the session's formation from the last result before rebuilding, so the
            // comparison no longer sees it.
            DismantleFormationByRaceSession(raceSession);
            BuildFormation(); //! must build everytime
        }

        public void UpdateRaceSession(RaceSession raceSession)
        {
            // Removes the entries under the cached old node, then re-adds the session under its
            // current AtMapNode.
            MapNode mapNode = _raceSessionToMapNode[raceSession];
            _mapNodeToRaceSession.Remove(mapNode);
            _sessions.Remove(mapNode.index);

            mapNode = raceSession.SessionData.AtMapNode;

            _mapNodeToRaceSession[mapNode] = raceSession;
            _raceSessionToMapNode[raceSession] = mapNode;
            _sessions.Add(mapNode.index, raceSession);
            
            DismantleFormationByRaceSession(raceSession);
            BuildFormation(); //! must build everytime
        }

        /// <summary>
        /// Removes at most one entry: the first formation in the last result that contains the
        /// session.
        /// </summary>
        private void DismantleFormationByRaceSession(RaceSession raceSession)
        {
            var count = _formationInfosBuffer.Count;
            for (var i = 0; i < count; i++)
            {
                var formationInfo = _formationInfosBuffer[i];
                if (formationInfo.ContainsRaceSession(raceSession))
                {
                    _formationInfosBuffer.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Removes at most one entry: the first formation in the last result with this id.
        /// </summary>
        private void DismantleFormationByID(int formationID)
        {
            var count = _formationInfosBuffer.Count;
            for (var i = 0; i < count; i++)
            {
                var formationInfo = _formationInfosBuffer[i];
                if (formationInfo.formationID == formationID)
                {
                    _formationInfosBuffer.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Full rebuild. It clears every border, builds each owned formation in priority order,
        /// swaps the scratch list into the buffer, clears the old list and the marks, then notifies
        /// listeners through the event and RefreshCurFormationSignal.
        /// </summary>
        public void BuildFormation()
        {
            var formationBuffDatas = _formationBuffDatas.Values;
            var sessions = _sessions.Values;

            // clear border shower.
            foreach (var session in sessions)
            {
                session.SetBorderVisible(RaceSession.EBorder.None);
            }
            
            foreach (var formationBuffData in formationBuffDatas)
            {
                BuildFormation(formationBuffData);
            }
            
            // The new result becomes the buffer. The previous buffer, already pruned by
            // CompareLastFormationInfo, becomes the scratch list and is emptied.
            var tmp = _formationInfos;
            _formationInfos = _formationInfosBuffer;
            _formationInfosBuffer = tmp;
            _formationInfos.Clear();
            _mark.Clear();

            if (OnFormationBuild != null)
            {
                OnFormationBuild(this);
            }

            Singleton<FormationSignal>.Instance.RefreshCurFormationSignal.Dispatch();
        }

        /// <summary>
        /// Tries unmarked sessions as anchors in node-index order and stops at the first success,
        /// so each owned formation appears at most once per build.
        /// </summary>
        private void BuildFormation(FormationBuffData formationBuffData)
        {
            var configData = Singleton<ConfigDataManager<FormationConfigData>>.Instance
                .GetFormationConfigData(formationBuffData.formationID);
            
            var sessions = _sessions.Values;
            foreach (var session in sessions)
            {
                if (_mark.Contains(session))
                {
                    continue;
                }
                
                var mapNode = session.SessionData.AtMapNode;
                if (BuildFormation(session, mapNode, formationBuffData, configData))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Tries each arrangement of the formation as shape i around the anchor. After a failed
        /// shape it keeps only the anchor and tries the next one.
        /// </summary>
        private bool BuildFormation(RaceSession session, MapNode mapNode, 
            FormationBuffData formationBuffData, FormationConfigData configData)
        {
            var formationInfo = new RuntimeFormationInfo(formationBuffData.formationID, 
                formationBuffData.buffID);
            formationInfo.AddRaceSession(session);
            // MakeID runs before the shape loop, so the id carries shape 0; IsSame compares shape
            // separately.
            formationInfo.MakeID(mapNode.index);

            var count = configData.arrangeCount;
            for (var i = 0; i < count; i++)
            {
                formationInfo.shape = i;
                var arrangement = configData.GetArrange(i);
                BuildFormation(session, mapNode, arrangement, formationInfo);
                if (formationInfo.complete)
                {
                    break;
                }
                formationInfo.ClearExceptFirst();
            }
            
            if (formationInfo.complete)
            {
                count = formationInfo.sessionCount;
                for (var i = 0; i < count; i++)
                {
                    var tmpSession = formationInfo.GetRaceSessionAt(i);
                    // borders is indexed by shape and member position. Members were added in
                    // arrangement order, so member i gets the border for offset i.
                    tmpSession.SetBorderVisible(configData.borders[formationInfo.shape][i]);
                    _mark.Add(tmpSession);
                }
                _formationInfos.Add(formationInfo);
            }

            return formationInfo.complete;
        }

        /// <summary>
        /// Entry 0 of coord is the anchor itself, so the offsets start at index 1. Example: an
        /// anchor at x 4, z 2 with offsets {0,0},{1,0},{0,1} checks nodes (5,2) and (4,3). A
        /// missing node, an empty node, an already marked session or a different RaceType ends the
        /// attempt with complete left false.
        /// </summary>
        private void BuildFormation(RaceSession session, MapNode mapNode, 
            int[][] coord, RuntimeFormationInfo formationInfo)
        {
            var count = coord.Length;
            for (var j = 1; j < count; j++)
            {
                var dx = coord[j][0];
                var dz = coord[j][1];

                int x = mapNode.x + dx;
                int z = mapNode.z + dz;
                MapNode t = Singleton<MapData>.Instance.Grid.GetNode(x, z);

                if (t == null)
                {
                    return;
                }

                RaceSession otherSession;
                if (!_mapNodeToRaceSession.TryGetValue(t, out otherSession))
                {
                    return;
                }

                if (_mark.Contains(otherSession))
                {
                    return;
                }

                if (otherSession.SessionData.ConfigData.RaceType !=
                        session.SessionData.ConfigData.RaceType)
                {
                    return;
                }
                
                formationInfo.AddRaceSession(otherSession);
            }

            // Only a full match is checked against the previous result.
            if (CompareLastFormationInfo(formationInfo))
            {
                formationInfo.complete = true;
            }
        }

        //! 新建阵形能否资源替换来自已经建立的旧阵形,条件是 形状相同 但 旧阵型可以添加新的session 阵形数量更高一级
        private bool CheckRaceSessionCanReplace(int gridCount, RaceSession current, RaceSession other)
        {
            foreach (var formation in _formationInfosBuffer)
            {
                if (formation.ContainsRaceSession(current))
                {
                    continue;
                }
                var configData = Singleton<ConfigDataManager<FormationConfigData>>.Instance
                    .GetFormationConfigData(formation.formationID);
                if (formation.ContainsRaceSession(other) 
                    && configData.arrangeList[formation.shape].Length == gridCount)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Decides whether a complete candidate may be accepted given the previous build's result.
        /// Example: with an empty previous result, pass stays true, nothing is pruned and the
        /// candidate is accepted.
        /// </summary>
        private bool CompareLastFormationInfo(RuntimeFormationInfo formationInfo)
        {
            var config = Singleton<ConfigDataManager<FormationConfigData>>.Instance
                .GetFormationConfigData(formationInfo.formationID);

            var count = formationInfo.sessionCount;
            var pass = true;
            for (var i = 0; i < count; i++)
            {
                var tmp = formationInfo.GetRaceSessionAt(i);
                foreach (var testInfo in _formationInfosBuffer)
                {
                    // A previous formation with the same formation id, shape and anchor id sets
                    // pass to true.
                    if (formationInfo.IsSame(testInfo))
                    {
                        pass = true;
                        continue;
                    }

                    // Another instance of the same formation at a different anchor or shape sets
                    // pass to false.
                    if (formationInfo.IsSameFormation(testInfo))
                    {
                        pass = false;
                        continue;
                    }

                    var contains = testInfo.ContainsRaceSession(tmp);
                    if (!contains)
                    {
                        continue;
                    }
                    
                    var tmpConfig = Singleton<ConfigDataManager<FormationConfigData>>.Instance
                        .GetFormationConfigData(testInfo.formationID);
                    // A previous formation of another type that holds this member blocks the
                    // candidate only when both shapes have the same cell count. The break leaves
                    // only the inner loop, so pass ends with the verdict set last.
                    var oldCount = tmpConfig.arrangeList[testInfo.shape].Length;
                    var newCount = config.arrangeList[formationInfo.shape].Length;
                    if (newCount != oldCount)
                    {
                        continue;
                    }

                    pass = false;
                    break;
                }
            }

            if (!pass) // means can't add
            {
                return false;
            }
            
            // Once the candidate is accepted, each previous formation that shares any member with
            // it is removed from the buffer, so later candidates in this build are not compared
            // with it.
            var formationInfoCount = _formationInfosBuffer.Count;
            for (var i = 0; i < formationInfoCount; i++)
            {
                var testInfo = _formationInfosBuffer[i];
                for (var j = 0; j < count; j++)
                {
                    // means we should remove testInfo form buff
                    var tmp = formationInfo.GetRaceSessionAt(j);
                    var result = testInfo.ContainsRaceSession(tmp);
                    if (!result)
                    {
                        continue;
                    }

                    _formationInfosBuffer.RemoveAt(i);
                    // Steps back after RemoveAt so the entry that slid into slot i is not skipped.
                    i--;
                    formationInfoCount--;
                    break;
                }
            }

            return true;
        }

        /// <summary>
        /// Resets all state and unsubscribes each handler of OnFormationBuild one by one.
        /// </summary>
        public void Clear()
        {
            _formationBuffDatas.Clear();
            _formationInfos.Clear();
            _formationInfosBuffer.Clear();
            _mapNodeToRaceSession.Clear();
            _raceSessionToMapNode.Clear();
            _sessions.Clear();
            _mark.Clear();

            if (OnFormationBuild == null)
            {
                return;
            }
            var list = OnFormationBuild.GetInvocationList();
            foreach (var item in list)
            {
                OnFormationBuild -= item as Action<FormationManager>;
            }
        }
    }
}
