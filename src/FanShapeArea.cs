/*
 * Builds a flat fan or ring-sector mesh in the XZ plane and shows it through the attached
 * MeshFilter and MeshRenderer. Start caches the components, falls back to a blended particle
 * material when none is set, and builds the first mesh. RefreshMesh destroys the previous mesh and
 * steps across the arc in fixed angle increments. At each step it places a vertex at the outer
 * radius, plus one at the inner radius when that is nonzero. It then triangulates the result
 * either as a fan from the centre or as a strip of quads. Each property setter rebuilds the mesh
 * only when its value actually changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ExecuteInEditMode lets Start build the mesh in the editor too, so the shape is visible while
/// editing.
/// </summary>
[RequireComponent(typeof(MeshRenderer)), AddComponentMenu("Apple/DetectArea/FanShapeArea"), ExecuteInEditMode, RequireComponent(typeof(MeshFilter))]
public class FanShapeArea : MonoBehaviour
{
    [SerializeField]
    private Mesh _mesh;
    [SerializeField]
    private MeshRenderer _meshRenderer;
    [SerializeField]
    private Material _material;
    [SerializeField]
    private MeshFilter _meshFilter;
    [SerializeField]
    private float _innerDistance = 2.5f;
    [SerializeField]
    private float _visibleDistance = 3f;
    [SerializeField]
    private float _visibleArc = 360f;
    [SerializeField]
    private float _innerArcAngle = 15f;

    void Start()
    {
        if (_meshRenderer == null)
        {
            _meshRenderer = GetComponent<MeshRenderer>();
        }

        if (_meshFilter == null)
        {
            _meshFilter = GetComponent<MeshFilter>();
        }
        if (_material == null)
        {
            _material = _meshRenderer.sharedMaterial;
            if (_material == null)
            {
                _material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                _meshRenderer.sharedMaterial = _material;
            }
        }

        // The step is kept at least 0.1 so the loop in RefreshMesh always advances; RefreshMesh
        // narrows the upper bound to half the arc.
        _innerArcAngle = Mathf.Clamp(_innerArcAngle, 0.1f, _visibleArc);


        RefreshMesh();
    }

    void RefreshMesh()
    {
        if (_meshFilter == null)
        {
            _meshFilter = GetComponent<MeshFilter>();
        }
        // Previous meshes are destroyed before a new one is made, so repeated rebuilds do not pile
        // up meshes.
        if (_meshFilter.sharedMesh != null)
        {
            DestroyImmediate(_meshFilter.sharedMesh);

        }
        if (_mesh != null)
        {
            DestroyImmediate(_mesh);
        }

        // A zero distance or zero arc only logs a warning, and the mesh is still built.
        if (Mathf.Approximately(_visibleDistance, 0))
        {
            UDebug.LogWarning("Vision cone will not be drawn - visibleDistance is 0", gameObject);
        }
        if (Mathf.Approximately(_visibleArc, 0))
        {
            UDebug.LogWarning("Vision cone will not be drawn - arc is 0", gameObject);
        }

        var vectices = new List<Vector3>();
        var normals = new List<Vector3>();
        var uvs = new List<Vector2>();
        var triangles = new List<int>();
        _mesh = new Mesh();
        // With no inner radius, vertex 0 is the shared centre that every fan triangle uses.
        if (_innerDistance == 0)
        {
            vectices.Add(Vector3.zero);
            uvs.Add(Vector2.zero);
            normals.Add(Vector3.up);
        }
        _innerArcAngle = Mathf.Max(Mathf.Clamp(_innerArcAngle, 0.1f, _visibleArc / 2f), 0.1f);
        float startAngle = -1f * _visibleArc / 2f;
        // Example: arc 90 and step 15 give angles -45, -30, -15, 0, 15, 30, 45, which is seven
        // columns.
        while (startAngle <= _visibleArc / 2f)
        {
            Quaternion quat = Quaternion.identity;
            quat.eulerAngles = new Vector3(0, startAngle, 0);
            Vector3 fanPointStart = quat * (_innerDistance * Vector3.forward);
            Vector3 fanPointEnd = quat * (_visibleDistance * Vector3.forward);
            if (_innerDistance != 0)
            {
                vectices.Add(fanPointStart);
                // U runs from 0 at the left edge of the arc to 1 at the right; V is 0 on the inner
                // ring and 1 on the outer.
                uvs.Add(new Vector2((_visibleArc / 2f + startAngle) / _visibleArc, 0));
                normals.Add(Vector3.up);
            }
            vectices.Add(fanPointEnd);
            uvs.Add(new Vector2((_visibleArc / 2 + startAngle) / _visibleArc, 1));
            normals.Add(Vector3.up);

            startAngle += _innerArcAngle;
        }
        if (_innerDistance == 0)
        {
            // For the seven-column example this gives 8 vertices and 6 triangles (0, i-1, i).
            for (int i = 2; i < vectices.Count; i++)
            {
                triangles.Add(0);
                triangles.Add(i - 1);
                triangles.Add(i);
            }
        }
        else
        {
            // Vertices alternate inner and outer, so each pair of columns i..i+3 forms one quad of
            // two triangles; seven columns give 14 vertices and 12 triangles.
            for (int i = 0; i < vectices.Count - 2; i += 2)
            {
                triangles.Add(i);
                triangles.Add(i + 1);
                triangles.Add(i + 2);

                triangles.Add(i + 2);
                triangles.Add(i + 1);
                triangles.Add(i + 3);
            }
        }

        // Marks the mesh as one that is expected to change often.
        _mesh.MarkDynamic();

        _mesh.vertices = vectices.ToArray();
        _mesh.uv = uvs.ToArray();
        _mesh.triangles = triangles.ToArray();
        _mesh.normals = normals.ToArray();
        _mesh.RecalculateBounds();

        _meshFilter.sharedMesh = _mesh;
    }

    public float InnerDistance
    {
        get
        {
            return _innerDistance;
        }
        set
        {
            // Rebuilding only on a real change avoids recreating the mesh when the same value is
            // assigned again.
            if (_innerDistance != value)
            {
                _innerDistance = value;
                RefreshMesh();
            }
        }
    }

    public float VisibleDistance
    {
        get
        {
            return _visibleDistance;
        }
        set
        {
            if (_visibleDistance != value)
            {
                _visibleDistance = value;
                RefreshMesh();
            }
        }
    }

    public float VisibleArc
    {
        get
        {
            return _visibleArc;
        }
        set
        {
            if (_visibleArc != value)
            {
                _visibleArc = value;
                RefreshMesh();
            }
        }
    }

    public float InnerArcAngle
    {
        get
        {
            return _innerArcAngle;
        }
        set
        {
            if (_innerArcAngle != value)
            {
                _innerArcAngle = value;
                RefreshMesh();
            }
        }
    }

    public Material Material
    {
        get
        {
            return _material;
        }
        set
        {
            // Relies on Start having cached _meshRenderer before the material is changed.
            if (_material != value)
            {
                _material = value;
                _meshRenderer.sharedMaterial = value;
            }
        }
    }
}
