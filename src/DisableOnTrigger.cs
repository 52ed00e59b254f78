/*
 * Deactivates the parent object of any collider on a Layer-mask layer that enters this trigger, so
 * such colliders need a parent.
 */
using UnityEngine;

public class DisableOnTrigger : MonoBehaviour
{
    public LayerMask Layer;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if ((1 << collision.gameObject.layer & Layer) != 0)
        {
            collision.transform.parent.gameObject.SetActive(false);
        }
    }
}
