/*
 * Runs a chain-linking effect among friendly monsters and keeps no model, physics, AI, animator or
 * state machine of its own. On load it records itself in BattleData as its camp's magic monster
 * when configured as FaShu, then adds its skill and buff components. When a BuffRectDataTrigger
 * reaches it, FindNodeToConnect either takes an existing chain whose tail or head lies in the
 * trigger's rectangle or seeds a new one, then greedily appends the nearest eligible friendly
 * monsters until the chain is full or the rounds run out. ConnectNode then calls Connect on the
 * result. UpdateSession copies live monster positions into the chain nodes every frame and drops
 * chains once they expire. DelNode takes a removed monster out of its chain, splitting the chain,
 * and ignores calls made while a search is under way.
 */
namespace CellWar
{
    using System.Collections.Generic;
    using BelriLix;
    using SimpleSys;
    using UnityEngine;

    public class FaShuSession : MonsterSession
    {
        public FaShuSession()
        {
        }

        /// <summary>
        /// True only while OnFightTriggerEnter searches for and connects a chain, so DelNode
        /// returns at once and leaves m_connectTargets unchanged during that time.
        /// </summary>
        private bool m_isFindConnectNode = false;
        /// <summary>
        /// Chains currently alive. Candidate checks reject ids already in the chain being built or
        /// inside the body of another chain, and a chain met at its head or tail is merged in and
        /// removed from this list.
        /// </summary>
        private List<LinkList> m_connectTargets = new List<LinkList>();

        protected override void OnLoadEntityBegin()
        {
            // Only FaShu-configured monsters register here, but every instance still gets its
            // skill and buff setup below. A later instance of the same camp overwrites the earlier
            // reference.
            if (this.SessionData.ConfigData.AttributeTypeEnum == ConfigData.MonsterAttributeType.FaShu)
            {
                if (this.SessionData.Camp == GameData.Instance.SelfSession.Camp)
                {
                    BattleData.Instance.MyMagicMonster = this;
                }
                else
                {
                    BattleData.Instance.EnemyMagicMonster = this;
                }
            }

            InitSkill();
            InitBuff();
        }

        /// <summary>
        /// These overrides are empty and do not call the base, so this session loads no UI, object,
        /// physics, AI, animator, material or state machine.
        /// </summary>
        protected override void LoadUIAsync()
        {
        }

        protected override void LoadGameObjectAsync()
        {
        }

        protected override void InitPhysics()
        {
        }

        protected override void InitAI()
        {
        }

        protected override void InitBuff()
        {
            // PlayBuff looks this component up and does nothing when it is missing.
            this.AddElement<BuffComponent>();
        }

        protected override void InitAnimator()
        {
        }

        protected override void InitMaterial()
        {
        }

        protected override void InitState()
        {
        }

        protected override void InitUI()
        {
        }

        /// <summary>
        /// Walks backwards so that RemoveAt(i) on an expired chain does not skip the chain after
        /// it.
        /// </summary>
        public override void UpdateSession(int frameIndex)
        {
            for (int i = m_connectTargets.Count - 1; i >= 0; i--)
            {
                var link = m_connectTargets[i];
                for (int j = 0; j < link.Count; j++)
                {
                    var node = link[j];
                    // Every node is matched against all monsters by id. Dead monsters are skipped,
                    // so their nodes keep the last position written.
                    foreach (var item in BattleData.Instance.MonsterDic.Values)
                    {
                        if (item.SessionData.IsDeath)
                        {
                            continue;
                        }
                        if (node.Id == item.SessionData.Id)
                        {
                            // Node position is the monster's position plus its configured center
                            // offset, the same point used by the rectangle tests.
                            node.Position = item.SessionData.Position + item.SessionData.ConfigData.CenterPos;
                        }
                    }
                }

                // A chain lives until the battle frame count reaches the EndFrameCount set in
                // FindNodeToConnect. Until then Runing is called on it once per frame.
                if (BattleData.Instance.FrameCount >= link.EndFrameCount)
                {
                    link.Clear();
                    m_connectTargets.RemoveAt(i);
                }
                else
                {
                    link.Runing();
                }
            }
        }

        protected override void Release()
        {
            // Removes the components added during load.
            this.RemoveElement<SkillComponent>();
            this.RemoveElement<BuffComponent>();
        }

