using UnityEngine;

public static class VectorExtensions {
  /// <summary>
  /// Drops z.
  /// </summary>
  public static Vector2 ToVector2 (this Vector3 v) {
    return new Vector2(v.x, v.y);
  }

  /// <summary>
  /// z is 0.
  /// </summary>
  public static Vector3 ToVector3 (this Vector2 v) {
    return new Vector3(v.x, v.y, 0);
  }

  /// <summary>
  /// Degrees from the +x axis, counter-clockwise: (0,1) gives 90.
  /// </summary>
  public static float ToAngleDeg (this Vector2 v) {
    return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
  }

  public static Vector2 Vector2FromAngleDeg (this float degrees) {
    return Vector2FromAngle(degrees * Mathf.Deg2Rad);
  }

  /// <summary>
  /// Unit vector for an angle in radians.
  /// </summary>
  public static Vector2 Vector2FromAngle (float radians) {
    return new Vector2(Mathf.Cos(radians), Mathf.Sin(radians));
  }
}
