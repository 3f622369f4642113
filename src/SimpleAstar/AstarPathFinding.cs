/*
 * Runs A* over an AstarNodeManager grid and writes the result as turn-point positions into the
 * caller's list. The search is limited to a box around start and target padded by the body shape,
 * and to one half of the grid when both points lie on the same side of HalfX. Each neighbour must
 * fit the body's footprint of cell offsets and, with dynamicAvoid, be free of other bodies at or
 * above the given level. Heap operations are written inline, and per-node state is reset lazily
 * through generation counters rather than by clearing the grid. When the target is unreachable,
 * the path leads to the opened node nearest it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SimpleAstar
{
    public class AstarPathFinding
    {
        /// <summary>
        /// Generation stamps shared by every call. Each search increments both, so a node whose
        /// OpenCounter or CloseCounter differs from the current value counts as not yet opened or
        /// closed, and GCost left over from earlier searches is ignored.
        /// </summary>
        private static int m_openCounter = 0;
        private static int m_closeCounter = 0;

        public static bool FindPath(AstarNodeManager nodeManager, Vector3 startPos, Vector3 targetPos, BodyLevelType obsLevel, BodyShapeType shape, int obstacleId1, int obstacleId2, bool dynamicAvoid, bool showPath, List<Vector3> wayPoints)
        {
            bool pathSuccess = false;
            AstarNode startNode = nodeManager.GetNode(startPos);
            AstarNode targetNode = nodeManager.GetNode(targetPos);
            // Positions off the grid end the call with false and leave wayPoints untouched.
            if (startNode == null || targetNode == null)
            {
                return pathSuccess;
            }

            // The shape's integer value pads the search box.
            int index = (int)shape;
            int left = 0;
            int right = 0;
            int top = 0;
            int bottom = 0;
            // On each axis the box extends 2 * index past the target and index behind the start.
            // Start x 10, target x 20 and index 3 give left 7 and right 26, before clamping to the
            // grid.
            if (startNode.x < targetNode.x)
            {
                left = startNode.x - index;
                right = targetNode.x + index * 2;
            }
            else if (startNode.x > targetNode.x)
            {
                left = targetNode.x - index * 2;
                right = startNode.x + index;
            }
            else
            {
                left = startNode.x - index;
                right = startNode.x + index;
            }

            if (startNode.z < targetNode.z)
            {
                bottom = startNode.z - index;
                top = targetNode.z + index * 2;
            }
            else if (startNode.z > targetNode.z)
            {
                top = startNode.z + index;
                bottom = targetNode.z - index * 2;
            }
            else
            {
                top = startNode.z + index;
                bottom = startNode.z - index;
            }

            if (right >= nodeManager.NodeCountX)
            {
                right = nodeManager.NodeCountX - 1;
            }

            if (left < 0)
            {
                left = 0;
            }

            if (top >= nodeManager.NodeCountZ)
            {
                top = nodeManager.NodeCountZ - 1;
            }

            if (bottom < 0)
            {
                bottom = 0;
            }

            // Heap capacity is the inclusive cell count of the box, since each cell enters once.
            int maxSize = (right - left + 1) * (top - bottom + 1);

            // Parent points to the node itself so it carries no link from an earlier search;
            // RetracePath stops on reaching it.
            startNode.Parent = startNode;
            AstarNode minNode = null;
            // An unwalkable start or target skips the search, leaving pathSuccess false and
            // minNode null, so no waypoints are written.
            if (startNode.Walkable && targetNode.Walkable)
            {
                MaxHeap<AstarNode> openSet = new MaxHeap<AstarNode>(maxSize);
                // Inline Add: the node goes into the last slot and sifts up. (0 - 1) / 2 is 0
                // because C# integer division truncates toward zero, so the root compares with
                // itself and the loop exits when that comparison is not positive.
                startNode.HeapIndex = openSet.Count;
                openSet.Items[openSet.Count] = startNode;

                int parentIndex = (startNode.HeapIndex - 1) / 2;
                while (true)
                {
                    AstarNode parentItem = openSet.Items[parentIndex];
                    int compare = startNode.CompareTo(parentItem);
                    if (compare > 0)
                    {
                        AstarNode itemA = startNode;
                        AstarNode itemB = parentItem;

                        openSet.Items[itemA.HeapIndex] = itemB;
                        openSet.Items[itemB.HeapIndex] = itemA;

                        int temp = itemA.HeapIndex;

                        itemA.HeapIndex = itemB.HeapIndex;
                        itemB.HeapIndex = temp;
                    }
                    else
                    {
                        break;
                    }
                    parentIndex = (startNode.HeapIndex - 1) / 2;
                }

                openSet.Count++;
                // Rounded squared world distance from start to target. An opened node becomes the
                // fallback minNode only if it is at least 0.1 closer than the best so far.
                float dirLength = (float)Math.Round((double)(targetNode.Position - startNode.Position).sqrMagnitude);
                // True when the node's column is at or left of HalfX. With start and target on the
                // same side, neighbours on the other side are skipped below.
                bool sb = startNode.x <= nodeManager.HalfX;
                bool db = targetNode.x <= nodeManager.HalfX;
                m_openCounter++;
                m_closeCounter++;
                while (openSet.Count > 0)
                {
                    // Inline RemoveFirst: the root is taken, the last item moves to slot 0, and it
                    // sifts down toward whichever child CompareTo ranks higher.
                    AstarNode currentNode = openSet.Items[0];
                    openSet.Count--;
                    openSet.Items[0] = openSet.Items[openSet.Count];
                    openSet.Items[0].HeapIndex = 0;


                    AstarNode item = openSet.Items[0];
                    while (true)
                    {
                        int childIndex1 = item.HeapIndex * 2 + 1;
                        int childIndex2 = item.HeapIndex * 2 + 2;
                        int swapIndex = 0;

                        if (childIndex1 < openSet.Count)
                        {
                            swapIndex = childIndex1;

                            if (childIndex2 < openSet.Count)
                            {
                                if (openSet.Items[childIndex1].CompareTo(openSet.Items[childIndex2]) < 0)
                                {
                                    swapIndex = childIndex2;
                                }
                            }

                            if (item.CompareTo(openSet.Items[swapIndex]) < 0)
                            {
                                AstarNode itemA = item;
                                AstarNode itemB = openSet.Items[swapIndex];

                                openSet.Items[itemA.HeapIndex] = itemB;
                                openSet.Items[itemB.HeapIndex] = itemA;

                                int temp = itemA.HeapIndex;
                                itemA.HeapIndex = itemB.HeapIndex;
                                itemB.HeapIndex = temp;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }

                    // Closes the node: OpenCounter -1 can never equal the current generation, and
                    // CloseCounter marks it closed for this search only.
                    currentNode.OpenCounter = -1;
                    currentNode.CloseCounter = m_closeCounter;
                    if (currentNode == targetNode)
                    {
                        pathSuccess = true;
                        break;
                    }

                    // Neighbour checks run cheapest first: walkability, half, box, closed, the
                    // node's own obstacle, then the full footprint.
                    int count = currentNode.NeightbourNodes.Length;
                    for (int i = 0; i < count; i++)
                    {
                        AstarNode directionNode = currentNode.NeightbourNodes[i];
                        if (!directionNode.Walkable)
                        {
                            continue;
                        }

                        if (sb == db && (directionNode.x <= nodeManager.HalfX) != sb)
                        {
                            continue;
                        }

                        if (directionNode.x < left || directionNode.x > right || directionNode.z < bottom || directionNode.z > top)
                        {
                            continue;
                        }

                        if (directionNode.CloseCounter == m_closeCounter)
                        {
                            continue;
                        }

                        // With dynamicAvoid, a neighbour held by any obstacle other than the two
                        // ignored ids is blocked if its level is at or above obsLevel.
                        if (dynamicAvoid && directionNode.ObstacleId != obstacleId1 && directionNode.ObstacleId != obstacleId2 && directionNode.OLevel >= obsLevel)
                        {
                            continue;
                        }

                        int[,] shapes = null;
                        bool walkable = true;
                        // Each table row is an (x, z) offset from the neighbour; shapes not listed
                        // use the forty-nine-cell table.
                        switch (shape)
                        {
                            case BodyShapeType.FortyNine:
                                shapes = nodeManager.ShapeFortyNineNodes;
                                break;
                            case BodyShapeType.Nine:
                                shapes = nodeManager.ShapeNineNodes;
                                break;
                            case BodyShapeType.TwentyFive:
                                shapes = nodeManager.ShapeTwentyFiveNodes;
                                break;
                            case BodyShapeType.EightyOne:
                                shapes = nodeManager.ShapeEightyOneNodes;
                                break;
                            case BodyShapeType.Node121:
                                shapes = nodeManager.Shape121Nodes;
                                break;
                            case BodyShapeType.Node169:
                                shapes = nodeManager.Shape169Nodes;
                                break;
                            case BodyShapeType.Node225:
                                shapes = nodeManager.Shape225Nodes;
                                break;
                            default:
                                shapes = nodeManager.ShapeFortyNineNodes;
                                break;
                        }

                        if (shapes != null)
                        {
                            // Every footprint cell must lie on the grid and be walkable. Under
                            // dynamicAvoid, cells of the two ignored ids pass, while any other
                            // cell at or above obsLevel blocks.
                            int count2 = shapes.GetLength(0);
                            for (int j = 0; j < count2; j++)
                            {
                                int nx = directionNode.x + shapes[j, 0];
                                int nz = directionNode.z + shapes[j, 1];
                                if (nx < 0 || nx >= nodeManager.NodeCountX || nz < 0 || nz >= nodeManager.NodeCountZ)
                                {
                                    walkable = false;
                                    break;
                                }
                                else
                                {
                                    if (!nodeManager.Nodes[nx, nz].Walkable)
                                    {
                                        walkable = false;
                                        break;
                                    }
                                    if (dynamicAvoid)
                                    {
                                        int olevel = (int)nodeManager.Nodes[nx, nz].OLevel;
                                        int oId = nodeManager.Nodes[nx, nz].ObstacleId;
                                        if (oId == obstacleId1 || oId == obstacleId2)
                                            continue;
                                        if (olevel >= (int)obsLevel)
                                        {
                                            walkable = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            walkable = directionNode.Walkable;
                        }

                        if (!walkable)
                        {
                            continue;
                        }

                        int newMovementCostToNeighbour = 0;
                        int disx = currentNode.x - directionNode.x;
                        int disz = currentNode.z - directionNode.z;
                        if (disx < 0)
                        {
                            disx = -disx;
                        }
                        if (disz < 0)
                        {
                            disz = -disz;
                        }
                        // Octile cost: 14 per diagonal step and 10 per straight step, so dx 3 and
                        // dz 1 cost 14 * 1 + 10 * 2 = 34.
                        newMovementCostToNeighbour = disx > disz ? 14 * disz + 10 * (disx - disz) : 14 * disx + 10 * (disz - disx);
                        int calcul = currentNode.GCost + newMovementCostToNeighbour;
                        // A neighbour not yet opened in this generation takes the new cost
                        // whatever its stored GCost is.
                        if (calcul < directionNode.GCost || directionNode.OpenCounter != m_openCounter)
                        {
                            // Heuristic to the target, using the same octile formula and reusing
                            // the cost variables.
                            disx = directionNode.x - targetNode.x;
                            disz = directionNode.z - targetNode.z;
                            if (disx < 0)
                            {
                                disx = -disx;
                            }
                            if (disz < 0)
                            {
                                disz = -disz;
                            }
                            newMovementCostToNeighbour = disx > disz ? 14 * disz + 10 * (disx - disz) : 14 * disx + 10 * (disz - disx);
                            directionNode.GCost = calcul;
                            directionNode.HCost = newMovementCostToNeighbour;
                            directionNode.FCost = directionNode.GCost + directionNode.HCost;

                            directionNode.Parent = currentNode;

                            // New nodes are pushed and sifted up. Nodes already open have only had
                            // their cost lowered, so they are sifted up from the slot they hold.
                            if (directionNode.OpenCounter != m_openCounter)
                            {
                                directionNode.HeapIndex = openSet.Count;
                                openSet.Items[openSet.Count] = directionNode;

                                parentIndex = (directionNode.HeapIndex - 1) / 2;
                                while (true)
                                {
                                    AstarNode parentItem = openSet.Items[parentIndex];
                                    int compare = directionNode.CompareTo(parentItem);
                                    if (compare > 0)
                                    {
                                        AstarNode itemA = directionNode;
                                        AstarNode itemB = parentItem;

                                        openSet.Items[itemA.HeapIndex] = itemB;
                                        openSet.Items[itemB.HeapIndex] = itemA;

                                        int temp = itemA.HeapIndex;

                                        itemA.HeapIndex = itemB.HeapIndex;
                                        itemB.HeapIndex = temp;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                    parentIndex = (directionNode.HeapIndex - 1) / 2;
                                }

                                openSet.Count++;

                                directionNode.OpenCounter = m_openCounter;

                                // Squared distance rounded to four decimals. minNode tracks the
                                // opened node nearest the target, for use when the target is never
                                // reached.
                                float curDis = (float)Math.Round((double)(targetNode.Position - directionNode.Position).sqrMagnitude, 4);
                                if (dirLength - curDis > 0.1f)
                                {
                                    dirLength = curDis;
                                    minNode = directionNode;
                                }
                            }
                            else
                            {
                                // The improved node rises toward the root, where it is taken
                                // sooner.
                                openSet.SortUp(directionNode);
                                parentIndex = (directionNode.HeapIndex - 1) / 2;

                                while (true)
                                {
                                    AstarNode parentItem = openSet.Items[parentIndex];
                                    int compare = directionNode.CompareTo(parentItem);
                                    if (compare > 0)
                                    {
                                        AstarNode itemA = directionNode;
                                        AstarNode itemB = parentItem;

                                        openSet.Items[itemA.HeapIndex] = itemB;
                                        openSet.Items[itemB.HeapIndex] = itemA;

                                        int temp = itemA.HeapIndex;

                                        itemA.HeapIndex = itemB.HeapIndex;
                                        itemB.HeapIndex = temp;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                    parentIndex = (directionNode.HeapIndex - 1) / 2;
                                }
                            }
                        }
                    }
                }
            }

            // Without success, the path leads to minNode; it is left empty when no node got closer
            // than the start.
            if (pathSuccess)
            {
                RetracePath(startNode, targetNode, wayPoints, showPath);
            }
            else
            {
                if (minNode != null)
                {
                    RetracePath(startNode, minNode, wayPoints, showPath);
                }
            }

            return pathSuccess;
        }

        /// <summary>
        /// Walks Parent links from the end back to the start, collecting nodes end-first without
        /// the start itself, then turns them into waypoints.
        /// </summary>
        private static void RetracePath(AstarNode startNode, AstarNode endNode, List<Vector3> wayPoints, bool showPath)
        {
            List<AstarNode> path = new List<AstarNode>();
            AstarNode currentNode = endNode;

            while (currentNode != startNode)
            {
                path.Add(currentNode);
                currentNode = currentNode.Parent;
            }
            SimplifyPath(path, wayPoints);
            // Reverses the whole list into start-to-end order, so anything already in it is
            // reversed too; AstarPathManager clears it first.
            wayPoints.Reverse();
        }

        /// <summary>
        /// Adds a position each time the step direction changes. Direction starts at zero, so the
        /// end node is always added when the path has two or more nodes, and a one-node path adds
        /// nothing.
        /// </summary>
        private static void SimplifyPath(List<AstarNode> path, List<Vector3> wayPoints)
        {
            Vector2 direction = Vector2.zero;

            for (int i = 1; i < path.Count; i++)
            {
                // The step from node i to node i - 1; going from (4, 4) to (5, 5) gives (1, 1).
                Vector2 newDirection = new Vector2(path[i - 1].x - path[i].x, path[i - 1].z - path[i].z);
                if (newDirection != direction)
                {
                    wayPoints.Add(path[i - 1].Position);
                    direction = newDirection;
                }
            }
        }

        /// <summary>
        /// Octile distance between two nodes, the same formula as the one inlined in FindPath;
        /// nodes 2 apart in x and 5 apart in z give 14 * 2 + 10 * 3 = 58.
        /// </summary>
        private static int GetDistance(AstarNode nodeA, AstarNode nodeB)
        {
            int disx = nodeA.x - nodeB.x;
            int disz = nodeA.z - nodeB.z;
            if (disx < 0)
            {
                disx = -disx;
            }
            if (disz < 0)
            {
                disz = -disz;
            }
            return disx > disz ? 14 * disz + 10 * (disx - disz) : 14 * disx + 10 * (disz - disx);
        }
    }
}
