/*
 * Pulses this object's uniform scale back and forth between MinScale and MaxScale by easing toward
 * the current bound.
 */
using UnityEngine;

public class ScalePulse : MonoBehaviour
{
    public float Speed;
    public float MaxScale;
    public float MinScale;

    private bool _switch = false;
    private float _currentScale;

    private void Start()
    {
        // Starting at MinScale while shrinking makes the first Update flip straight to growing.
        _currentScale = MinScale;
    }

    private void Update()
    {
        // Aiming 0.1 past the bound lets the easing actually reach it: with Min 1 and Max 2, it
        // heads for 2.1 while growing and flips once it hits 2.
        _currentScale = Mathf.Lerp(_currentScale, _switch ? MaxScale + 0.1f : MinScale - 0.1f, Time.deltaTime * Speed);
        transform.localScale = new Vector3(_currentScale, _currentScale, _currentScale);
        if (_switch ? _currentScale >= MaxScale : _currentScale <= MinScale)
            _switch = !_switch;
    }

}
