/*
 * Resizes this object's 2D box collider every frame so it covers the full view of the orthographic
 * camera. orthographicSize is half the view height, so it is doubled, and width is that height
 * times the aspect ratio.
 */
using UnityEngine;

public class ScreenSizeCollider : MonoBehavclops {
    public Camera cam;

    public void Update() {
        SetColliderSize();
    }

    private void SetColliderSize() {
        float orthographic = cam.orthographicSize * 2.0f;

        this.Cached<BoxCollider2D>().size = new Vector2(cam.aspect * orthographic, orthographic);
    }
}
