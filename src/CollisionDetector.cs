/*
 * Relays this object's 2D collision enter, stay and exit callbacks to delegate fields, passing
 * this GameObject and the collision. It does so only for objects on a layer in the Layer mask.
 */
using UnityEngine;

public class CollisionDetector : MonoBehaviour
{
    public delegate void CollisionEvent(GameObject sender, Collision2D collision);
    /// <summary>
    /// These are plain delegate fields, not events, so other scripts can also invoke them or
    /// replace them with =; each callback is skipped while its field is null.
    /// </summary>
    public CollisionEvent OnCollisionEnter;
    public CollisionEvent OnCollisionExit;
    public CollisionEvent OnCollisionStay;

    public LayerMask Layer;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if ((1 << collision.gameObject.layer & Layer) != 0)
        {
            if ( OnCollisionEnter != null)
            {
                OnCollisionEnter(gameObject, collision);
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if ((1 << collision.gameObject.layer & Layer) != 0)
        {
            if (OnCollisionExit != null)
            {
                OnCollisionExit(gameObject, collision);
            }
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if ((1 << collision.gameObject.layer & Layer) != 0)
        {
            if (OnCollisionStay != null)
            {
                OnCollisionStay(gameObject, collision);
            }
        }
    }
}
