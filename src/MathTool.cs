/*
 * 各种数学相关方法
 */
using UnityEngine;
/// <summary>
/// Static geometry helpers for hit tests, directions and formation positions; the 2D variants use
/// only x and z, with y as the up axis.
/// </summary>
public class MathTool
{
    //--------------------------------圆------------------------------//  
    /// <summary>
    /// 圆扇形区域是否命中目标
    /// </summary>
    /// <param name="pos">起始位置</param>
    /// <param name="direction">自身朝向</param>
    /// <param name="radius">自身攻击范围</param>
    /// <param name="target">目标位置</param>
    /// <param name="targetRadius">目标半径</param>
    /// <param name="angle">角度</param>
    /// <returns></returns>
    public static bool IsInCircle(Vector3 pos, Vector3 direction, float radius, Vector3 target, float targetRadius, float angle = 90)
    {

        // Passes when d² ≤ radius² + targetRadius²: with radius 3, targetRadius 4 and distance 5,
        // 25 − 16 = 9 is not above 9, so the target is in range.
        if ((target - pos).sqrMagnitude - targetRadius * targetRadius > radius * radius)
        {
            return false;
        }

        // Vector3.Angle is unsigned (0 to 180), so the test is symmetric about direction; the 0.51
        // factor widens the half-angle slightly, so 90 gives a limit of 45.9 degrees.
        return Vector3.Angle(target - pos, direction) < angle * 0.51f;
    }
    /// <summary>
    /// 圆扇形区域是否命中目标
    /// </summary>
    /// <param name="pos">起始位置</param>
    /// <param name="direction">自身朝向</param>
    /// <param name="radius">自身攻击范围</param>
    /// <param name="target">目标位置</param>
    /// <param name="targetRadius">目标半径</param>
    /// <param name="angle">角度</param>
    /// <returns></returns>
    public static bool IsInCircle(Vector3 pos, Vector3 direction, float radius, Transform target, float targetRadius, float angle = 90)
    {
        // Same test as the Vector3 overload, reading the target's world position.
        if ((target.position - pos).sqrMagnitude - targetRadius * targetRadius > radius * radius)
        {
            return false;
        }

        return Vector3.Angle(target.position - pos, direction) < angle * 0.51f;
    }

    /// <summary>
    /// 是否在2D 圆内
    /// </summary>
    /// <param name="pos">攻击者位置</param>
    /// <param name="direction">攻击方向</param>
    /// <param name="radius">攻击半径</param>
    /// <param name="target">被攻击者位置</param>
    /// <param name="targetRadius">被攻击者半径</param>
    /// <returns></returns>
    public static bool IsInCircle2D(Vector3 pos, Vector3 direction, float radius, Vector3 target, float targetRadius, float angle = 90)
    {
        // Dropping y projects both points onto the ground plane, so height differences do not
        // affect the range or the angle.
        Vector2 p = new Vector2(pos.x, pos.z);
        Vector2 t = new Vector2(target.x, target.z);
        if ((t - p).sqrMagnitude - targetRadius * targetRadius > radius * radius)
        {
            return false;
        }

        // Uses the same 0.51 margin as the 3D sector test.
        return Vector2.Angle(t - p, new Vector2(direction.x, direction.z)) < angle * 0.51f;
    }
    //--------------------------------圆------------------------------//  
    /// <summary>
    /// 判断两圆中心距离
    /// </summary>
    /// <param name="centerPos">圆1中心</param>
    /// <param name="centenRadius">圆1半径</param>
    /// <param name="targetPos">圆2中心</param>
    /// <param name="targetRadius">圆2半径</param>
    /// <returns></returns>
    public static bool IsInCircle(Vector3 centerPos, float centenRadius, Vector3 targetPos, float targetRadius)
    {
        // Plain distance, so the test is d − targetRadius ≤ centenRadius, meaning the circles
        // touch or overlap: radii 2 and 1 at distance 3 give true.
        var dis = Vector3.Distance(centerPos, targetPos);

        float realDis = dis - targetRadius;

        return centenRadius >= realDis;
    }

    /// <summary>
    /// 判断两圆中心距离
    /// </summary>
    /// <param name="centerPos">圆1中心</param>
    /// <param name="centenRadius">圆1半径</param>
    /// <param name="targetPos">圆2中心</param>
    /// <param name="targetRadius">圆2半径</param>
    /// <returns></returns>
    public static bool IsInCircle2D(Vector3 centerPos, float centenRadius, Vector3 targetPos, float targetRadius)
    {
        // Same test on the x–z plane, ignoring y.
        Vector2 center = new Vector2(centerPos.x, centerPos.z);
        Vector2 target = new Vector2(targetPos.x, targetPos.z);
        var dis = Vector2.Distance(center, target);

        float realDis = dis - targetRadius;

        return centenRadius >= realDis;
    }

