/*
 * Accumulates z rotation across frames without the 0/360 jump: going from 350° to 10° gives a
 * delta of −340, which is corrected to +20.
 */
using UnityEngine;

public class RotationDetector : MonoBehaviour {

  
    float _prevRotation;
    float _rotation;

    public float Rotation { get; private set; }

    // Use this for initialization
    void Start()
    {
        _prevRotation = transform.eulerAngles.z;
    }

    // Update is called once per frame
    void Update()
    {
        var delta = transform.eulerAngles.z - _prevRotation;

        _rotation += delta;
        Rotation += delta;

        if (delta < -180) Rotation += 360;
        else if (delta > 180) Rotation -= 360;

        _prevRotation = transform.eulerAngles.z;
    }

    public void ResetRotation()
    {
        Rotation = 0;
    }
}
