/*
 * Sets this body's rotation on each physics step to Target's rotation divided by Scale; Scale 2
 * turns a 90° target into 45°.
 */
using UnityEngine;

public class CopyRotation : MonoBehaviour
{
    public Rigidbody2D Target;
    public float Scale;

    private Rigidbody2D _rb;

    private void Awake()
    {
        _rb = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        _rb.rotation = Target.rotation / Scale;
    }
}
