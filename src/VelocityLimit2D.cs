/*
 * Each physics step applies a one-sided limit per axis: Maximum caps x and y at Limit, and Minimum
 * raises them to it. With Maximum and Limit.x = 5, a velocity of 7 becomes 5, but −20 stays.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class VelocityLimit2D : MonoBehaviour {

    public enum VelocityLimitMode { Maximum, Minimum }

    Rigidbody2D _rb;

    public Vector2 Limit;
    public VelocityLimitMode Mode;

	void Awake ()
    {
        _rb = GetComponent<Rigidbody2D>();
	}
	
	void FixedUpdate ()
    {
        var vel = _rb.velocity;

        if (Mode == VelocityLimitMode.Maximum)
        {
            if (vel.x > Limit.x) vel.x = Limit.x;
            if (vel.y > Limit.y) vel.y = Limit.y;
        } else if (Mode == VelocityLimitMode.Minimum)
        {
            if (vel.x < Limit.x) vel.x = Limit.x;
            if (vel.y < Limit.y) vel.y = Limit.y;
        }

        _rb.velocity = vel;
    }
}
