/*
 * Sorts shape objects into lists by Layer and, once accumulated time reaches
 * TimeManager.FixedTime, tests every layer 0 object against every layer 1 object of a different
 * group, calling OnIntersect on both when they overlap. Layer 0 shapes are treated as Rect2D, and
 * IsIntersect dispatches on the other shape: rectangle pairs by separating axes, circles by
 * clamping into the rectangle's frame, sectors by the rectangle's corners.
 */
using System.Collections.Generic;
using Game.Shape;
using UnityEngine;

public class IntersectDetector
{
    float stepTime = 0;
    List<List<IShape2DObj>> objList = new List<List<IShape2DObj>>();

    public void Update()
    {
        stepTime += TimeManager.DeltaTime;
        if(stepTime<TimeManager.FixedTime)
        {
            return;
        }
        // Reset to zero, so time beyond the step is dropped.
        stepTime = 0;
        // Only layers 0 and 1 are compared, and both must exist.
        if(objList.Count<2)
        {
            return;
        }
        for (int i = 0; i < objList[0].Count;i++)
        {
            IShape2DObj shape1 = objList[0][i];
            for (int j = 0; j < objList[1].Count;j++)
            {
                IShape2DObj shape2 = objList[1][j];
                if(shape2.Group == shape1.Group)
                {
                    continue;
                }
                // A layer 0 shape that is not a Rect2D makes this cast throw.
                if(IsIntersect((Rect2D)shape1.GetShape(),shape2.GetShape()))
                {
                    shape1.OnIntersect(shape2);
                    shape2.OnIntersect(shape1);
                }
            }
        }
    }

    public void AddObj(IShape2DObj obj)
    {
        // Adds empty lists until index Layer exists: Layer 2 on an empty detector creates three.
        while (objList.Count < obj.Layer+1)
        {
            objList.Add(new List<IShape2DObj>());
        }
        objList[obj.Layer].Add(obj);
    }

    public void RemoveObj(IShape2DObj obj)
    {
        if (objList.Count<obj.Layer+1)
        {
            UDebug.Log("Shape obj not exist!");
            return;
        }
        if (!objList[obj.Layer].Remove(obj))
        {
            UDebug.Log("Shape obj not exist!");
        }
    }

    public void Clear()
    {
        for (int i = 0; i < objList.Count;i++)
        {
            for (int j = 0; j < objList[i].Count;j++)
            {
                objList[i][j] = null;
            }
            objList[i].Clear();
        }
        objList.Clear();
    }

    public static bool IsIntersect(Rect2D rect1, IShape2D shape)
    {
        // Any other shape type counts as no hit.
        if(shape is Rect2D)
        {
            return IsIntersect(rect1, (Rect2D)shape);
        }
        else if(shape is Circle)
        {
            return IsIntersect(rect1, (Circle)shape);
        }
        else if(shape is Sector)
        {
            return IsIntersect(rect1, (Sector)shape);
        }
        return false;
    }

    /// <summary>
    /// 矩形相交检测
    /// </summary>
    static bool IsIntersect(Rect2D rect1, Rect2D rect2)
    {
        // 第一个矩形的两个轴向量
        Vector2 axis1 = (rect1.vertex[1] - rect1.vertex[0]).normalized;
        // Edges 0-1 and 0-3 run along the rectangle's width and length; opposite edges are
        // parallel, so two axes per rectangle cover all four.
        Vector2 axis2 = (rect1.vertex[3] - rect1.vertex[0]).normalized;

        // 根据第一个矩形的轴向量，将两个矩形的顶点投影到轴向量上
        Vector2 proj2 = GetProjectField(axis1, rect2.vertex);
        Vector2 proj1 = GetProjectField(axis1, rect1.vertex);
        // Projections are (min, max) intervals; [0,2] and [3,5], for example, leave a gap, which
        // proves the rectangles apart.
        if (proj2.y < proj1.x || proj2.x > proj1.y)
        {
            // 轴向量上有不重合部分，说明这两个矩形没有相交
            return false;
        }
        proj1 = GetProjectField(axis2, rect1.vertex);
        proj2 = GetProjectField(axis2, rect2.vertex);
        if (proj2.y < proj1.x || proj2.x > proj1.y)
        {
            return false;
        }

        // 第二个矩形的两个轴向量
        Vector2 axis3 = (rect2.vertex[1] - rect2.vertex[0]).normalized;
        Vector2 axis4 = (rect2.vertex[3] - rect2.vertex[0]).normalized;

        // 根据第二个矩形的轴向量，将两个矩形的顶点投影到轴向量上
        proj1 = GetProjectField(axis3, rect2.vertex);
        proj2 = GetProjectField(axis3, rect1.vertex);
        if (proj2.y < proj1.x || proj2.x > proj1.y)
        {
            // 轴向量上有不重合部分，说明这两个矩形没有相交
            return false;
        }
        proj1 = GetProjectField(axis4, rect1.vertex);
        proj2 = GetProjectField(axis4, rect2.vertex);
        if (proj2.y < proj1.x || proj2.x > proj1.y)
        {
            return false;
        }

        // 四个轴向量上都有重合部分，说明这两个矩形相交
        return true;
    }

