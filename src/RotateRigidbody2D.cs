/*
 * Turns the body at Speed degrees per second through MoveRotation; Speed 90 with a 0.02 s fixed
 * step adds 1.8° per step.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class RotateRigidbody2D : MonoBehaviour
{
    public float Speed;

    private Rigidbody2D _rb;

    private void Awake()
    {
        _rb = GetComponent<Rigidbody2D>();
    }
    
    private void FixedUpdate()
    {
        _rb.MoveRotation(_rb.rotation + Speed * Time.fixedDeltaTime);
    }
}
