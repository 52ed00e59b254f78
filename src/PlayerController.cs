/*
 * Drives a 2D body to the right while it is grounded and clamps each velocity axis to ±MaxVelocity
 * every physics step. Grounding comes from trigger contacts with non-trigger colliders.
 * SetActive(false) switches off both the drive and the clamp.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class PlayerController : MonoBehaviour {

    public Vector2 MaxVelocity;
    public float Speed;

    bool _grounded;
    Rigidbody2D _rb;

    private bool _isActive = true;

    void Awake()
    {
        _rb = GetComponent<Rigidbody2D>();
    }
	
	void FixedUpdate () {

        if (!_isActive) return;

        if (_grounded)
        {
            _rb.AddForce(Vector2.right * Speed);
        }

        Vector2 vel = _rb.velocity;

        if (Mathf.Abs(vel.x) > MaxVelocity.x)
        {
            // The clamp keeps the sign: with MaxVelocity.x = 8, a velocity of −12 becomes −8.
            vel.x = (vel.x > 0) ? MaxVelocity.x : -MaxVelocity.x;
        }
        if (Mathf.Abs(vel.y) > MaxVelocity.y)
        {
            vel.y = (vel.y > 0) ? MaxVelocity.y : -MaxVelocity.y;
        }

        _rb.velocity = vel;
    }

    public float IncreaseSpeed(float speed)
    {
        Speed += speed;
        return Speed;
    }

    public void SpeedImpulse(float speed)
    {
        _rb.AddForce(Vector2.right * speed, ForceMode2D.Impulse);
    }

    public void HalveVelocity()
    {
        var vel = _rb.velocity;
        vel.x /= 2;
        _rb.velocity = vel;
    }

    public Vector2 GetVelocity()
    {
        return _rb.velocity;
    }

    public bool IsGrounded()
    {
        return _grounded;
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.isTrigger) return;
        _grounded = true;
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.isTrigger) return;
        // Leaving any non-trigger collider clears grounding until the next stay event sets it
        // again.
        _grounded = false;
    }

    public void SetActive(bool active)
    {
        _isActive = active;
    }
}
