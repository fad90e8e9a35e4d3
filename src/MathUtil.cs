/*
 * Static geometry helpers for the X-Z plane, taking y as height. They rotate a point about a
 * centre, offset a point onto a circle, and intersect two lines given as point pairs or as points
 * with directions. Results of the rotation and intersection methods always have y set to 0.
 */
using UnityEngine;

public class MathUtil
{
	/// <summary>
    /// 将一个点笛卡尔坐标系绕一个中心点逆时针旋转一定角度后的坐标
    /// </summary>
    /// <param name="center">中心点</param>
    /// <param name="point">指定点</param>
    /// <param name="angle">角度</param>
    /// <returns></returns>
    public static Vector3 PointRotate(Vector3 center, Vector3 point, float angle)
    {
        //CEC旋转方向，逆时针
        float angle2 = - angle * Mathf.PI / 180f;

        // The angle is negated and put into the mirrored formula, which gives a counterclockwise
        // turn. For a centre at the origin, point (1,0,0) and 90 degrees, angle2 is -π/2, giving
        // nx 0 and ny 1, so the result is (0,0,1).
        float nx = (point.x - center.x) * Mathf.Cos(angle2) +
             (point.z - center.z) * Mathf.Sin(angle2) + center.x;
        float ny = (point.z - center.z) * Mathf.Cos(angle2) -
            (point.x - center.x) * Mathf.Sin(angle2) + center.z;
        return new Vector3(nx, 0, ny);
    }

    /// <summary>
    /// 获取一个点绕开一个圆心后得到的圆上的点
    /// </summary>
    /// <param name="position"></param>
    /// <param name="radius"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    public static Vector3 GetPointOnCircle(Vector3 position, float radius, float angle)
    {
        // Angle 0 with radius 2 moves the point by +2 on x; angle 90 moves it by +2 on z. The y
        // value is kept.
        position.x = position.x + Mathf.Cos(angle*Mathf.Deg2Rad)*radius;
        position.z = position.z + Mathf.Sin(angle*Mathf.Deg2Rad)*radius;
        return position;
    }

    /// <summary>
    /// 两点加向量确定两条直线的交点坐标
    /// </summary>
    /// <param name="point1">第一点</param>
    /// <param name="vector1">第一点向量</param>
    /// <param name="point2">第二点</param>
    /// <param name="vector2">第二点向量</param>
    /// <returns></returns>
    public static Vector3 GetIntersectionV(Vector3 point1, Vector3 vector1, Vector3 point2, Vector3 vector2)
    {
        // Adds each direction to its point to get a second point on each line. These two points
        // are then passed as the ends of the two lines.
        Vector3 LineFristStar = point1 + vector1;
        Vector3 LineFristEnd = point2 + vector2;

        return GetIntersection(point1, LineFristStar, point2, LineFristEnd);

    }


    /// <summary>
    /// 获得两条直线的交点坐标
    /// </summary>
    /// <param name="lineFirstStar">第一条直线起点坐标</param>
    /// <param name="lineFirstEnd">第一条直线终点坐标</param>
    /// <param name="lineSecondStar">第二条直线起点坐标</param>
    /// <param name="lineSecondEnd">第二条直线终点坐标</param>
    /// <returns></returns>
    public static Vector3 GetIntersection(Vector3 lineFirstStar, Vector3 lineFirstEnd, Vector3 lineSecondStar, Vector3 lineSecondEnd)
    {
        float lineFirstKα = 0;//目标线段一斜率  
        float lineSecondKα = 0;//目标线段二斜率  
        // Bit 1 marks the first line as non-vertical and bit 2 marks the second, so the switch can
        // only see 0 to 3.
        int slopeMask = 0;
        if (lineFirstStar.x != lineFirstEnd.x) //判断第一条线斜率是否存在  
        {
            lineFirstKα = (lineFirstEnd.z - lineFirstStar.z) / (lineFirstEnd.x - lineFirstStar.x);//斜率存在  
            slopeMask |= 1;
        }

        if (lineSecondStar.x != lineSecondEnd.x)  //判断第二条线斜率是否存在  
        {
            lineSecondKα = (lineSecondEnd.z - lineSecondStar.z) / (lineSecondEnd.x - lineSecondStar.x);//斜率存在  
            slopeMask |= 2;
        }
        switch (slopeMask)//因为当两条线斜率都不存在时两线不会相交所以引出一下四种情况  
        {
            // When both lines are vertical they are parallel or identical and Vector3.zero is
            // returned; a real crossing at the origin returns the same value.
            case 0:
                if (lineFirstStar.x == lineSecondStar.x)//两直线垂直x轴并且X坐标相同 ，两直线重合  
                {
                    return Vector3.zero;
                }
                else//直线垂直X轴，两直线平行  
                {
                    return Vector3.zero;
                }
            // Only the second line is vertical, so x is its x and z comes from the first line's
            // equation. With the first line of slope 1 through the origin and the second at x = 3,
            // this gives (3,0,3).
            case 1://第二条线斜率为无穷大  
                {

                    float x = lineSecondStar.x;
                    float y = (lineFirstStar.x - x) * -lineFirstKα + lineFirstStar.z;//带入直线1方程得到一个坐标；  
                    return new Vector3(x, 0, y);
                }
            case 2:
                {
                    //第一条直线斜率没有  
                    float x = lineFirstStar.x;
                    float y = (lineSecondStar.x - x) * -lineSecondKα + lineSecondStar.z;
                    return new Vector3(x, 0, y);
                }
            case 3://两条直线斜率都存在，根据线性方程求交点坐标  
                {
                    // Equal slopes mean parallel lines, which also return Vector3.zero; this check
                    // also prevents dividing by zero below.
                    if (lineFirstKα == lineSecondKα)
                    {
                        return Vector3.zero;
                    }
                    // The two line equations are solved together. For slope 1 through (0,0,0) and
                    // slope -1 through (0,0,2), x is 2/2 = 1 and z is 1, so the result is (1,0,1).
                    float x = (lineFirstKα * lineFirstStar.x - lineSecondKα * lineSecondStar.x - lineFirstStar.z + lineSecondStar.z) / (lineFirstKα - lineSecondKα);
                    float y = lineFirstKα * x - lineFirstKα * lineFirstStar.x + lineFirstStar.z;
                    return new Vector3(x, 0, y);//交点坐标  
                }
            default:
                return Vector3.zero;
        }

    }
}
