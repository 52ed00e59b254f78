/*
 * Turns its collider into a trigger and raises OnTriggerEnter with its own GameObject when
 * something on a layer in Layer enters. The bit test checks layer n as 1 << n in the mask, so
 * layer 8 is bit 256.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class TriggerDetector : MonoBehaviour {

    public delegate void TriggerEvent(GameObject sender);
    public event TriggerEvent OnTriggerEnter;

    public LayerMask Layer;

    Collider2D _col;
    
	void Awake () {
        _col = GetComponent<Collider2D>();
        _col.isTrigger = true;
	}
	
    void OnTriggerEnter2D (Collider2D collision)
    {
        if(((1 << collision.gameObject.layer) & Layer) != 0)
        {
            if (OnTriggerEnter != null)
            {
                OnTriggerEnter(gameObject);
            }
        }
    }
}
