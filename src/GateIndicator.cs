using UnityEngine;

public class GateIndicator : MonoBehaviour {

    public Sprite indicatorSprite;
    public Color spriteColor;

    private SpriteRenderer r;

    private Vector2 indicatorPosition;

    private GameObject go;

    // Use this for initialization
    void Start () {
        go = new GameObject("Indicator");
        go.transform.SetParent(transform, false);
        r = go.AddComponent<SpriteRenderer>();
        r.sprite = indicatorSprite;
        r.color = spriteColor;
    }
	
	void LateUpdate () {
        // Pins the indicator to the screen's right edge at the gate's height.
        indicatorPosition = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, 0));
        indicatorPosition.y = transform.position.y;
        r.transform.position = indicatorPosition;

        var dist = r.transform.localPosition.x;
        
        // Shrinks with distance from the gate; hidden at 50 units or more, and once the edge
        // reaches the gate.
        r.transform.localScale = Vector3.one * (50 - Mathf.Abs(dist)) / 50;

        if (dist >= 0 || dist <= -50) r.transform.localScale = Vector3.zero;
    }
}
