using UnityEngine;

/// <summary>
/// Class to describe a Containment Area.
/// </summary>
[AddComponentMenu("AISteering/Containment Area")]
public class AISteering_ContainmentArea : MonoBehaviour {
    public Vector3 localSpace_bottom_left_back;
    public Vector3 localSpace_top_right_front;

    private static AISteering_ContainmentArea _instance;
    private float _offset = 5;

    /// <summary>
    /// Gets if position is close to edge.
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <returns>Boolean.</returns>
    public bool NearEdge(Vector3 pos) {
        if (pos.x + _offset > localSpace_top_right_front.x) return true;
        if (pos.x - _offset < localSpace_bottom_left_back.x) return true;
        if (pos.z + _offset > localSpace_top_right_front.z) return true;
        if (pos.z - _offset < localSpace_bottom_left_back.z) return true;
        return false;
    }

    #region properties

    /// <summary>
    /// Gets or sets bottom left back point.
    /// </summary>
    public Vector3 Bottom_Left_Back {
        get {
            return transform.TransformPoint(localSpace_bottom_left_back);
        }
        // Stores the point in local space and clamps each axis to 0 or below, so the bottom corner
        // never lies past the object's origin.
        set {
            Vector3 tmp = value;
            tmp = transform.InverseTransformPoint(tmp);
            if (tmp.x > 0) tmp = new Vector3(0, tmp.y, tmp.z);
            if (tmp.y > 0) tmp = new Vector3(tmp.x, 0, tmp.z);
            if (tmp.z > 0) tmp = new Vector3(tmp.x, tmp.y, 0);
            localSpace_bottom_left_back = tmp;
        }
    }
    /// <summary>
    /// Gets or sets top right front point.
    /// </summary>
    public Vector3 Top_Right_Front {
        get {
            return transform.TransformPoint(localSpace_top_right_front);
        }
        // Stores in local space clamped to 0 or above on each axis, the mirror rule of
        // Bottom_Left_Back.
        set {
            Vector3 tmp = value;
            tmp = transform.InverseTransformPoint(tmp);
            if (tmp.x < 0) tmp = new Vector3(0, tmp.y, tmp.z);
            if (tmp.y < 0) tmp = new Vector3(tmp.x, 0, tmp.z);
            if (tmp.z < 0) tmp = new Vector3(tmp.x, tmp.y, 0);
            localSpace_top_right_front = tmp;
        }
    }

    /// <summary>
    /// Gets the containment area singleton instance.
    /// </summary>
    public static AISteering_ContainmentArea Instance {
        get {
            if (_instance == null) _instance = FindObjectOfType<AISteering_ContainmentArea>();
            if (_instance == null) _instance = new GameObject("AISteering_ContainmentArea").AddComponent<AISteering_ContainmentArea>();
            return _instance;
        }
    }
    #endregion
}
