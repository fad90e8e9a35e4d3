/*
 * Activates or deactivates a child of root, found by Transform.Find from the given name or
 * slash-separated path.
 */
using UnityEngine;

public class SetActiveEvent : MonoBehaviour
{
	public GameObject root;

	private void Start()
	{
	}

	public void SetActivefByName(string key)
	{
		GameObject gameObject = root.transform.Find(key).gameObject;
		gameObject.SetActive(true);
	}

	public void SetDisactiveByName(string key)
	{
		GameObject gameObject = root.transform.Find(key).gameObject;
		gameObject.SetActive(false);
	}
}
