/*
 * Scrolls this mesh's main texture to follow the main camera's position on each physics step.
 */
using UnityEngine;

public class BackgroundTextureOffset : MonoBehaviour
{
    private Material _mat;
    private float _scale = 2f;

	void Start ()
    {
        _mat = GetComponent<MeshRenderer>().material;
    }

    private void FixedUpdate()
    {
        // Camera x 10 with x scale 20 gives an offset of 10 * 2 / 20 = 1, one full texture repeat.
        _mat.SetTextureOffset("_MainTex", (Vector2)Camera.main.transform.position * _scale / transform.localScale.x);
    }
}
