/*
 * Pushes the attached Rigidbody2D with the same Force in the chosen ForceMode on every physics
 * step, so the push builds up over time.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class AddForce2D : MonoBehaviour
{
    public Vector2 Force;
    public ForceMode2D ForceMode;

    private Rigidbody2D _rb;

    private void Awake()
    {
        _rb = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        _rb.AddForce(Force, ForceMode);
    }
}
