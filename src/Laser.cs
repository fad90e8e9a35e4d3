/*
 * A laser lowers a damageable target's health by 10 and destroys itself.
 */
using UnityEngine;

public class Laser : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D col)
    {
        // Colliders without DamagableByLasers leave the laser intact.
        if(col.gameObject.GetComponent<DamagableByLasers>()!=null)
        {
            DamagableByLasers d = col.gameObject.GetComponent<DamagableByLasers>();
            d.health -= 10;
            Destroy(this.gameObject);
        }
    }
}
