/*
 * Makes its collider a trigger. When an object on a layer in the Layer mask enters, it raises
 * OnCollect and then deactivates itself.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Collectable : MonoBehaviour
{
    public LayerMask Layer;

    private Collider2D _col;
    
    public delegate void CollectableEvent(Collectable sender);
    public event CollectableEvent OnCollect;

    private void Awake()
    {
        _col = GetComponent<Collider2D>();
        _col.isTrigger = true;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Tests the entering object's layer bit against the mask; handlers run before this object
        // is hidden.
        if ((1 << col.gameObject.layer & Layer) != 0)
        {
            if (OnCollect != null)
                OnCollect(this);
            
            gameObject.SetActive(false);
        }
    }
}
