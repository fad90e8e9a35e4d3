/*
 * Each frame, logs the vertical offset of same-layer neighbours that lie higher than a threshold
 * derived from angle.
 */
using UnityEngine;

public class TestObject : MonoBehaviour
{
    public float angle;

    public float sinAngle;
    private Collider2D[] colliders = new Collider2D[0];

    private void GetNeighbours()
    {
        // The layer mask limits the search to this object's own layer within radius 5.
        colliders = Physics2D.OverlapCircleAll(transform.position, 5.0f, 1 << gameObject.layer);
    }

    void Start()
    {
    }
    void Update()
    {
        sinAngle = Mathf.Sin(Mathf.Deg2Rad * angle);

        GetNeighbours();
        foreach (Collider2D collider2D in colliders)
        {

            // A dot product with Vector3.up is the neighbour's y offset; with angle 30, sinAngle
            // is 0.5, so a neighbour 2 units above logs 2.
            float t1 = Vector3.Dot(Vector3.up, (collider2D.transform.position - transform.position));

            if (t1 > sinAngle)
            {
                UDebug.Log( t1);
            }
        } 
    }
}
