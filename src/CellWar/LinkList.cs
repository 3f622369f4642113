/*
 * Ordered chain of nodes, capped at a fixed capacity, that draws a line from each node to the next
 * one. Connect creates a render object for every node except the tail. OnObjectEnable links each
 * new LineRenderer back to its node. Runing, called repeatedly, points each line at the next node
 * and grows it until it reaches it. Remove takes out a node and may split the chain in two; it
 * clears the lines on the cut ends, and a later Connect redraws them.
 */
namespace CellWar
{
    using BelriLix;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;

    public class LinkList
    {
        /// <summary>
        /// Maximum node count; both Add overloads silently ignore input that would exceed it.
        /// </summary>
        private int m_capacity;
        /// <summary>
        /// Only stored here and copied into any list that Remove splits off.
        /// </summary>
        private int m_endFrameCount;
        private List<LinkNodeData> m_links = new List<LinkNodeData>();

        public LinkList(int capacity)
        {
            this.m_capacity = capacity;
        }

        public int Capacity
        {
            get
            {
                return this.m_capacity;
            }
        }

        public int EndFrameCount
        {
            get
            {
                return this.m_endFrameCount;
            }
            set
            {
                this.m_endFrameCount = value;
            }
        }

        public int Count
        {
            get
            {
                return this.m_links.Count;
            }
        }

        public LinkNodeData this[int index]
        {
            get
            {
                return this.m_links[index];
            }
            set
            {
                this.m_links[index] = value;
            }
        }

        public LinkNodeData Head
        {
            get
            {
                if (this.m_links.Count > 0)
                {
                    return this.m_links[0];
                }
                return null;
            }
        }

        public LinkNodeData HeadNext
        {
            get
            {
                if (this.m_links.Count > 1)
                {
                    return this.m_links[1];
                }
                return null;
            }
        }

        public LinkNodeData Tail
        {
            get
            {
                if (this.m_links.Count > 0)
                {
                    return this.m_links[this.m_links.Count - 1];
                }
                return null;
            }
        }

        public LinkNodeData TailPrevious
        {
            get
            {
                if (this.m_links.Count > 1)
                {
                    return this.m_links[this.m_links.Count - 2];
                }
                return null;
            }
        }

        /// <summary>
        /// Silently drops the node once Count reaches capacity; no error is reported.
        /// </summary>
        public void Add(LinkNodeData target)
        {
            if (this.m_links.Count >= this.m_capacity)
            {
                return;
            }
            this.m_links.Add(target);
        }

        /// <summary>
        /// All-or-nothing: if the combined count would exceed capacity, nothing is added. isHead
        /// true appends other in order, false appends it reversed, e.g. other [4,5] onto [1,2]
        /// gives [1,2,4,5] or [1,2,5,4].
        /// </summary>
        public void Add(LinkList other, bool isHead)
        {
            if ((this.m_links.Count + other.Count) > this.m_capacity)
            {
                return;
            }
            if (isHead)
            {
                for (int i = 0; i < other.Count; i++)
                {
                    this.Add(other[i]);
                }
            }
            else
            {
                for (int j = other.Count - 1; j >= 0; j--)
                {
                    this.Add(other[j]);
                }
            }
        }

        /// <summary>
        /// Removes every node's render and line before emptying the list.
        /// </summary>
        public void Clear()
        {
            foreach (LinkNodeData node in this.m_links)
            {
                this.RemoveLine(node);
                if ((node != null) && (node.LineR != null))
                {
                    Singleton<FOWSignal>.Instance.RemoveVisibleFxTranSignal.Dispatch(node.LineR.transform);
                }
            }
            this.m_links.Clear();
        }

        public LinkNodeData GetNodeData(int id)
        {
            for (int i = 0; i < this.m_links.Count; i++)
            {
                if (id == this.m_links[i].Id)
                {
                    return this.m_links[i];
                }
            }
            return null;
        }