        /// <summary>
        /// Queues a skill aimed at a point rather than a target: both the effect position and the
        /// target position are targetPos. The call does nothing when the session has no
        /// SkillComponent.
        /// </summary>
        public void PlayFaShuSkill(int skillId, Vector3 targetPos)
        {
            var skillComponent = this.GetElement<SkillComponent>();
            if (skillComponent != null)
            {
                var data = new InstanceData();
                data.SkillId = skillId;
                data.SkillConfig = SkillManager.Instance.GetConfigData(skillId);
                data.SelfSessionData = this.SessionData;
                data.SelfSession = this;
                data.SelfTransform = this.transform;
                data.SelfEntitySessionData = this.SessionData;
                data.SelfEntitySession = this;
                data.FxPosition = targetPos;
                data.FxRotation = this.SessionData.Rotation;
                data.TargetPosition = targetPos;
                data.SkillAttackPercent = SkillManager.Instance.GetConfigData(skillId).AttackPercent;
                data.SkillComponent = skillComponent;

                skillComponent.WaitForRunSkills.Enqueue(data);
            }
        }

        /// <summary>
        /// Reuses the caller's InstanceData when one is given and overwrites its self, effect and
        /// target fields. The buff targets this session's current attack target.
        /// </summary>
        public override void PlayBuff(int buffId, InstanceData insData)
        {
            var buffCom = this.GetElement<BuffComponent>();
            if (buffCom != null)
            {
                InstanceData data;
                if (insData != null)
                {
                    data = insData;
                }
                else
                {
                    data = new InstanceData();
                }

                data.BuffId = buffId;
                data.SelfSessionData = this.SessionData;
                data.SelfSession = this;
                data.SelfEntitySessionData = this.SessionData;
                data.SelfEntitySession = this;
                data.SelfTransform = this.transform;
                data.FxRotation = this.SessionData.Rotation;
                data.FxParent = this.BodyTransForm;
                data.TargetRadius = ShapeRadius;
                data.TargetSessionData = SessionData.AttackTargetData;
                data.TargetSession = SessionData.AttackTarget;
                data.BuffComponent = buffCom;

                buffCom.WaitForRunBuffs.Enqueue(data);
            }
        }

        public override void OnBuffEnter(InstanceData data)
        {
        }

        public override void OnBuffUpdate(InstanceData data)
        {
        }

        public override void OnBuffExit(InstanceData data)
        {
        }

        /// <summary>
        /// Only rectangle triggers start a link search. Any other trigger type is ignored.
        /// </summary>
        public override void OnFightTriggerEnter(ITrigger trigger)
        {
            if (trigger is BuffRectDataTrigger rectColt)
            {
                m_isFindConnectNode = true;
                var ins = (InstanceData)rectColt.Data;

                // The rectangle runs along world Z through TargetPosition. For example, LengthZ 6
                // and TargetPosition (2,0,5) give point1 (2,0,2) and point2 (2,0,8), so forward is
                // (0,0,1). Values are rounded to 4 decimals.
                var point1 = FloatTool.RoundVector3(ins.TargetPosition - new Vector3(0, 0, rectColt.LengthZ * 0.5f), 4);
                var point2 = FloatTool.RoundVector3(ins.TargetPosition + new Vector3(0, 0, rectColt.LengthZ * 0.5f), 4);
                var forwad = FloatTool.RoundVector3((point2 - point1).normalized, 4);

                var maxMum = rectColt.MaxMum;
                var otherHpPercent = rectColt.OtherRemoveHpPercent;
                // point1 is passed as the centerPos argument. The trigger's BattleType is used as
                // a bit mask of battle types to exclude.
                var linkList = FindNodeToConnect(point1, forwad, rectColt.LengthZ, rectColt.WidthX, (ConfigData.MonsterBattleType)rectColt.BattleType, maxMum, otherHpPercent, rectColt.LineObjectBundleName, rectColt.LineObjectName, rectColt.EndFrameCount);
                ConnectNode(linkList);
                m_isFindConnectNode = false;
            }
        }

