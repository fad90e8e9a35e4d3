/*
 * Warps a UI text mesh character by character, giving the text a perspective-like slant.
 * ModifyMesh splits the triangle stream into six-vertex character groups, builds each character's
 * four corners as NewPoint, then treats every character's left and right edges as Lines ordered
 * across the text. Each line's y is scaled by a factor blended from the left to the right scale
 * fields and its x by one blended from deep_L to deep_R. The changed corners are written back as
 * two triangles per character.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


    public class TextToX_Ray : BaseMeshEffect
    {
        /// <summary>
        /// UIVertex is a struct; boxing it in this class lets NewPoint and Line share and change
        /// the same vertex, so edits through a Line show when the corners are read back.
        /// </summary>
        public class UIVertexC
        {
            public UIVertex uv;
            public UIVertexC(UIVertex u)
            {
                uv = u;
            }

        }
        public class NewPoint
        {
            public UIVertexC LT;
            public UIVertexC RT;
            public UIVertexC RD;
            public UIVertexC LD;
            /// <summary>
            /// Uses entries 0, 1, 2 and 4 as corners; 3 and 5 repeat 2 and 0 and are rebuilt from
            /// these. The uv2 channel of each corner is zeroed.
            /// </summary>
            public NewPoint(List<UIVertexC> oldVertexList)
            {
                LT = oldVertexList[0];
                RT = oldVertexList[1];
                RD = oldVertexList[2];
                LD = oldVertexList[4];
                LT.uv.uv2 = Vector2.zero;
                RT.uv.uv2 = Vector2.zero;
                RD.uv.uv2 = Vector2.zero;
                LD.uv.uv2 = Vector2.zero;
            }

            /// <summary>
            /// Returns the left edge, then the right edge, so the lines of all characters run left
            /// to right across the text.
            /// </summary>
            public List<Line> GetLine()
            {
                Line line1 = new Line(LT, LD);
                Line line2 = new Line(RT, RD);
                List<Line> ListReturn = new List<Line>() { line1, line2 };
                return ListReturn;
            }
        }

        public class Line
        {
            public UIVertexC T;
            public UIVertexC D;
            public Line(UIVertexC t, UIVertexC d)
            {
                T = t;
                D = d;
            }
            public void SetTPos(Vector3 pos)
            {
                T.uv.position = pos;
            }
            public void SetDPos(Vector3 pos)
            {
                D.uv.position = pos;
            }

        }

        public float scale_LT = 1;
        public float scale_LD = 1;
        public float scale_RT = 1;
        public float scale_RD = 1;
        public float deep_L = 1;
        public float deep_R = 1;

        public override void ModifyMesh(VertexHelper vh)
        {

            List<UIVertex> vertexList = new List<UIVertex>();
            vh.GetUIVertexStream(vertexList);

            // Each character is two triangles, six vertices; leftover vertices past a multiple of
            // six are ignored.
            int charCount = vertexList.Count / 6;

            List<NewPoint> newPointList = new List<NewPoint>();
            
            for (int i = 0; i < charCount; i++)//we can get info by char
            {
                int index = i * 6;
                List<UIVertexC> aCharVertex = new List<UIVertexC>() {
                new UIVertexC(vertexList[index]),//leftTop 
                new UIVertexC(vertexList[index + 1]), //rightTop
                new UIVertexC(vertexList[index + 2]),//rightDown
                new UIVertexC(vertexList[index + 3]),//rightDown
            	new UIVertexC(vertexList[index + 4]),//leftDown
            	new UIVertexC(vertexList[index + 5]),//leftTop                                     
                    };
                NewPoint newPoint = new NewPoint(aCharVertex);
                newPointList.Add(newPoint);
            }


            vh.Clear();
            vertexList.Clear();
            List<Line> lineList = new List<Line>();
            for (int i = 0; i < newPointList.Count; i++)
            {
                lineList.AddRange(newPointList[i].GetLine());
            }
        float deep_d =deep_L;
            for (int i = 0; i < lineList.Count; i++)
            {
                float scale_t = scale_LT + (scale_RT - scale_LT) / (lineList.Count - 1) * i;
                float scale_d = scale_LD + (scale_RD - scale_LD) / (lineList.Count - 1) * i;
                deep_d = (deep_R - deep_L) / (lineList.Count - 1) * i + deep_L;
            Debug.Log(deep_d);
            Vector3 Tpos = lineList[i].T.uv.position;
                Vector3 Dpos = lineList[i].D.uv.position;

                Tpos.y = Tpos.y * scale_t;
                Dpos.y = Dpos.y * scale_d;
            Tpos.x = Tpos.x * deep_d;
            Dpos.x = Dpos.x * deep_d;
            lineList[i].SetTPos(Tpos);
                lineList[i].SetDPos(Dpos);
            }

            // Rewritten in the same LT, RT, RD, RD, LD, LT order the stream was read in, keeping
            // the winding unchanged.
            for (int i = 0; i < newPointList.Count; i++)
            {
                vertexList.Add(newPointList[i].LT.uv);
                vertexList.Add(newPointList[i].RT.uv);
                vertexList.Add(newPointList[i].RD.uv);
                vertexList.Add(newPointList[i].RD.uv);
                vertexList.Add(newPointList[i].LD.uv);
                vertexList.Add(newPointList[i].LT.uv);
            }

            vh.AddUIVertexTriangleStream(vertexList);
        }
    }
