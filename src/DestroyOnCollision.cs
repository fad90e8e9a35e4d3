/*
 * Destroys this object on contact with anything not named "turret", along with what it hit, and
 * leaves an explosion behind.
 */
using UnityEngine;

public class DestroyOnCollision : MonoBehaviour {

    public GameObject explosion;

	
    //功能：触发碰撞后，销毁本体以及碰撞体
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.name != "turret")
        {
            Destroy(gameObject);

            // A Rock spawns its debris first.
            if (col.gameObject.name == "Rock")
            {
                col.gameObject.GetComponent<OnRockDestroy>().CreateDebri();
            }

            // Player-tagged objects are deactivated rather than destroyed, so they still exist
            // afterwards.
            if (col.gameObject.tag != "Player")
            {
                Destroy(col.gameObject);
            }
            else
            {
                col.gameObject.SetActive(false);
            }


            Instantiate(explosion, transform.position, transform.rotation);
        }
    }
}