    //--------------------------------矩形------------------------------//  
    /// <summary>
    /// 求出矩形底部两个坐标 （顺时针）
    /// </summary>
    /// <param name="forward">方向</param>
    /// <param name="vecDist">距离</param>
    /// <param name="rotationAngle">角度</param>
    /// <returns></returns>
    public static Vector3[] GetLRBottomVector(Vector3 forward, float vecDist, float rotationAngle)
    {
        Vector3 tForward = forward;

        // Positive angles about up turn clockwise when seen from above, so index 0 (−angle) is the
        // left offset and index 1 (+angle) the right: forward (0,0,1), distance 1 and angle 90
        // give (−1,0,0) and (1,0,0).
        Vector3 LBottomVec3 = Quaternion.AngleAxis(-rotationAngle, Vector3.up) * (tForward * vecDist);
        Vector3 RBottomVec3 = Quaternion.AngleAxis(rotationAngle, Vector3.up) * (tForward * vecDist);

        // The results are offsets, not positions; callers add a base point, and forward's length
        // scales them along with vecDist.
        Vector3[] vec = new Vector3[2];
        vec[0] = LBottomVec3;
        vec[1] = RBottomVec3;

        return vec;
    }

    /// <summary>
    /// 求出 矩形顶点 （顺时针）
    /// </summary>
    /// <param name="centerPos"></param>
    /// <param name="forward"></param>
    /// <param name="lenght"></param>
    /// <param name="width"></param>
    /// <returns></returns>
    public static Vector3[] GetRectVertexVector(Vector3 centerPos, Vector3 forward, float lenght, float width)
    {
        // topPot is the far end of the rectangle's center line, length units along forward from
        // centerPos.
        Vector3 topPot = centerPos + forward * lenght;
        // Normalized reverse direction from the far end back toward centerPos, used to find the
        // far corners.
        Vector3 bottomForward = (centerPos - topPot).normalized;

        // width is a half-width: each side sits width away from the center line, so the rectangle
        // is 2 × width across.
        var leftright1 = GetLRBottomVector(forward, width, 90);
        var leftright2 = GetLRBottomVector(bottomForward, width, 90);

        Vector3[] rectVectex = new Vector3[4];

        Vector3 v1 = leftright1[0] + centerPos;
        Vector3 v2 = leftright1[1] + centerPos;
        // Rotating the reversed direction swaps sides: its index 1 points to the left of forward
        // and index 0 to the right, so v3 is the far-left corner and v4 the far-right corner.
        Vector3 v3 = leftright2[1] + topPot;
        Vector3 v4 = leftright2[0] + topPot;

        // Vertex order is near-left, near-right, far-right, far-left, and IsInRect relies on it.
        // For example, center at the origin, forward (0,0,1), length 4 and width 1 give (−1,0,0),
        // (1,0,0), (1,0,4), (−1,0,4).
        rectVectex[0] = v1;
        rectVectex[1] = v2;
        rectVectex[2] = v4;
        rectVectex[3] = v3;
        return rectVectex;

    }




    /// <summary>
    /// 矩形顶点求出矩形的边 （顺时针）
    /// </summary>
    /// <param name="rectVectex">长宽顶点vector数组</param>
    /// <returns></returns>
    public static Vector3[] GetRectBorder(Vector3[] rectVectex)
    {
        // Edge i runs from vertex i to vertex i+1, and the last edge wraps back to vertex 0; the
        // array needs at least four vertices.
        Vector3 v1 = rectVectex[1] - rectVectex[0];
        Vector3 v2 = rectVectex[2] - rectVectex[1];
        Vector3 v3 = rectVectex[3] - rectVectex[2];
        Vector3 v4 = rectVectex[0] - rectVectex[3];

        Vector3[] border = new Vector3[4];
        border[0] = v1;
        border[1] = v2;
        border[2] = v3;
        border[3] = v4;

        return border;
    }


