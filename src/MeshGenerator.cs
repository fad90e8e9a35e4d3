/*
 * Builds a ground indicator GameObject for an attack shape. A sector gets a procedural ring-slice
 * mesh with its own vertices, triangles and UVs. Rectangles and circles load a prefab effect and
 * stretch it to the shape's size. teamId 0 selects one set of assets and any other value another,
 * and an unrecognised shape yields null.
 */
using Game.Shape;
using UnityEngine;
using System.Collections.Generic;

public class MeshGenerator
{
    /// <summary>
    /// The arc is split into 20 segments, which gives 21 points each on the inner and outer edge.
    /// </summary>
    private static uint sectorPointAmount = 20;
    /// <summary>
    /// The inner edge sits 1 unit from the origin, so the sector is a ring slice rather than a full
    /// wedge.
    /// </summary>
    private static float sectorInnerRadius = 1f;

    public static GameObject DrawMesh(IShape2D shape, int teamId, string addPath = null)
    {
        GameObject resObj = null;
        if (shape is Sector)
        {
            Sector sector = (Sector)shape;
            Vector3 vecFrom = new Vector3(0, 0, 1);
            Vector3 origin = Vector3.zero;

            List<Vector3> innerPos = new List<Vector3>();
            List<Vector3> outerPos = new List<Vector3>();
            float angle = sector.angle / sectorPointAmount;
            for (int i = 0; i < sectorPointAmount + 1; i++)
            {
                // Rays sweep around Y from −angle/2 to +angle/2 about +Z. For a 90° sector the
                // step is 4.5°, running from −45° to 45°.
                Vector3 dir = Quaternion.Euler(new Vector3(0, -sector.angle / 2 + i * angle, 0)) * vecFrom;
                innerPos.Add(origin + dir * sectorInnerRadius);
                outerPos.Add(origin + dir * sector.radius);
            }

            GameObject meshObj = new GameObject("SectorObj");
            MeshFilter mf = meshObj.AddComponent<MeshFilter>();
            MeshRenderer mr = meshObj.AddComponent<MeshRenderer>();
            int posCount = innerPos.Count;
            // Each of the 20 segments becomes a quad of two triangles, so there are 40 triangles
            // and 120 indices. Outer vertex indices are offset by posCount because outerPos is
            // appended after innerPos below.
            int trinangleCount = posCount * 2 - 2;
            int[] trianglesData = new int[3 * trinangleCount];
            for (int i = 0; i < trinangleCount / 2; i++)
            {
                trianglesData[6 * i] = i;
                trianglesData[6 * i + 1] = i + posCount;
                trianglesData[6 * i + 2] = i + posCount + 1;

                trianglesData[6 * i + 3] = i;
                trianglesData[6 * i + 4] = i + posCount + 1;
                trianglesData[6 * i + 5] = i + 1;
            }
            innerPos.AddRange(outerPos);
            Mesh mesh = new Mesh();
            mesh.vertices = innerPos.ToArray();
            mesh.triangles = trianglesData;
            var uvs = new Vector2[mesh.vertices.Length];
            float smallSize = 1.0f / sectorPointAmount;
            // u runs from 0 to 1 along the arc in steps of 1/20; v is 0 on the inner edge and 1 on
            // the outer edge.
            for (int i = 0; i < uvs.Length / 2; i++)
            {
                uvs[i] = new Vector2(i * smallSize, 0);
            }

            for (int i = uvs.Length / 2; i < uvs.Length; i++)
            {
                uvs[i] = new Vector2((i - uvs.Length / 2) * smallSize, 1);
            }
            mesh.uv = uvs;
            mf.mesh = mesh;
            string matPath = null;
            if (teamId == 0)
            {
                matPath = "fx_sector_attack02";
            }
            else
            {
                matPath = "fx_sector_attack_boss01";
            }

            mr.material = Summoner.AssetManager.LoadMaterialSync(matPath);


            resObj = meshObj;
        }
        else if (shape is Rect2D)
        {
            Rect2D rect2D = (Rect2D)shape;
            string path = null;
            if (teamId == 0)
            {
                path = "fx_rectangle_attack_01";
            }
            else
            {
                path = "fx_rectangle_attack_boss_03";
            }

            GameObject effect = Summoner.AssetManager.LoadGameObjectSync(path);
            //大特效，缩放
            effect.transform.localScale = new Vector3(rect2D.width, 1, rect2D.length);


            resObj = effect;
        }
        else if (shape is Circle)
        {
            Circle circle = (Circle)shape;
            string path = null;
            if (teamId == 0)
            {
                // addPath overrides the circle effect only for team 0.
                if (addPath == null)
                {
                    path = "fx_round_attack_01";
                }
                else
                {
                    path = addPath;
                }
            }
            else
            {
                path = "fx_round_attack_boss_01";
            }

            GameObject effect = Summoner.AssetManager.LoadGameObjectSync(path);
            //大特效，缩放
            effect.transform.localScale = new Vector3(circle.radius * 2, 1, circle.radius * 2);


            resObj = effect;
        }

        return resObj;
    }
}
