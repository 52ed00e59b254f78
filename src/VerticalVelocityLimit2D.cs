/*
 * Each physics step raises the body's x velocity to at least Limit and leaves y unchanged.
 */
using UnityEngine;

public class VerticalVelocityLimit2D : MonoBehaviour {

    Rigidbody2D _rb;

    Vector2 _vel;

    public float Limit = 5;

    void Awake () {
        _rb = GetComponent<Rigidbody2D>();
    }
	
	void FixedUpdate () {
        _vel = _rb.velocity;

        if (_vel.x < Limit) _vel.x = Limit;

        _rb.velocity = _vel;
    }
}
