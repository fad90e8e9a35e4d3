/*
 * Spawns debris pieces at the rock's position, each pushed outward in a random direction.
 */
using UnityEngine;

public class OnRockDestroy : MonoBehaviour
{
	public GameObject debris;	// Particle System Debris

	public void CreateDebri()
	{
		// The integer Random.Range excludes 8, giving 5 to 7; the inclusive loop then spawns 6 to
		// 8 pieces.
		int numDebri = Random.Range(5, 8);
		for (int i = 0; i <= numDebri; i++)
		{	
			GameObject temp = GameObject.Instantiate(debris, this.gameObject.transform.position, Quaternion.Euler(0, 0, Random.Range(0, 360)));

			temp.GetComponent<Rigidbody2D>().AddForce(temp.transform.right * 100f);
		}
	}
}
