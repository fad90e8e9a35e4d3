/*
 * Destroys this object and spawns its explosion at the same pose once health reaches zero or
 * below.
 */
using UnityEngine;

public class DamagableByLasers : MonoBehaviour {

	public float health;
	public GameObject explosion;
	
	void Update () {
	    if(health<=0f)
	    {
	        Destroy(gameObject);
	        Instantiate(explosion,transform.position, transform.rotation);
	    }
	}
}
