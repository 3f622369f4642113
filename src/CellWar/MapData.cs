/*
 * Singleton holding the battle map: the config row, a pathfinding grid, and per-side lists of
 * target points grouped by area (left, center, right). Init builds the points from MapConfigData
 * positions and loads the grid. GetAreaType maps a world position to an area through the grid's z
 * index, and GetNearTargetPos uses that area to pick a point from the side's list. DelMapPoint
 * removes a point by id and lowers that side's count. Release clears the point tables, so Init
 * must run again before any lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using ConfigData;

namespace CellWar
{
    /// <summary>
    /// Map点数据结构
    /// </summary>
    public class MapPosData
    {
        /// <summary>
        /// Tower points carry the tower ids from MapConfigData (1 to 6), and Init gives every area
        /// target point 0.
        /// </summary>
        public int PositionId;
        public Vector3 Position;
        public HostGuestType HGType;
    }

    /// <summary>
    /// Map数据类
    /// </summary>
    public class MapData : BelriLix.Singleton<MapData>
    {
        /// <summary>
        /// 寻路格子地图
        /// </summary>
        public MapGrid Grid;
        /// <summary>
        /// Map配置数据类
        /// </summary>
        public MapConfigData ConfigData;
        /// <summary>
        /// 主机方可放置区域数
        /// </summary>
        public int HostAreaPosCount = 3;
        /// <summary>
        /// 客机方可放置区域数
        /// </summary>
        public int GuestAreaPosCount = 3;

        /// <summary>
        /// Map上分区，基地点位置数据；Key主机或客机，value分左，中，右三个区域，每个区域有一个基地，炮台点位|| 外层key为Host,Guest, 中层key为Map Area, 内层value为Map Pos List
        /// </summary>
        private Dictionary<int, Dictionary<int, List<MapPosData>>> m_hostGuestDic = new Dictionary<int, Dictionary<int, List<MapPosData>>>();

        /// <summary>
        /// Map初始化
        /// </summary>
        public void Init()
        {
            // The map config is always row 1 of the map table. Every position below is read from
            // it, with the guest ones mirrored through MapConfigData's axis.
            this.ConfigData = BelriLix.ConfigDataManager<MapConfigData>.Instance.GetConfigData(1);

            #region 根据主机客机配置生成地图点数据,放于Dictionary
            Dictionary<int, List<MapPosData>> HostMapPosList = new Dictionary<int, List<MapPosData>>();

            //主机左部
            MapPosData leftPost1 = new MapPosData { PositionId = 0, Position = ConfigData.HostAreaTargetLeftPos, HGType = HostGuestType.Host };
            MapPosData leftPost2 = new MapPosData { PositionId = 0, Position = ConfigData.HostAreaTargetRightPos, HGType = HostGuestType.Host};
            List<MapPosData> leftposList = new List<MapPosData> { leftPost1, leftPost2 };

            //主机中部
            MapPosData middlePost1 = new MapPosData { PositionId = 0, Position = ConfigData.GuestAreaTargetLeftPos ,HGType = HostGuestType.Host};
            MapPosData middlePost2 = new MapPosData { PositionId = 0, Position = ConfigData.GuestAreaTargetRightPos ,HGType = HostGuestType.Host};
            List<MapPosData> middleposList = new List<MapPosData> { middlePost1, middlePost2 };

            //主机右部
            MapPosData rightPostLeftTower = new MapPosData { PositionId = MapConfigData.GuestSecondTowerLeftId, Position = ConfigData.GuestSecondTowerLeftPos ,HGType = HostGuestType.Host};
            MapPosData rightPostRightTower = new MapPosData { PositionId = MapConfigData.GuestSecondTowerRightId, Position = ConfigData.GuestSecondTowerRightPos ,HGType = HostGuestType.Host};
            MapPosData rightPostMainTower = new MapPosData { PositionId = MapConfigData.GuestMainTowerId, Position = ConfigData.GuestMainTowerPos ,HGType = HostGuestType.Host};
            // The host's right area lists the three guest towers, ids 5, 6 and 4. These are the
            // only host points DelMapPoint can single out by id.
            List<MapPosData> rightposList = new List<MapPosData> { rightPostLeftTower, rightPostRightTower, rightPostMainTower };

            HostMapPosList[(int)MapAreaType.Left] = leftposList;
            HostMapPosList[(int)MapAreaType.Center] = middleposList;
            HostMapPosList[(int)MapAreaType.Right] = rightposList;

            ///////////////////////////////////////////////////////////////////////////////////////////////////////// 
            Dictionary<int, List<MapPosData>> GuestMapPosList = new Dictionary<int, List<MapPosData>>();

            //客机左部
            MapPosData GleftPostLeftTower = new MapPosData { PositionId = MapConfigData.HostSecondTowerLeftId, Position = ConfigData.HostSecondTowerLeftPos, HGType = HostGuestType.Guest };
            MapPosData GleftPostRightTower = new MapPosData { PositionId = MapConfigData.HostSecondTowerRightId, Position = ConfigData.HostSecondTowerRightPos ,HGType = HostGuestType.Guest};
            MapPosData GleftPostMainTower = new MapPosData { PositionId = MapConfigData.HostMainTowerId, Position = ConfigData.HostMainTowerPos ,HGType = HostGuestType.Guest};
            // The guest's left area lists the three host towers, ids 2, 3 and 1, mirroring the
            // host's right area.
            List<MapPosData> gleftposList = new List<MapPosData> { GleftPostLeftTower, GleftPostRightTower, GleftPostMainTower };

            //客机中部
            MapPosData Gmiddle = new MapPosData { PositionId = 0, Position = ConfigData.HostAreaTargetLeftPos, HGType = HostGuestType.Guest };
            MapPosData Gmiddle2 = new MapPosData { PositionId = 0, Position = ConfigData.HostAreaTargetRightPos ,HGType = HostGuestType.Guest};
            List<MapPosData> gmiddleposList = new List<MapPosData> { Gmiddle, Gmiddle2 };

            //客机右部
            MapPosData GrightPostLeft = new MapPosData { PositionId = 0, Position = ConfigData.GuestAreaTargetLeftPos ,HGType = HostGuestType.Guest};
            MapPosData GrightPostRight = new MapPosData { PositionId = 0, Position = ConfigData.GuestAreaTargetRightPos ,HGType = HostGuestType.Guest};
            // Guest center and right reuse the host and guest area target positions, each with id
            // 0. The two sides share coordinates but hold separate MapPosData objects.
            List<MapPosData> grightposList = new List<MapPosData> { GrightPostLeft, GrightPostRight};

            GuestMapPosList[(int)MapAreaType.Left] = gleftposList;
            GuestMapPosList[(int)MapAreaType.Center] = gmiddleposList;
            GuestMapPosList[(int)MapAreaType.Right] = grightposList;
            #endregion

            m_hostGuestDic[(int)HostGuestType.Host] = HostMapPosList;
            m_hostGuestDic[(int)HostGuestType.Guest] = GuestMapPosList;

            // Both counts reset to 3 on every Init, and DelMapPoint lowers them by one per removed
            // point of that side.
            HostAreaPosCount = 3;
            GuestAreaPosCount = 3;

            // The grid is built only the first time. Later Init calls keep it, even if the config
            // row's grid values differ.
            if (Grid == null)
            {
                Grid = new MapGrid();
                Grid.LoadGrid(ConfigData.GridStartPosition, ConfigData.XCount, ConfigData.ZCount, ConfigData.NodeWidth);
            }
        }

        /// <summary>
        /// 若不是主机角色，则主页面相机对应变换
        /// </summary>
        /// <param name="isHost"> 是否主机立场 </param>
        public void ChangeMapHost(bool isHost)
        {
            // For the guest, mirrors the main camera across x = 0 by negating x and the yaw. A
            // camera at (3, 5, -10) with yaw 20 ends at (-3, 5, -10) with yaw -20. Nothing happens
            // for the host, and each guest call flips again, so calling twice restores the view.
            if (!isHost)
            {
                Vector3 pos = Camera.main.transform.position;
                Camera.main.transform.position = new Vector3(-pos.x, pos.y, pos.z);
                Vector3 rotation = Camera.main.transform.eulerAngles;
                Camera.main.transform.eulerAngles = new Vector3(rotation.x, -rotation.y, rotation.z);
            }
        }

        /// <summary>
        /// 得到离此点距离最近，同侧的炮台点
        /// </summary>
        public Vector3 GetNearTargetPos(HostGuestType guestType, Vector3 entityPos, float excludeDist)
        {
            // The area comes from the grid, so Init must have loaded Grid before this is called.
            int hgIdx = (int)GetAreaType(guestType, entityPos);
            int gType = (int)(guestType);

            MapPosData posData = null;

            if (m_hostGuestDic.ContainsKey(gType) && m_hostGuestDic[gType].ContainsKey(hgIdx))
            {
                var list = m_hostGuestDic[gType][hgIdx];

                MapPosData leftPos = null;
                MapPosData rightPos = null;

                //两个为攻击目标点点数
                if(list.Count == 2)
                {
                    //区分出主塔点与其他点数据
                    for (int n = 0; n < list.Count; n++)
                    {
                        // Of the two points, a main-tower id (1 or 4) fills leftPos and any other
                        // positive id fills rightPos. A point with id 0 fills neither.
                        MapPosData mpd = list[n];
                        if (mpd.PositionId > 0)
                        {
                            if(mpd.PositionId == MapConfigData.HostMainTowerId || mpd.PositionId == MapConfigData.GuestMainTowerId)
                            {
                                leftPos = mpd;
                            }else
                            {
                                rightPos = mpd;
                            }
                        }
                    }
                }

                // With both set, leftPos is chosen when the entity is level with it or on its far
                // side from rightPos along x; otherwise rightPos is chosen. With leftPos at x 0
                // and rightPos at x 2, an entity at x -1 gets leftPos and one at x 1 gets
                // rightPos.
                if(leftPos != null && rightPos != null)
                {
                    if(entityPos.x >= leftPos.Position.x && rightPos.Position.x < leftPos.Position.x)
                    {
                        posData = leftPos;
                    }
                    else if(entityPos.x <= leftPos.Position.x && rightPos.Position.x > leftPos.Position.x)
                    {
                        posData = leftPos;
                    }else
                    {
                        posData = rightPos;
                    }
                }else
                {
                    // Otherwise the nearest point farther than excludeDist wins, and points 1000
                    // or more away are never chosen. With distances 0.5, 2 and 3 and an
                    // excludeDist of 1, the point at distance 2 is returned.
                    float leastDist = 1000f;
                    for (int i = 0; i < list.Count; i++)
                    {
                        MapPosData mpd = list[i];
                        float dist = Vector3.Distance(entityPos, mpd.Position);
                        if (dist < leastDist && dist > excludeDist)
                        {
                            leastDist = dist;
                            posData = list[i];
                        }
                    }
                }
            }

            // Vector3.zero means no point was found: the side or area is unknown, or every point
            // was excluded.
            if (posData != null)
            {
                return posData.Position;
            }

            return Vector3.zero;
        }

        /// <summary>
        /// 得到当前所在区域
        /// </summary>
        /// <returns></returns>
        public MapAreaType GetAreaType(HostGuestType guestType, Vector3 entityPos)
        {
            MapNode selfNode = Grid.GetNode(entityPos);
            int nodeZ = selfNode.z;
            MapAreaType areaType = MapAreaType.Left;
            // The host checks start thresholds from the right down, and the guest checks end
            // thresholds from the left up; only the node's z matters. With LeftBridgeAreaStartZ 10
            // and RightBridgeAreaStartZ 20, a host at z 15 is Center and one at z 20 is Right.
            // With LeftBridgeAreaEndZ 12 and RightBridgeAreaEndZ 22, a guest at z 12 is Left and
            // one at z 13 is Center.
            if (guestType == HostGuestType.Host)
            {
                if (nodeZ >= ConfigData.RightBridgeAreaStartZ)
                {
                    areaType = MapAreaType.Right;
                }else if(nodeZ >= ConfigData.LeftBridgeAreaStartZ)
                {
                    areaType = MapAreaType.Center;
                }
                else
                {
                    areaType = MapAreaType.Left;
                }
            }
            else
            {
                if (nodeZ <= ConfigData.LeftBridgeAreaEndZ)
                {
                    areaType = MapAreaType.Left;
                }
                else if (nodeZ <= ConfigData.RightBridgeAreaEndZ)
                {
                    areaType = MapAreaType.Center;
                }
                else
                {
                    areaType = MapAreaType.Right;
                }
            }
            return areaType;
        }

        /// <summary>
        /// 删除目标anchor点
        /// </summary>
        public void DelMapPoint(int positionId)
        {
            foreach(var kvp in m_hostGuestDic)
            {
                var hmDic = kvp.Value;
                foreach(var kvp2 in hmDic)
                {
                    var list = kvp2.Value;
                    // Walks each list backward and returns after the first match, so at most one
                    // point is removed per call. Because many points share id 0, which of them
                    // goes depends on dictionary enumeration order.
                    for(int i = list.Count - 1; i >= 0; i--)
                    {
                        MapPosData data = list[i];
                        if(data.PositionId == positionId)
                        {
                            list.Remove(data);
                            // The count that is lowered follows the point's own HGType, meaning
                            // the side whose list held it, so removing a guest tower from the host
                            // list lowers HostAreaPosCount.
                            if (data.HGType == HostGuestType.Host)
                                HostAreaPosCount--;
                            else if (data.HGType == HostGuestType.Guest)
                                GuestAreaPosCount--;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Map逻辑释放
        /// </summary>
        public void Release()
        {
            // Only the point tables are cleared. Grid, ConfigData and the counts stay until the
            // next Init rebuilds the tables.
            m_hostGuestDic.Clear();
        }

    }

}
