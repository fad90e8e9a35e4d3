/*
 * Draws a filled hexagon whose six corners are pushed out by values keyed 1 to 6, in the style of
 * a stat chart. Draw reloads the unit hexagon corners, scales each corner by its value and passes
 * them to DrawPlane. DrawPlane builds triangles, UVs and the renderer's sorting settings. It needs
 * a MeshFilter and a MeshRenderer on the same object.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 使用网格根据数值绘制六边形图形
/// </summary>
public class ShapeRender : MonoBehaviour
{
    Mesh planeDraw_mesh;
    MeshRenderer planeMeshRender;

    Vector3[] pointArray = new Vector3[6];

    public uint sectorPointAmount = 20;

    private void Init()
    {
        planeDraw_mesh = GetComponent<MeshFilter>().mesh;
        planeMeshRender = GetComponent<MeshRenderer>();
        InitPointArray();
    }

    private void InitPointArray()
    {
        // These are corners at radius 1, starting top-left and going clockwise. The value 0.866 is
        // the height of a unit hexagon's upper and lower corners.
        pointArray[0] = new Vector3(-0.5f, 0.866f, 0);
        pointArray[1] = new Vector3(0.5f, 0.866f, 0);
        pointArray[2] = new Vector3(1, 0, 0);
        pointArray[3] = new Vector3(0.5f, -0.866f, 0);
        pointArray[4] = new Vector3(-0.5f, -0.866f, 0);
        pointArray[5] = new Vector3(-1, 0, 0);
    }

    /// <summary>
    /// 根据传入的数值画图
    /// </summary>
    /// <param name="dic"></param>
    public void Draw(Dictionary<byte, int> dic)
    {
        // Reloading the unit corners on every call keeps scale factors from compounding across
        // repeated Draw calls.
        Init();
        //赋值
        for(int i = 0; i < pointArray.Length; i++)
        {
            byte index = (byte)(i + 1);
            if (dic.ContainsKey(index))
            {
                // A value of 0 scales to radius 21, 100 to radius 100, and 50 to 60.5. A missing
                // key gives the same minimum of 21.
                pointArray[i] *= dic[index] / 100f * 79f + 21f;
            }
            else
            {
                pointArray[i] *= 21f;
            }    
        }
        DrawPlane(pointArray);
    }

    /// <summary>
    /// 根据顶点绘制网格图
    /// </summary>
    /// <param name="vertices"></param>
    private void DrawPlane(Vector3[] vertices)
    {
        // 获取三角形序列
        int triangleCount = vertices.Length - 2;
        int[] triangles = new int[triangleCount * 3];
        int left = 0;
        int right = vertices.Length - 1;

        // The loop zigzags between both ends of the corner list. For six corners it yields the
        // triangles 0-1-5, 1-4-5, 1-2-4 and 2-3-4.
        for (int i = 1; i <= triangleCount; i++)
        {
            if (i % 2 == 1)
            {
                triangles[i * 3 - 3] = left++;
                triangles[i * 3 - 2] = left;
                triangles[i * 3 - 1] = right;
            }
            else
            {
                triangles[i * 3 - 1] = right--;
                triangles[i * 3 - 2] = right;
                triangles[i * 3 - 3] = left;
            }
        }
        // Vertices are assigned before triangles so every triangle index already refers to an
        // existing vertex.
        planeDraw_mesh.vertices = vertices;
        planeDraw_mesh.triangles = triangles;

        //uv
        Vector2[] uvs = new Vector2[planeDraw_mesh.vertices.Length];
        float stepX = 1f / sectorPointAmount;
        // The first half of the vertices get v=0 and the second half v=1, with u stepping by
        // 1/sectorPointAmount. With the default of 20 this gives u values of 0, 0.05 and 0.1.
        for (int i = 0; i < uvs.Length / 2; i++)
        {
            uvs[i] = new Vector2(i * stepX, 0);
        }
        for (int i = uvs.Length / 2; i < uvs.Length; i++)
        {
            uvs[i] = new Vector2((i - uvs.Length / 2) * stepX, 1);
        }
        planeDraw_mesh.uv = uvs;


        planeMeshRender.sortingLayerName = "UI";
        planeMeshRender.sortingOrder = 5;
    }
}
