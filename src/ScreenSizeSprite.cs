/*
 * Sets this object's transform scale every frame to the orthographic camera's full view size.
 * Height is double orthographicSize and width is that height times the aspect ratio, so an 8:5
 * aspect with size 5 gives 16 by 10.
 */
using UnityEngine;

public class ScreenSizeSprite : MonoBehavclops {
    public Camera cam;

    public void Update() {
        SetSpriteSize();
    }

    private void SetSpriteSize() {
        float orthographic = cam.orthographicSize*2.0f;

        this.Cached<Transform>().localScale = new Vector2(cam.aspect * orthographic, orthographic);
    }
}
