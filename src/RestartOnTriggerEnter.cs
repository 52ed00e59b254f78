/*
 * Reloads level 0 as soon as any collider enters this object's trigger.
 */
using UnityEngine;

public class RestartOnTriggerEnter : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}

    void OnTriggerEnter2D(Collider2D col)
    {
        Application.LoadLevel(0);
    }
}
