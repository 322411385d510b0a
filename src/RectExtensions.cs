/*
 * Rect helpers: build from a center, flatten to a zero-depth Bounds, scale every field, and take
 * the union of two rects.
 */
using UnityEngine;

public static class RectExtensions {
  public static Rect FromCenterAndSize (Vector2 center, Vector2 size) {
    // Center (2,3) with size (4,2) gives x=0, y=2, width 4, height 2.
    return new Rect(center.x - size.x * 0.5f, center.y - size.y * 0.5f, size.x, size.y);
  }

  public static Bounds ToBounds (this Rect rect) {
    var center = new Vector3(rect.center.x, rect.center.y, 0);
    var size = new Vector3(rect.width, rect.height, 0);
    return new Bounds(center, size);
  }

  /// <summary>
  /// Position is scaled along with size, so scaling happens about the origin, not the rect's
  /// center.
  /// </summary>
  public static Rect Product (Rect rect, float a) {
    return new Rect(rect.x * a, rect.y * a, rect.width * a, rect.height * a);
  }

  public static Rect Product (Rect rect, float x, float y) {
    return new Rect(rect.x * x, rect.y * y, rect.width * x, rect.height * y);
  }

  public static Rect Product (Rect rect, Vector2 v) {
    return new Rect(rect.x * v.x, rect.y * v.y, rect.width * v.x, rect.height * v.y);
  }

  public static Rect EncompasingRect (Rect a, Rect b) {
    // Smallest rect holding both, including any gap between them.
    return Rect.MinMaxRect (Mathf.Min(a.xMin, b.xMin), 
      Mathf.Min(a.yMin, b.yMin), 
      Mathf.Max(a.xMax, b.xMax), 
      Mathf.Max(a.yMax, b.yMax));
  }
}
