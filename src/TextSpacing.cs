/*
 * Widens the gaps between the characters of a UI Text by shifting each character's vertices right
 * by the spacing times the character's position in its line, so every line restarts at the left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/TextSpacing")]
public class TextSpacing : BaseMeshEffect
{
    public float _textSpacing = 1;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0)
        {
            return;
        }

        var text = GetComponent<Text>();

        if (text == null)
        {
            Debug.LogError("Missing Text component");
            return;
        }

        List<UIVertex> stream = new List<UIVertex>();
        vh.GetUIVertexStream(stream);

        int count = vh.currentIndexCount;
        string[] lines = text.text.Split('\n');

        Line[] myLine = new Line[lines.Length];

        for (int i = 0; i < myLine.Length; i++)
        {
            if (i == 0)
            {
                // Every line but the last counts one extra character for its newline, which keeps
                // later lines aligned with the stream of six indices per character.
                myLine[i] = new Line(0, (lines[i].Length + 1));
            }
            else if (i > 0 && i < myLine.Length - 1)
            {
                myLine[i] = new Line(myLine[i - 1].EndVertexIndex + 1, (lines[i].Length + 1));
            }
            else
            {
                myLine[i] = new Line(myLine[i - 1].EndVertexIndex + 1, lines[i].Length);
            }
        }

        for (int j = 0; j < myLine.Length; j++)
        {
            // Starts at the second character, so the first character of each line stays in place.
            for (int i = myLine[j].StartVertexIndex + 6; i <= myLine[j].EndVertexIndex; i++)
            {
                if (i < 0 || i >= stream.Count)
                {
                    continue;
                }
                UIVertex point = stream[i];
                point.position += new Vector3(_textSpacing * ((i - myLine[j].StartVertexIndex)/6), 0, 0);
                stream[i] = point;
                // The stream holds six indices per quad but the helper holds four vertices. Stream
                // slots 0 to 2 map to vertices 0 to 2 and slot 4 maps to vertex 3, so i = 10
                // writes vertex 7.
                if (i % 6 <= 2)
                {
                    vh.SetUIVertex(point, i / 6 * 4 + i % 6);
                }
                if (i % 6 == 4)
                {
                    vh.SetUIVertex(point, i / 6 * 4 + i % 6 - 1);
                }
            }
        }
    }
}
