/*
 * Projects a 3D Bounds onto the XY or XZ plane as a Rect, keeping its center and size.
 */
using UnityEngine;

public static class BoundsExtensions {
  public static Rect ToRectXY (this Bounds bounds) {
    var center = new Vector2(bounds.center.x, bounds.center.y);
    var size = new Vector2(bounds.size.x, bounds.size.y);
    return RectExtensions.FromCenterAndSize(center, size);
  }

  public static Rect ToRectXZ (this Bounds bounds) {
    // The Rect's y axis carries the bounds' z here, and the y extent is dropped.
    var center = new Vector2(bounds.center.x, bounds.center.z);
    var size = new Vector2(bounds.size.x, bounds.size.z);
    return RectExtensions.FromCenterAndSize(center, size);
  }
}