    /// <summary>
    /// 判断是否在矩形内 （顺时针）
    /// </summary>
    /// <param name="centerPos">中心点位置</param>
    /// <param name="forward">朝向</param>
    /// <param name="targetPos">目标位置</param>
    /// <param name="length">长</param>
    /// <param name="width">宽</param>
    /// <returns></returns>
    public static bool IsInRect(Vector3 centerPos, Vector3 forward, Vector3 targetPos, float length, float width)
    {
        // Builds the corners and edges on every call; the overload that takes vertices avoids this
        // when the same rectangle is tested often.
        var rectVectex = GetRectVertexVector(centerPos, forward, length, width);
        var border = GetRectBorder(rectVectex);
        // Each value is the y component of edge × (target − edge start), which is edge.z·rel.x −
        // edge.x·rel.z and tells which side of that edge the target lies on.
        float d1 = Vector3.Cross(border[0], targetPos - rectVectex[0]).y;
        float d2 = Vector3.Cross(border[1], targetPos - rectVectex[1]).y;
        float d3 = Vector3.Cross(border[2], targetPos - rectVectex[2]).y;
        float d4 = Vector3.Cross(border[3], targetPos - rectVectex[3]).y;


        // Inside means all four values are strictly negative, so points on an edge give 0 and
        // count as outside. With the example corners and target (0,0,2), every value is −4, so the
        // result is true.
        if (d1 < 0 && d2 < 0 && d3 < 0 && d4 < 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断是否在矩形内 （顺时针）
    /// </summary>
    /// <param name="rectVectex">矩形顶点</param>
    /// <param name="targetPos">目标位置</param>
    /// <returns></returns>
    public static bool IsInRect(Vector3[] rectVectex, Vector3 targetPos)
    {
        // The vertices must follow the order GetRectVertexVector produces; with the opposite
        // winding the signs flip and inside points are rejected.
        var border = GetRectBorder(rectVectex);
        float d1 = Vector3.Cross(border[0], targetPos - rectVectex[0]).y;
        float d2 = Vector3.Cross(border[1], targetPos - rectVectex[1]).y;
        float d3 = Vector3.Cross(border[2], targetPos - rectVectex[2]).y;
        float d4 = Vector3.Cross(border[3], targetPos - rectVectex[3]).y;


        if (d1 < 0 && d2 < 0 && d3 < 0 && d4 < 0)
        {
            return true;
        }
        return false;
    }



    //--------------------------------角------------------------------// 
    /// <summary>
    /// 圆形区域是否命中目标
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="radius"></param>
    /// <param name="targetPos"></param>
    /// <param name="targetRadius"></param>
    /// <returns></returns>
    public static bool IsCircleIntersect(Vector3 pos, float radius, Vector3 targetPos, float targetRadius)
    {
        // True when squared distance ≤ radius² + targetRadius²; for radius 3 and targetRadius 4
        // the reach is 5.
        if ((targetPos - pos).sqrMagnitude - targetRadius * targetRadius > radius * radius)
        {
            return false;
        }
        return true;
    }


    /// <summary>
	/// 是否在线左侧
	/// </summary>
	/// <param name="sourcePos"></param>
	/// <param name="direction"></param>
	/// <param name="targetPos"></param>
	/// <returns></returns>
	public static bool IsLeft(Vector3 sourcePos, Vector3 direction, Vector3 targetPos)
    {
        // A non-positive cross y means left: with direction (0,0,1), a target at (−1,0,0) relative
        // to sourcePos gives −1 and is left, while (1,0,0) gives 1 and is right; points on the
        // line count as left.
        bool isLeft = Vector3.Cross(direction, targetPos - sourcePos).y <= 0;
        return isLeft;
    }

    /// <summary>
	/// 是否在线左侧
	/// </summary>
	/// <param name="direction"></param>
	/// <param name="targetPos"></param>
	/// <returns></returns>
	public static bool IsLeft(Vector3 direction, Vector3 targetPos)
    {
        // targetPos is taken as already relative to the line's start.
        bool isLeft = Vector3.Cross(direction, targetPos).y <= 0;
        return isLeft;
    }

    /// <summary>
    /// 指定位置的扇形区域是否命中目标
    /// </summary>
    /// <param name="pos">中心位置</param>
    /// <param name="radius">扇形半径</param>
    /// <param name="direction">扇形朝向</param>
    /// <param name="targetPos">目标位置</param>
    /// <param name="targetRadius">目标半径</param>
    /// <param name="angle">扇形角度</param>
    /// <returns></returns>
    public static bool IsAngleIntersect(Vector3 pos, float radius, Vector3 direction, Vector3 targetPos, float targetRadius, float angle = 45)
    {
        //相交 并 在 扇形角度 内
        if (IsCircleIntersect(pos, radius, targetPos, targetRadius))
        {
            // Uses half of angle with no extra margin, unlike the 0.51 factor in IsInCircle; 45
            // admits targets within 22.5 degrees of direction.
            return Vector3.Angle(targetPos - pos, direction) < angle * 0.5f;
        }

        return false;
    }

    /// <summary>
    /// None is −1 and A45 through A360 follow as 0 to 7; IsObjectInDirection assigns the eight
    /// slices clockwise from forward, with A45 front-right and A360 front-left.
    /// </summary>
    public enum AreaDirection
    {
        None = -1,
        A45,
        A90,
        A135,
        A180,
        A225,
        A270,
        A315,
        A360
    }


    /// <summary>
    /// 查询目标在指定位置的8个方向
    /// 以source为原点 4个方向 前后左右
    /// 结合30度以外夹角向左向右检测
    /// </summary>
    /// <param name="source">指定位置</param>
    /// <param name="sourceRadius">指定位置半径</param>
    /// <param name="targetPos">目标位置</param>
    /// <param name="targetRadius">目标半径</param>
    /// <returns></returns>
    public static AreaDirection IsObjectInDirection(Transform source, float sourceRadius, Vector3 targetPos, float targetRadius)
    {
        // Sectors are tried in the order forward, right, back, left, each 45 degrees wide (22.5
        // either side), and the first hit wins; IsLeft then splits each sector into its two
        // halves.
        if (MathTool.IsAngleIntersect(source.position, sourceRadius, source.forward, targetPos, targetRadius, 45))
        {
            if (MathTool.IsLeft(source.position, source.forward, targetPos))
            {
                return AreaDirection.A360;
            }
            else
            {
                return AreaDirection.A45;
            }
        }

        // Left of the right axis is its forward half, which gives A90; the back half gives A135.
        if (MathTool.IsAngleIntersect(source.position, sourceRadius, source.right, targetPos, targetRadius, 45))
        {
            if (MathTool.IsLeft(source.position, source.right, targetPos))
            {
                return AreaDirection.A90;
            }
            else
            {
                return AreaDirection.A135;
            }
        }


        // Left of the back axis is toward the source's right, which gives A180; the other half
        // gives A225.
        if (MathTool.IsAngleIntersect(source.position, sourceRadius, -source.forward, targetPos, targetRadius, 45))
        {
            if (MathTool.IsLeft(source.position, -source.forward, targetPos))
            {
                return AreaDirection.A180;
            }
            else
            {
                return AreaDirection.A225;
            }
        }

        // Left of the left axis is its back half, which gives A270; the front half gives A315.
        if (MathTool.IsAngleIntersect(source.position, sourceRadius, -source.right, targetPos, targetRadius, 45))
        {
            if (MathTool.IsLeft(source.position, -source.right, targetPos))
            {
                return AreaDirection.A270;
            }
            else
            {
                return AreaDirection.A315;
            }
        }

        // Reached when the target is out of range or lies in the gaps around the diagonals,
        // between 22.5 and 67.5 degrees off each axis.
        return AreaDirection.None;
    }


    /// <summary>
    /// 围绕中心点坐标进行以Y轴为轴的旋转，得出坐标所旋转后的坐标
    /// </summary>
    /// <param name="origin">初始坐标</param>
    /// <param name="center">中心坐标</param>
    /// <param name="axis">轴向</param>
    /// <param name="angle">角度</param>
    /// <returns>旋转后所得坐标</returns>
    public static Vector3 V3RotateAround(Vector3 origin, Vector3 center, Vector3 axis, float angle)
    {
        // angle is in degrees and any axis works: rotating (1,0,0) about center (0,0,0) by 90
        // around up gives (0,0,−1).
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        Vector3 v = origin - center;
        v = q * v;
        return center + v;
    }

    /// <summary>
    /// 求三个点之间的夹角（角度）
    /// </summary>
    /// <param name="origin">以这个点为位置原点</param>
    /// <param name="target1"></param>
    /// <param name="target2"></param>
    /// <returns>返回target1在前，target2在后的夹角</returns>
    public static float V3Angle(Vector3 origin, Vector3 target1, Vector3 target2)
    {
        Vector3 a = target1 - origin;
        Vector3 b = target2 - origin;
        // Vector3.Angle is unsigned, so the result lies in 0 to 180 and stays the same if target1
        // and target2 are swapped.
        return Vector3.Angle(a, b);
    }

    /// <summary>
    /// 判断点的z值是否在线段的z范围内
    /// </summary>
    /// <param name="source">线段起点</param>
    /// <param name="end">线段终点</param>
    /// <param name="dot">点的位置</param>
    /// <returns>点的z值在线段起点和终点的z值之间返回true</returns>
    public static bool IsDotMiddle(Vector3 source, Vector3 end, Vector3 dot)
    {
        // The product is positive only when dot.z lies strictly between the two z values, in
        // either order: with z values 1 and 5, dot.z 3 gives 2 × 2 = 4 and true, while an endpoint
        // gives 0 and false.
        return (dot.z - source.z) * (end.z - dot.z) > 0;
    }

    /// <summary>
    /// 获取指定方向的位置
    /// </summary>
    /// <param name="center"></param>
    /// <param name="forward"></param>
    /// <param name="targetDir"></param>
    /// <param name="offset"></param>
    /// <returns></returns>
    public static Vector3 GetDirectionPos(Vector3 center, Vector3 forward, TargetDirection targetDir, float offset)
    {
        Vector3 targetPos = Vector3.zero;
        if (targetDir == TargetDirection.Forward)
        {
            targetPos = center + forward * offset;
        }
        else if (targetDir == TargetDirection.Back)
        {
            targetPos = center - forward * offset;
        }
        else if (targetDir == TargetDirection.Right)
        {
            // Right is forward turned +90 degrees about up, and Left subtracts that same vector;
            // the diagonals use ±45 and ±135 degrees, with negative angles leaning left.
            Vector3 dir = Quaternion.AngleAxis(90, Vector3.up) * forward;
            targetPos = center + dir * offset;
        }
        else if (targetDir == TargetDirection.Left)
        {
            Vector3 dir = Quaternion.AngleAxis(90, Vector3.up) * forward;
            targetPos = center - dir * offset;
        }
        else if (targetDir == TargetDirection.LeftForward)
        {
            Vector3 dir = Quaternion.AngleAxis(-45, Vector3.up) * forward;
            targetPos = center + dir * offset;
        }
        else if (targetDir == TargetDirection.RightForward)
        {
            Vector3 dir = Quaternion.AngleAxis(45, Vector3.up) * forward;
            targetPos = center + dir * offset;
        }
        else if (targetDir == TargetDirection.LeftBack)
        {
            Vector3 dir = Quaternion.AngleAxis(-135, Vector3.up) * forward;
            targetPos = center + dir * offset;
        }
        else if (targetDir == TargetDirection.RightBack)
        {
            Vector3 dir = Quaternion.AngleAxis(135, Vector3.up) * forward;
            targetPos = center + dir * offset;
        }
        else if (targetDir == TargetDirection.None)
        {
            targetPos = center;
        }
        else
        {
            targetPos = center;
        }

        // Every branch, including None and unmatched values, is rounded to 4 decimals with
        // midpoints to even; the distance from center is offset times forward's length.
        targetPos = FloatTool.RoundVector3(targetPos, 4);
        return targetPos;
    }


    /// <summary>
    /// 展开层layout
    /// </summary>
    /// <param name="posCount"></param>
    /// <param name="offset"></param>
    /// <param name="baseTransPoint"></param>
    /// <param name="forward"></param>
    /// <returns></returns>
    public static System.Collections.Generic.List<Vector3> PositionLayout(int posCount,
        float offset,
        Vector3 baseTransPoint,
        Vector3 forward)
    {
        // Counts 1 to 7 have fixed patterns around baseTransPoint, and the list order is part of
        // the result; any other count falls through to the loop at the end.
        System.Collections.Generic.List<Vector3> worldPos = new System.Collections.Generic.List<Vector3>();
        Vector3 targetPos;
        if (posCount == 1)
        {
            targetPos = baseTransPoint;
            worldPos.Add(targetPos);
        }
        else if (posCount == 2)
        {
            // Two points flank the base on the left–right axis, right first.
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Right, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Left, offset);
            worldPos.Add(targetPos);
        }
        else if (posCount == 3)
        {
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Forward, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Right, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Left, offset);
            worldPos.Add(targetPos);
        }
        else if (posCount == 4)
        {
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Forward, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Right, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Left, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Back, offset);
            worldPos.Add(targetPos);
        }
        else if (posCount == 5)
        {
            targetPos = baseTransPoint;
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Forward, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Right, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Left, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Back, offset);
            worldPos.Add(targetPos);
        }
        else if (posCount == 6)
        {
            // Six points leave out left and right: forward, back and the four diagonals, all at
            // distance offset.
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Forward, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Back, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.LeftForward, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.RightForward, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.LeftBack, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.RightBack, offset);
            worldPos.Add(targetPos);
        }
        else if (posCount == 7)
        {
            // Seven is the six-point ring with the base point itself first.
            targetPos = baseTransPoint;
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Forward, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.Back, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.LeftForward, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.RightForward, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.LeftBack, offset);
            worldPos.Add(targetPos);
            targetPos = GetDirectionPos(baseTransPoint, forward, TargetDirection.RightBack, offset);
            worldPos.Add(targetPos);
        }
        else
        {
            // Counts above 7 stack every point on baseTransPoint; 0 or negative counts skip the
            // loop and return an empty list.
            for (var i = 0; i < posCount; i++)
            {
                worldPos.Add(baseTransPoint);
            }
        }
        return worldPos;
    }

    /// <summary>
    /// 对象距离是否小于某个值（通过碰撞半径计算)
    /// </summary>
    /// <param name="distance"></param>
    /// <param name="source"></param>
    /// <param name="sourceRadius"></param>
    /// <param name="target"></param>
    /// <param name="targetRadius"></param>
    public static bool TransfromEnterDistance(float distance, Transform source, float sourceRadius, Transform target, float targetRadius)
    {
        float dist = Vector3.Distance(source.position, target.position);
        // Compares the gap between the two surfaces: centers 10 apart with radii 2 and 3 leave a
        // gap of 5, which passes for distance 5.
        if ((dist - sourceRadius - targetRadius) <= distance)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 对象距离是否小于某个值（通过碰撞半径计算)
    /// </summary>
    /// <param name="distance"></param>
    /// <param name="source"></param>
    /// <param name="sourceRadius"></param>
    /// <param name="target"></param>
    /// <param name="targetRadius"></param>
    public static bool TransfromEnterDistance2D(float distance, Transform source, float sourceRadius, Transform target, float targetRadius)
    {
        // Same gap test on the x–z plane, ignoring y.
        Vector2 p1 = new Vector2(source.position.x, source.position.z);
        Vector2 p2 = new Vector2(target.position.x, target.position.z);
        float dist = Vector2.Distance(p1, p2);
        if ((dist - sourceRadius - targetRadius) <= distance)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 对象距离是否小于某个值（通过碰撞半径计算)
    /// </summary>
    /// <param name="distance"></param>
    /// <param name="source"></param>
    /// <param name="sourceRadius"></param>
    /// <param name="target"></param>
    /// <param name="targetRadius"></param>
    public static bool TransfromEnterDistance2D(float distance, Vector3 source, float sourceRadius, Vector3 target, float targetRadius)
    {
        Vector2 p1 = new Vector2(source.x, source.z);
        Vector2 p2 = new Vector2(target.x, target.z);
        float dist = Vector2.Distance(p1, p2);
        if ((dist - sourceRadius - targetRadius) <= distance)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 放大缩小粒子
    /// </summary>
    /// <param name="go"></param>
    /// <param name="scale"></param>
    public static void ScalePartical(GameObject go, float scale)
    {
        if (go == null)
        {
            return;
        }
        // Collects the systems on go and its active children; inactive ones are not scaled.
        var psArr = go.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < psArr.Length; i++)
        {
            // MainModule and MinMaxCurve are structs, so each curve is copied, changed and
            // assigned back, and assigning through the module is what updates the system.
            var psMain = psArr[i].main;
            var speedCurve = psMain.startSpeed;
            // Only each curve's constant field is multiplied, so start speed, start size and
            // gravity modifier all change by the same scale.
            speedCurve.constant = speedCurve.constant * scale;
            psMain.startSpeed = speedCurve;
            var sizeCurve = psMain.startSize;
            sizeCurve.constant = sizeCurve.constant * scale;
            psMain.startSize = sizeCurve;
            var gravityModifierCurve = psMain.gravityModifier;
            gravityModifierCurve.constant = gravityModifierCurve.constant * scale;
            psMain.gravityModifier = gravityModifierCurve;

        }

    }

    //方向
    public enum TargetDirection : int
    {
        /// <summary>
        /// None is 0, so an unset TargetDirection makes GetDirectionPos return the rounded center.
        /// </summary>
        None,
        Forward,     // 前
        Back,        // 后
        Left,        // 左
        Right,        //右
        LeftForward,   // 左前 
        RightForward,// 右前 
        LeftBack,    //左后
        RightBack,        //右后
    }
}
