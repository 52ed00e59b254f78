/*
 * Caches the joints on this object in Awake and removes them all on the first Destroy call;
 * Destroyed records that this has happened.
 */
using UnityEngine;

public class DestroyableJoint : MonoBehaviour
{
    private Joint2D[] _joints;

    public bool Destroyed { get; private set; }

    private void Awake()
    {
        _joints = GetComponents<Joint2D>();
        Destroyed = false;
    }

    public void Destroy()
    {
        if (Destroyed)
            return;
        
        foreach (var joint in _joints)
        {
            // With an argument, this resolves to Unity's Object.Destroy, not to this method.
            Destroy(joint);
        }

        Destroyed = true;
    }
}
