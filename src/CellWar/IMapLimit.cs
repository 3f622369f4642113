using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// Every corner query has a host and a guest form; all of them treat hitPos as a cell centre.
    /// The limit area is set through SetLimitPoint, top-left first.
    /// </summary>
    public interface IMapLimit
    {
        Vector3 vct { get; set; }
        MapNode node { get; set; }
        Vector3 startPoint { get; set; }
        Vector3 endPoint { get; set; }
        /// <summary>
        /// 获取以hitpos为格子中心点的左上限制范围区块,host
        /// </summary>
        MapNode GetHostLeftUpLimit(Vector3 hitPos);
        /// <summary>
        /// 获取以hitpos为格子中心点的左上限制范围区块,guest
        /// </summary>
        MapNode GetGuestLeftUpLimit(Vector3 hitPos);
        /// <summary>
        /// 获取以hitpos为格子中心点的右下限制范围区块,host
        /// </summary>
        MapNode GetHostRightDownLimit(Vector3 hitPos);
        /// <summary>
        /// 获取以hitpos为格子中心点的右下限制范围区块,guest
        /// </summary>
        MapNode GetGuestRightDownLimit(Vector3 hitPos);
        /// <summary>
        /// 获取以hitpos为格子中心点的左上范围区块
        /// </summary>
        MapNode GetMapNode(Vector3 hitPos);
        /// <summary>
        /// 设置限制范围
        /// </summary>
        /// <param name="sPoint">开始左上点</param>
        /// <param name="ePoint">结束右下点</param>
        void SetLimitPoint(Vector3 sPoint, Vector3 ePoint);
    }
}