    static bool IsIntersect(Rect2D rect, Circle circle)
    {
        // vertex0 minus vertex3 runs along the length and vertex0 minus vertex1 across the width;
        // CreateMatrix takes them as forward and right with the center as origin, so the inverse
        // puts the circle center in rectangle-local x (width) and z (length).
        Vector2 edge1 = rect.vertex[0] - rect.vertex[3];
        Vector3 axis1 = new Vector3(edge1.x, 0, edge1.y).normalized;
        Vector2 edge2 = rect.vertex[0] - rect.vertex[1];
        Vector3 axis2 = new Vector3(edge2.x, 0, edge2.y).normalized;
        Matrix4x4 matrix = CreateMatrix(axis1, Vector3.up, axis2,
            new Vector3(rect.center.x, 0, rect.center.y));
        Vector4 p = matrix.inverse * new Vector4(circle.center.x, 0, circle.center.y, 1);
        // Folding into the first quadrant by abs, subtracting half extents and clamping at zero
        // leaves the offset from the nearest rectangle point: width 2, length 4 and local center
        // (3,0) give (2,-2), clamped to (2,0), a hit when the radius is at least 2.
        Vector2 newCenter = new Vector2(Mathf.Abs(p.x), Mathf.Abs(p.z));
        Vector2 point = newCenter - new Vector2(rect.width / 2, rect.length / 2);
        point = new Vector2(Mathf.Max(point.x, 0), Mathf.Max(point.y, 0));
        if (Vector2.SqrMagnitude(point) <= circle.radius * circle.radius)
            return true;
        return false;
    }

    static bool IsIntersect(Rect2D rect, Sector sector)
    {
        for (int i = 0; i < 4;i++)
        {
            // A hit needs a corner within the radius whose direction lies within half the angle of
            // forward; the radius scales both sides equally, so this compares cosines: 90 degrees
            // allows 45, and a corner 30 degrees off gives 0.866 >= 0.707.
            Vector2 vec = rect.vertex[i] - sector.center;
            if (Vector2.SqrMagnitude(vec) > sector.radius * sector.radius)
            {
                continue;
            }
            float dot = Vector2.Dot(vec.normalized, sector.forward)
                * sector.radius;
            float angle = Mathf.Cos(sector.angle / 2 * Mathf.Deg2Rad)
                * sector.radius;
            if (dot >= angle)
            {
                return true;
            }
        }
        return false;
    }

    static Vector2 GetProjectField(Vector2 axis, Vector2[] rect)
    {
        // 获取顶点在轴向量上的投影，暂时应用于矩形检测
        float min = 0;
        float max = 0;
        // Dot products with the axis; since min never exceeds max, a value above max cannot be
        // below min, so else-if is enough.
        min = Vector2.Dot(rect[0], axis);
        max = min;
        for (int i = 1; i < 4; i++)
        {
            float val = Vector2.Dot(rect[i], axis);
            if (val > max)
            {
                max = val;
            }
            else if (val < min)
            {
                min = val;
            }
        }
        return new Vector2(min, max);
    }

    static Matrix4x4 CreateMatrix(Vector3 forward, Vector3 up, Vector3 right, Vector3 pos)
    {
        // Columns are right, up, forward and the translation, mapping local points to world space.
        return new Matrix4x4()
        {
            m00 = right.x,
            m10 = right.y,
            m20 = right.z,
            m30 = 0,
            m01 = up.x,
            m11 = up.y,
            m21 = up.z,
            m31 = 0,
            m02 = forward.x,
            m12 = forward.y,
            m22 = forward.z,
            m32 = 0,
            m03 = pos.x,
            m13 = pos.y,
            m23 = pos.z,
            m33 = 1,
        };
    }
}
