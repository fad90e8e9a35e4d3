using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public Transform objectToFollow;
	public Vector3 offset;
	// Update is called once per frame
	void Update () {
		transform.position = new Vector3(objectToFollow.position.x + offset.x, objectToFollow.position.y + offset.y, objectToFollow.position.z + offset.z);
	}
}
