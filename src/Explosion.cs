/*
 * Grows and fades a sprite over timeToDestroy seconds, then destroys it.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {

	private float time;
	public float timeToDestroy;
	public float initialScale =1f;
	// Update is called once per frame
	void Update () {
		time+=Time.deltaTime;
		// Scale rises linearly by one unit over the lifetime while alpha falls from 1 to 0; with
		// timeToDestroy 2, after 1 s the scale is initialScale+0.5 and alpha is 0.5.
		transform.localScale = new Vector3(initialScale+time/timeToDestroy,initialScale+time/timeToDestroy,initialScale + time /timeToDestroy);
		GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,1f-time/timeToDestroy);
		if(time > timeToDestroy)
		{
			Destroy(gameObject);
		}
	}
}
