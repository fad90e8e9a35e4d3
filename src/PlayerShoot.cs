/*
 * Fires lasers with Fire1 and, through Fire2, ramps the vehicle's max_force, which acts as its
 * thrust.
 */
using UnityEngine;

public class PlayerShoot : MonoBehaviour {
    public float LaserSpeed;

    public GameObject laser;

    public AISteering_Vehicle vehicle;

    public float acceleration = 100;
    public float decceleration = 10;
    public float maxSpeed = 10;

    public float currentSpeed;


    // Use this for initialization
    void Start()
    {
        vehicle = GetComponent<AISteering_Vehicle>();

    }

    // Update is called once per frame
    void Update () {
        if (Input.GetButtonDown("Fire1"))
        {
            GameObject lazerClone;
            // The laser spawns one unit ahead along the ship's up axis and is pushed along that
            // axis.
            lazerClone = Instantiate(laser, transform.position + transform.up * 1f, transform.localRotation);
            lazerClone.GetComponent<Rigidbody2D>().AddForce(transform.up * LaserSpeed);

        }

        if (Input.GetButton("Fire2"))
        {
            // With acceleration 100 and maxSpeed 10, holding Fire2 reaches the cap in 0.1 s.
            vehicle.max_force += acceleration*Time.deltaTime;
            if (vehicle.max_force > maxSpeed)
            {
                vehicle.max_force = maxSpeed;
            }
        }
        else if(vehicle.max_force > 0)
        {
            // With decceleration 10, release takes about a second to fall from 10. The last step
            // can leave the value slightly below zero, after which it stays unchanged.
            vehicle.max_force -= decceleration * Time.deltaTime;
        }
    }
}
