/*
 * A Text whose mesh is rebuilt so glyphs run as a vertical column. After Text fills the vertex
 * stream, each glyph quad has its centre moved by a fixed rotation while its own width and height
 * stay the same, so glyphs stay upright but change position. ExecuteInEditMode makes the same
 * layout show in the editor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class VerticalText : Text
{
    protected override void OnPopulateMesh(VertexHelper toFill)
    {

        if (toFill == null)
        {
            return;
        }


        base.OnPopulateMesh(toFill);

        List<UIVertex> vertList = new List<UIVertex>();
        toFill.GetUIVertexStream(vertList);

        UIVertex[] vert = vertList.ToArray();
        // Steps six vertices at a time, which is one glyph quad as two triangles in the stream
        // from GetUIVertexStream.
        for (int i = 0; i < vert.Length; i += 6)
        {
            // Half sizes: vertices 1 to 2 span the quad's height, and vertices 0 to 1 span its
            // width.
            float h = Mathf.Abs((vert[i + 1].position.y - vert[i + 2].position.y)) * 0.5f;
            float w = Mathf.Abs((vert[i + 1].position.x - vert[i + 0].position.x)) * 0.5f;

            // Vertices 0 and 2 are opposite corners, so their mean is the quad centre.
            Vector3 middle = (vert[i + 0].position + vert[i + 2].position) / 2;

            // m1 turns 90 degrees about z, mapping (x, y) to (-y, x) up to rounding.
            float rad1 = Mathf.PI * 0.5f;
            Matrix4x4 m1 = new Matrix4x4();
            m1.SetRow(0, new Vector4(Mathf.Cos(rad1), -Mathf.Sin(rad1), 0, 0));
            m1.SetRow(1, new Vector4(Mathf.Sin(rad1), Mathf.Cos(rad1), 0, 0));
            m1.SetRow(2, new Vector4(0, 0, 1, 0));
            m1.SetRow(3, new Vector4(0, 0, 0, 1));

            // m2 turns 180 degrees about y, negating x and z.
            float rad2 = Mathf.PI * (-1.0f);
            Matrix4x4 m2 = new Matrix4x4();
            m2.SetRow(0, new Vector4(Mathf.Cos(rad2), 0, Mathf.Sin(rad2), 0));
            m2.SetRow(1, new Vector4(0, 1, 0, 0));
            m2.SetRow(2, new Vector4(-Mathf.Sin(rad2), 0, Mathf.Cos(rad2), 0));
            m2.SetRow(3, new Vector4(0, 0, 0, 1));

            float rad3 = Mathf.PI * (-1.0f);
            Matrix4x4 m3 = new Matrix4x4();
            m3.SetRow(0, new Vector4(1, 0, 0, 0));
            m3.SetRow(1, new Vector4(0, Mathf.Cos(rad3), -Mathf.Sin(rad3), 0));
            m3.SetRow(2, new Vector4(0, Mathf.Sin(rad3), Mathf.Cos(rad3), 0));
            m3.SetRow(3, new Vector4(0, 0, 0, 1));

            // (m1 * m2) maps (x, y, z) to (-y, -x, -z). For example, a centre at (10, 0, 0) ends
            // near (0, -10, 0), so glyphs further along a line sit lower.
            middle = (m1 * m2).MultiplyVector(middle);

            // Corners are rebuilt around the new centre in top-left, top-right, bottom-right,
            // bottom-right, bottom-left, top-left order, matching the source quad; UVs and colours
            // stay as they were.
            vert[i + 0].position = middle + new Vector3(-w, h, 0);
            vert[i + 1].position = middle + new Vector3(w, h, 0);
            vert[i + 2].position = middle + new Vector3(w, -h, 0);
            vert[i + 3].position = middle + new Vector3(w, -h, 0);
            vert[i + 4].position = middle + new Vector3(-w, -h, 0);
            vert[i + 5].position = middle + new Vector3(-w, h, 0);

            // UIVertex is a struct, so the edited copies in vert have to be written back into
            // vertList.
            vertList[i + 0] = vert[i + 0];
            vertList[i + 1] = vert[i + 1];
            vertList[i + 2] = vert[i + 2];
            vertList[i + 3] = vert[i + 3];
            vertList[i + 4] = vert[i + 4];
            vertList[i + 5] = vert[i + 5];
        }

        // The list is a triangle stream, so it goes back in through AddUIVertexTriangleStream
        // after the helper is cleared.
        toFill.Clear();
        toFill.AddUIVertexTriangleStream(vertList);
    }
}