        /// <summary>
        /// True only for a node with non-null neighbours on both sides, i.e. not the first or last.
        /// In [1,2,3], only id 2 is body.
        /// </summary>
        public bool IsBody(int id)
        {
            for (int i = 0; i < this.m_links.Count; i++)
            {
                LinkNodeData node = this.m_links[i];
                if ((node != null) && (node.Id == id))
                {
                    int previousIndex = i - 1;
                    int nextIndex = i + 1;
                    if ((previousIndex >= 0) && (nextIndex < this.m_links.Count))
                    {
                        LinkNodeData previous = this.m_links[previousIndex];
                        LinkNodeData next = this.m_links[nextIndex];
                        if ((previous != null) && (next != null))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool IsHead(int id)
        {
            if (this.Head != null)
            {
                return (id == this.Head.Id);
            }
            return false;
        }

        public bool IsHeadNext(int id)
        {
            if (this.HeadNext != null)
            {
                return (id == this.HeadNext.Id);
            }
            return false;
        }

        public bool IsTail(int id)
        {
            if (this.Tail != null)
            {
                return (id == this.Tail.Id);
            }
            return false;
        }

        public bool IsTailPrevious(int id)
        {
            if (this.TailPrevious != null)
            {
                return (id == this.TailPrevious.Id);
            }
            return false;
        }

        public bool Has(int id)
        {
            for (int i = 0; i < this.m_links.Count; i++)
            {
                if (id == this.m_links[i].Id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears HasConnecter when removing the line, so Connect can rebuild it.
        /// </summary>
        private void RemoveLine(LinkNodeData node)
        {
            Singleton<RenderSystem>.Instance.RemoveRender(node.RenderId);
            node.HasConnecter = false;
            if ((node != null) && (node.LineR != null))
            {
                Singleton<FOWSignal>.Instance.RemoveVisibleFxTranSignal.Dispatch(node.LineR.transform);
                node.LineR = null;
            }
        }

        /// <summary>
        /// Removes the node from the list first, then its line and render.
        /// </summary>
        private void RemoveNode(LinkNodeData node)
        {
            this.m_links.Remove(node);
            this.RemoveLine(node);
        }

        /// <summary>
        /// Ends at the head or tail lose one node, and second-from-an-end targets lose two, so no
        /// single node is left dangling. Any other target splits the chain: in [A,B,C,D,E,F],
        /// removing C leaves this as [A,B] and returns [D,E,F]. In every case the remaining tail
        /// loses its outgoing line. newlinkl is always a new list, and it is empty unless a split
        /// happened.
        /// </summary>
        public void Remove(LinkNodeData target, out LinkList newlinkl)
        {
            LinkList splitList = new LinkList(this.m_capacity);
            splitList.EndFrameCount = this.EndFrameCount;
            if (this.IsHead(target.Id))
            {
                this.RemoveNode(this.Head);
            }
            else if (this.IsTail(target.Id))
            {
                this.RemoveNode(this.Tail);
            }
            else if (this.IsHeadNext(target.Id))
            {
                // Removes the head, then the new head (the target), leaving the chain from the
                // third node on.
                this.RemoveNode(this.Head);
                this.RemoveNode(this.Head);
            }
            else if (this.IsTailPrevious(target.Id))
            {
                this.RemoveNode(this.Tail);
                this.RemoveNode(this.Tail);
            }
            else
            {
                // The inner loop copies every node after the target into splitList; RemoveNode
                // then deletes the target itself.
                int splitIndex = 0;
                for (int i = 0; i < this.m_links.Count; i++)
                {
                    if (target.Id == this.m_links[i].Id)
                    {
                        splitIndex = i + 1;
                        for (int j = splitIndex; j < this.m_links.Count; j++)
                        {
                            splitList.Add(this.m_links[j]);
                        }
                        this.RemoveNode(target);
                        break;
                    }
                }
                if (splitList.Count > 0)
                {
                    // After the target is gone, index splitIndex - 1 is where the first copied
                    // node now sits; this loop deletes it and everything after it. If the target
                    // isn't found, splitList stays empty and nothing is deleted here.
                    for (int k = this.m_links.Count - 1; k >= (splitIndex - 1); k--)
                    {
                        this.m_links.RemoveAt(k);
                    }
                    // The split list's tail was also the old tail, so its line is cleared to keep
                    // tails unconnected.
                    splitList.RemoveLine(splitList.Tail);
                }
            }
            if (this.Count > 0)
            {
                // The tail's line pointed at a node that is now gone or in the other list, so it
                // is removed; a later Connect redraws only what is needed.
                this.RemoveLine(this.Tail);
            }
            newlinkl = splitList;
        }

        /// <summary>
        /// Only nodes without a connector get a new render object. Lines kept after a Remove
        /// survive, and a redrawn line starts again at zero length, because ScaleZ 0 and
        /// IsConnected false let Runing regrow it.
        /// </summary>
        public void Connect()
        {
            for (int i = 0; i < this.m_links.Count; i++)
            {
                LinkNodeData node = this.m_links[i];
                if (!this.IsTail(node.Id) && !node.HasConnecter)
                {
                    LinkNodeData next = this.m_links[i + 1];
                    Vector3 direction = next.Position - node.Position;
                    Quaternion rotation = Quaternion.LookRotation(direction);
                    // RenderId is stored at once so that the node's Position, Rotation and
                    // LocalScale setters, and OnObjectEnable, can find this render object.
                    RenderObject renderObject = Singleton<RenderSystem>.Instance.AddRender(node.LineObjectBundleName, node.LineObjectName);
                    node.RenderId = renderObject.Id;
                    renderObject.Position = node.Position;
                    renderObject.Rotaion = rotation;
                    renderObject.StartWidth = node.StartWidth;
                    renderObject.EndWidth = node.EndWidth;
                    renderObject.OnRenderObjectEnable = new Action<RenderObject>(this.OnObjectEnable);
                    renderObject.OnRenderObjectDisable = new Action<RenderObject>(this.OnObjectDisable);
                    node.IsConnected = false;
                    node.HasConnecter = true;
                    node.ScaleZ = 0f;
                }
            }
        }

        /// <summary>
        /// Runs when the render object's GameObject becomes available. It applies the stored
        /// widths, flattens the z scale to 0 so the line starts hidden, and gives the LineRenderer
        /// to the node with the matching RenderId. The node's Id is used as an index into
        /// BattleData.MonsterDataList to get the camp for the visibility signal.
        /// </summary>
        private void OnObjectEnable(RenderObject ro)
        {
            LineRenderer line = ro.GameTransform.GetComponent<LineRenderer>();
            line.startWidth = ro.StartWidth;
            line.endWidth = ro.EndWidth;
            ro.Scale = new Vector3(ro.GameTransform.localScale.x, ro.GameTransform.localScale.y, 0f);
            for (int i = 0; i < this.m_links.Count; i++)
            {
                LinkNodeData node = this.m_links[i];
                if (node.RenderId == ro.Id)
                {
                    node.LineR = line;
                    Singleton<FOWSignal>.Instance.AddVisibleFxSignal.Dispatch(Singleton<BattleData>.Instance.MonsterDataList[node.Id].Camp, ro);
                    break;
                }
            }
        }

        private void OnObjectDisable(RenderObject ro)
        {
        }

        /// <summary>
        /// Meant to be called every update. Each connected non-tail node is turned toward the next
        /// node, and its line's far point is set to their distance. Its z scale then grows by
        /// ShootSpeed per call: with a ShootSpeed of 0.25, the fourth call reaches 1 and marks it
        /// connected.
        /// </summary>
        public void Runing()
        {
            for (int i = 0; i < this.m_links.Count; i++)
            {
                LinkNodeData node = this.m_links[i];
                if (!this.IsTail(node.Id) && node.HasConnecter)
                {
                    LinkNodeData next = this.m_links[i + 1];
                    Vector3 direction = next.Position - node.Position;
                    Quaternion rotation = Quaternion.LookRotation(direction);
                    node.Rotation = rotation;
                    if (node.LineR != null)
                    {
                        // The line is drawn in local space along +z, so the rotation set above
                        // aims it and this length reaches the next node.
                        node.LineR.SetPosition(1, new Vector3(0f, 0f, direction.magnitude));
                        if (!node.IsConnected && (node.ScaleZ < 1f))
                        {
                            node.ScaleZ += node.ShootSpeed;
                            // Clamped to 1; IsConnected is set once it reaches or passes 1.
                            if (node.ScaleZ >= 1f)
                            {
                                node.ScaleZ = 1f;
                                node.IsConnected = true;
                            }
                        }
                        // Scale is applied even after the line is connected, keeping it at full
                        // length.
                        node.LocalScale = new Vector3(node.LocalScale.x, node.LocalScale.y, node.ScaleZ);
                    }
                }
            }
        }

        /// <summary>
        /// Returns ids joined with a trailing comma, e.g. "3,7,9,"; an empty list gives "".
        /// </summary>
        public string Dump()
        {
            StringBuilder builder = new StringBuilder();
            foreach (LinkNodeData node in this.m_links)
            {
                builder.Append(node.Id + ",");
            }
            return builder.ToString();
        }
    }
}