        /// <summary>
        /// Returns the first chain that holds the id anywhere, or null. The search is linear over
        /// all chains and their nodes.
        /// </summary>
        public LinkList GetLinkListByNodeId(int id)
        {
            for (int i = 0; i < m_connectTargets.Count; i++)
            {
                var target = m_connectTargets[i];
                for (int j = 0; j < target.Count; j++)
                {
                    if (target[j].Id == id)
                    {
                        return target;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as GetLinkListByNodeId, but it only reports whether the id was found.
        /// </summary>
        public bool IsNodeInLinkList(int id)
        {
            for (int i = 0; i < m_connectTargets.Count; i++)
            {
                var target = m_connectTargets[i];
                for (int j = 0; j < target.Count; j++)
                {
                    if (target[j].Id == id)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsNodeInLinkRect(Vector3 centerPos, Vector3 forwad, Vector3 targetPos, float lengthZ, float widthX)
        {
            // Only the width is halved, rounded to 4 decimals, before being passed to
            // MathTool.IsInRect. The length is passed unchanged.
            var halfWidth = FloatTool.Round(widthX * 0.5f, 4);
            return MathTool.IsInRect(centerPos, forwad, targetPos, lengthZ, halfWidth);
        }

        /// <summary>
        /// Rejects a monster whose battle type overlaps the excluded mask or whose center lies
        /// outside the rectangle. It also rejects one that is digging the ground, one already in
        /// linkl, or one in the body of another chain. A monster at another chain's head or tail is
        /// accepted only if both chains together fit linkl.Capacity.
        /// </summary>
        private bool IsNodeCanConnect(LinkList linkl, Vector3 conterPos, Vector3 forwad, float lengthZ, float widthX, MonsterSession targetMs, ConfigData.MonsterBattleType excludeBattleType, int maxMun)
        {
            if ((targetMs.SessionData.ConfigData.BattleTypeEnum & excludeBattleType) != 0)
            {
                return false;
            }

            if (!IsNodeInLinkRect(conterPos, forwad, targetMs.SessionData.Position + targetMs.SessionData.ConfigData.CenterPos, lengthZ, widthX))
            {
                return false;
            }

            if (targetMs.SessionData.IsDigTheGround)
            {
                return false;
            }

            if (linkl.Has(targetMs.SessionData.Id))
            {
                return false;
            }

            foreach (var item in m_connectTargets)
            {
                if (item.IsBody(targetMs.SessionData.Id))
                {
                    return false;
                }
                else if (item.IsHead(targetMs.SessionData.Id) || item.IsTail(targetMs.SessionData.Id))
                {
                    // For example, linkl holding 2 nodes, a chain of 3 and Capacity 4 gives 5 > 4,
                    // so the merge is refused.
                    if (linkl.Count + item.Count > linkl.Capacity)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Result is either an empty list, which is not stored, or a chain of at least two nodes,
        /// which is added to m_connectTargets. A single node found by the search is cleared before
        /// returning.
        /// </summary>
        private LinkList FindNodeToConnect(Vector3 centerPos, Vector3 forwad, float lengthZ, float widthX, ConfigData.MonsterBattleType excludeBattleType, int maxMum, float otherHpPercent, string lineBundleName, string lineName, int endFrameCount)
        {
            LinkList linkl = null;
            foreach (var item in m_connectTargets)
            {
                if (item.Count >= item.Capacity)
                {
                    continue;
                }

                // The tail is tested before the head. The chosen chain is taken out of the list
                // and added back at the end only if it still has more than one node.
                if (IsNodeInLinkRect(centerPos, forwad, item.Tail.Position, lengthZ, widthX))
                {
                    linkl = item;
                    // Removing inside the foreach is followed at once by break, so the enumerator
                    // is never advanced after the list changes.
                    m_connectTargets.Remove(item);
                    break;
                }
                else if (IsNodeInLinkRect(centerPos, forwad, item.Head.Position, lengthZ, widthX))
                {
                    linkl = item;
                    m_connectTargets.Remove(item);
                    break;
                }
            }

            // No existing chain could be extended, so a new chain is seeded with the first
            // eligible monster in MonsterDic order.
            if (linkl == null)
            {
                linkl = new LinkList(maxMum);
                foreach (var item in BattleData.Instance.MonsterDic.Values)
                {
                    // Only non-enemy, living monsters that belong to no chain yet can seed a new
                    // chain.
                    if (SessionData.IsEnemy(item.SessionData.Camp))
                    {
                        continue;
                    }

                    if (item.SessionData.IsDeath)
                    {
                        continue;
                    }
                    bool isBreak = false;
                    foreach (var target in m_connectTargets)
                    {
                        if (target.Has(item.SessionData.Id))
                        {
                            isBreak = true;
                            break;
                        }
                    }
                    if (isBreak)
                    {
                        continue;
                    }

                    if (IsNodeCanConnect(linkl, centerPos, forwad, lengthZ, widthX, item, excludeBattleType, maxMum))
                    {
                        var newNode = new LinkNodeData();
                        newNode.Id = item.SessionData.Id;
                        newNode.Position = item.BodyPosition;
                        newNode.IsConnected = false;
                        newNode.HasConnecter = false;
                        newNode.OtherRemoveHpPercent = otherHpPercent;
                        newNode.LineObjectBundleName = lineBundleName;
                        newNode.LineObjectName = lineName;
                        linkl.Add(newNode);
                        // Stops after the first accepted monster, so the seed is always a single
                        // node.
                        break;
                    }
                }
            }

            // No chain was reused and no monster was seeded. The empty list goes back to the
            // caller, which still passes it to ConnectNode.
            if (linkl.Count == 0)
            {
                return linkl;
            }

            // Setting this here also renews the lifetime of a reused chain.
            linkl.EndFrameCount = BattleData.Instance.FrameCount + endFrameCount;
            // At most maxMum rounds. Each round adds the eligible monster nearest the current
            // tail, and a round that finds none still uses up an iteration.
            for (int i = 0; i < maxMum; i++)
            {
                MonsterSession nearestMonster = null;
                // Starting at 1000 means a candidate 1000 or more units from the tail is never
                // picked.
                var nearestDis = 1000f;
                var curDis = 0f;
                foreach (var item in BattleData.Instance.MonsterDic.Values)
                {
                    if (SessionData.IsEnemy(item.SessionData.Camp))
                    {
                        continue;
                    }

                    if (item.SessionData.IsDeath)
                    {
                        continue;
                    }

                    if (IsNodeCanConnect(linkl, centerPos, forwad, lengthZ, widthX, item, excludeBattleType, maxMum))
                    {
                        curDis = Vector3.Distance(item.SessionData.Position + item.SessionData.ConfigData.CenterPos, linkl.Tail.Position);
                        if (curDis < nearestDis)
                        {
                            nearestDis = curDis;
                            nearestMonster = item;
                        }
                    }
                }

                bool isConnect = false;
                if (nearestMonster != null)
                {
                    // When the nearest monster ends another chain, that whole chain is appended
                    // instead of one node. The flag is true when it matched at the head and false
                    // at the tail, and the merged chain leaves the list before the break.
                    foreach (var item in m_connectTargets)
                    {
                        if (item.IsHead(nearestMonster.SessionData.Id))
                        {
                            linkl.Add(item, true);
                            m_connectTargets.Remove(item);
                            isConnect = true;
                            break;
                        }
                        else if (item.IsTail(nearestMonster.SessionData.Id))
                        {
                            linkl.Add(item, false);
                            m_connectTargets.Remove(item);
                            isConnect = true;
                            break;
                        }
                    }

                    // The nearest monster belongs to no chain, so it is added as a fresh,
                    // unconnected node.
                    if (!isConnect)
                    { 
                        var newNode = new LinkNodeData();
                        newNode.Id = nearestMonster.SessionData.Id;
                        newNode.Position = nearestMonster.BodyPosition;
                        newNode.IsConnected = false;
                        newNode.HasConnecter = false;
                        newNode.OtherRemoveHpPercent = otherHpPercent;
                        newNode.LineObjectBundleName = lineBundleName;
                        newNode.LineObjectName = lineName;
                        linkl.Add(newNode);
                    }
                }

                // A full chain is stored and returned at once, with no further rounds.
                if (linkl.Count >= maxMum)
                {
                    m_connectTargets.Add(linkl);
                    return linkl;
                }
            }

            // A single node forms no link, so the chain is emptied and not stored.
            if (linkl.Count == 1)
            {
                linkl.Clear();
            }

            if (linkl.Count > 1)
            {
                m_connectTargets.Add(linkl);
            }
            return linkl;
        }

        /// <summary>
        /// Removal is skipped while a search is running. Otherwise the first chain holding the id
        /// loses that node.
        /// </summary>
        public void DelNode(int id)
        {
            if (m_isFindConnectNode)
            {
                return;
            }

            bool isBreak = false;
            foreach (var item in m_connectTargets)
            {
                for (int i = 0; i < item.Count; i++)
                {
                    if (item[i].Id == id)
                    {
                        // Remove splits the chain. A non-empty remainder comes back in newLink and
                        // is stored as a chain of its own.
                        item.Remove(item[i], out var newLink);
                        if (newLink.Count > 0)
                        {
                            m_connectTargets.Add(newLink);
                        }

                        isBreak = true;
                        // Both loops exit right after the Add, so the foreach over
                        // m_connectTargets does not continue on the changed list.
                        break;
                    }
                }
                if (isBreak)
                {
                    break;
                }
            }

            // Chains left empty by the removal are dropped. The walk runs backwards so that
            // RemoveAt does not skip an entry.
            for (int i = m_connectTargets.Count - 1; i >= 0; i--)
            {
                if (m_connectTargets[i].Count == 0)
                {
                    m_connectTargets.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Called by OnFightTriggerEnter with whatever FindNodeToConnect returned, including an
        /// empty list.
        /// </summary>
        private void ConnectNode(LinkList linkl)
        {
            linkl.Connect();
        }
    }
}
