/*
 * Serializable map layout row: grid origin and size, bridge z ranges for areas, host-side tower
 * and target coordinates with default values, and the six tower ids. Guest-side positions are not
 * stored. Each get reflects the matching host position through the plane z = MapAxis, so the guest
 * values follow any change to the host values or the axis.
 */
using UnityEngine;

namespace ConfigData
{
    [System.Serializable]
    public class MapConfigData
    {
        public Vector3 GridStartPosition;

        public int TypeId;
        public string GridStartPos;
        public float MapAxis;
        public int MaxPlaceNum;

        //左路桥地表区域起自地图Z值
        public int LeftBridgeAreaStartZ;
        //左路桥地表区域结束地图Z值
        public int LeftBridgeAreaEndZ;
        //右路桥地表区域起自地图Z值
        public int RightBridgeAreaStartZ;
        //右路桥地表区域结束地图Z值
        public int RightBridgeAreaEndZ;

        /// <summary>
        /// Node counts along x and z and the node spacing, which MapData.Init passes to
        /// MapGrid.LoadGrid.
        /// </summary>
        public int XCount;
        public int ZCount;
        public float NodeWidth;

        public string HostMainTowerPoint;
        public string HostSecondTowerLeftPoint;
        public string HostSecondTowerRightPoint;
        public string HostAreaTargetLeftPoint;
        public string HostAreaTargetRightPoint;
        public string HostAttackDirectPoint;

        //主机方主塔坐标
        public Vector3 HostMainTowerPos = new Vector3(0.5f, 0.066f, -4.925f);
        //主机方左侧副塔坐标
        public Vector3 HostSecondTowerLeftPos = new Vector3(-1.67f, 0.066f, -3.92f);
        //主机方右侧副塔坐标
        public Vector3 HostSecondTowerRightPos = new Vector3(2.7f, 0.066f, -3.92f);
        //主机方左侧攻击目标点 坐标
        public Vector3 HostAreaTargetLeftPos = new Vector3(-0.54f, -0.037f, 0.239f);
        //主机方右侧攻击目标点 坐标
        public Vector3 HostAreaTargetRightPos = new Vector3(1.63f, -0.037f, 0.239f);

        //平台左边资源点位置
        public Vector3 CenterAssetLeftPos = new Vector3(-5.5f, 0, 0);
        //平台右边资源点位置
        public Vector3 CenterAssetRightPos = new Vector3(5.5f, 0, 0);

        //主机方攻击方向坐标
        public Vector3 HostAttackDirect = new Vector3(0, 0, 0);

        /// <summary>
        /// MapData uses these ids as MapPosData.PositionId, and its target search singles out 1 and
        /// 4 as main towers.
        /// </summary>
        public const int HostMainTowerId = 1;
        public const int HostSecondTowerLeftId = 2;
        public const int HostSecondTowerRightId = 3;
        public const int GuestMainTowerId = 4;
        public const int GuestSecondTowerLeftId = 5;
        public const int GuestSecondTowerRightId = 6;

        /// <summary>
        /// Keeps x and y and sets z to 2 * MapAxis - z. With MapAxis 0, the host main tower at z
        /// -4.925 maps to 4.925; with MapAxis 1, it maps to 6.925.
        /// </summary>
        private Vector3 GetAxisVector(Vector3 vct)
        {
            return new Vector3(vct.x, vct.y, 2 * MapAxis - vct.z);
        }

        //客机方主塔坐标
        public Vector3 GuestMainTowerPos
        {
            get
            {
                return GetAxisVector(HostMainTowerPos);
            }
        }
        //客机方左侧副塔坐标
        public Vector3 GuestSecondTowerLeftPos
        {
            get
            {
                return GetAxisVector(HostSecondTowerLeftPos);
            }
        }
        //客机方右侧副塔坐标
        public Vector3 GuestSecondTowerRightPos
        {
            get
            {
                return GetAxisVector(HostSecondTowerRightPos);
            }
        }
        //客机方左侧攻击目标点 坐标
        public Vector3 GuestAreaTargetLeftPos { get {return GetAxisVector(HostAreaTargetLeftPos); } }
        //客机方右侧攻击目标点 坐标
        public Vector3 GuestAreaTargetRightPos { get { return GetAxisVector(HostAreaTargetRightPos); } }
        //客机方攻击方向坐标
        public Vector3 GuestAttackDirect { get { return new Vector3(HostAttackDirect.x, HostAttackDirect.y + 180f, HostAttackDirect.z); } }

    }
}
