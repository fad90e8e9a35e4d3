using UnityEngine;

public class ThrowObject : MonoBehaviour {

    public GameObject cube;
    public float height = 30f;
    public float width = 10f;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Spawns width units either side of this object at most, height units above it, always
            // on the z = 0 plane.
            Instantiate(cube, new Vector3(transform.position.x + Random.Range(-1f, 1f) * width, transform.position.y + height, 0), Quaternion.identity);
        }
	}
}
