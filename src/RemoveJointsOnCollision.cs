/*
 * When an object on a Layer-mask layer hits this one, removes every 2D joint on that object and
 * gives its Rigidbody2D an impulse of RemovalForce.
 */
using UnityEngine;

public class RemoveJointsOnCollision : MonoBehaviour
{

    public LayerMask Layer;
    public Vector2 RemovalForce;

    private void OnCollisionEnter2D(Collision2D col)
    {
        if ((1 << col.gameObject.layer & Layer) != 0)
        {
            var joints = col.transform.GetComponents<Joint2D>();
            if (joints == null)
                return;
            
            foreach (var joint in joints)
            {
                Destroy(joint);
            }

            // The other object must have a Rigidbody2D; the impulse is in world space and changes
            // its velocity at once.
            col.transform.GetComponent<Rigidbody2D>().AddForce(RemovalForce, ForceMode2D.Impulse);
        }
    }
}
