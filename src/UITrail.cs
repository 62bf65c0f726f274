/*
 * Each frame, converts rootParent's anchored position as a screen point to world space and adds a
 * and b.
 */
using UnityEngine;

public class UITrail : MonoBehaviour {
    public RectTransform rootParent;
    public float a;
    public float b;

    void Update() {
        Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(rootParent.anchoredPosition.x, rootParent.anchoredPosition.y, 0));

        transform.position = new Vector3(pos.x + a, pos.y + b, 0);
    }
}
