/*
 * Moves the object along a simple arc after DoJump. Each frame the velocity is damped by friction
 * and then gravity is added. Motion stops once the object is back at the height it had at Start.
 */
using System;
using UnityEngine;

public class Jump : MonoBehaviour
{
    public Vector3 force;
    public Vector3 gravity;
    public float friction = 0.97f;

    Vector3 velocity;

    float ground;
    bool moving;

    public bool rotate = true;

    void Start()
    {
        ground = transform.position.y;
    }

    public void DoJump() {
        moving = true;
        velocity = force;
    }
    
    void Update()
    {
        if (moving) {
            velocity *= friction;
            velocity += gravity;
            Vector3 position = transform.position + velocity;
            position.y = Math.Max(position.y, ground);
            moving = position.y == ground ? false : true;
            transform.position = position;

            if (rotate) {
                // The spin grows with velocity, at 300 degrees per unit, and is added again every
                // frame.
                transform.rotation = transform.rotation * Quaternion.Euler(velocity * 300);
            }
        }
    }

}
