/*
 * Each frame, turns toward the player and casts a 2D ray along the turret's up axis. When the ray
 * hits a collider tagged Player and the cooldown has expired, it spawns a missile aimed at the
 * player and restarts the cooldown.
 */
using UnityEngine;

public class TurrentManager : MonoBehaviour {


    private float delayTimer = 0;

    public GameObject missile;
    public GameObject player;

    public float delay = 5f;
    public float missleAIPrediciton = 5f;
    public float range = 10f;
    public float turnSpeed = 1f;

	// Update is called once per frame
	void Update ()
    {


        // Slerp by deltaTime * turnSpeed eases toward the rotation that maps up onto the direction
        // to the player.
        this.transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.FromToRotation(Vector2.up, player.transform.position - transform.position), Time.deltaTime * turnSpeed);
        RaycastHit2D data = Physics2D.Raycast(transform.position, transform.up, range);
        if (data.collider != null && (data.collider.tag == "Player") && (delayTimer <= 0))
        {
            GameObject retorno = Instantiate(missile, transform.position, transform.rotation);
            // The missile prefab must carry AISteering_Pursuit; otherwise GetComponent returns
            // null and this line throws.
            retorno.GetComponent<AISteering_Pursuit>().target = player.transform;
            delayTimer = delay;
        }
        // Counts down in seconds of frame time, so delay 5 gives about five seconds between shots.
        if (delayTimer > 0) delayTimer -= Time.deltaTime;
	}
}
