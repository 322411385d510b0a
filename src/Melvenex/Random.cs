using UnityEngine;

namespace Melvenex
{
	public static class Random
	{

		/// <summary>
		/// Given a start, randomizes within plus or minus percent of the value
		/// </summary>
		/// <param name="value">start value</param>
		/// <param name="variance">percent variance</param>
		public static float AddVariance(float value, float variance)
		{
			// A negative variance acts the same as a positive one.
			variance = Mathf.Abs(variance);
			// Dividing for min and multiplying for max makes the range lopsided: value 100 with
			// variance 0.5 picks from about 66.7 to 150.
			float min = value / (1f + variance);
			float max = value * (1f + variance);
			return UnityEngine.Random.Range(min, max);
		}

		/// <summary>
		/// Returns a random direction along both X & Y (between -1.0 and 1.0) 
		/// </summary>
		public static Vector2 NormalizedVector2()
		{
			float x = UnityEngine.Random.Range(-1.0f, 1.0f );
			float y = UnityEngine.Random.Range(-1.0f, 1.0f );
			// Has length 1 unless both picks are near zero, where normalized gives a zero vector.
			return new Vector2(x, y).normalized;
		}

		/// <summary>
		/// returns random vector3 along X, Y, and Z (-1.0 - 1.0)
		/// </summary>
		public static Vector3 NormalizedVector3()
		{
			float x = UnityEngine.Random.Range(-1.0f, 1.0f );
			float y = UnityEngine.Random.Range(-1.0f, 1.0f );
			float z = UnityEngine.Random.Range(-1.0f, 1.0f );
			return new Vector3(x, y, z).normalized;
		}

		/// <summary>
		/// returns random Vector2 within range of rect
		/// </summary>
		/// <param name="rect">range of random vector 2</param>
		public static Vector2 PointInsideRect(Rect rect)
		{
			float x = UnityEngine.Random.Range(rect.xMin, rect.xMax);
			float y = UnityEngine.Random.Range(rect.yMin, rect.yMax);
			return new Vector2(x, y);
		}

		/// <summary>
		/// returns random Vector2 on the edge of a rect 
		/// </summary>
		/// <param name="rect">rect to find point on</param>
		public static Vector2 PointOnRectEdge(Rect rect)
		{
			float ran, x, y;

			// The top or bottom edge is chosen with chance width / (width + height), so points
			// spread by edge length. A 3 by 1 rect uses those edges 75% of the time.
			if (UnityEngine.Random.value < rect.width  / (rect.width + rect.height)) {
				x = UnityEngine.Random.Range(rect.xMin, rect.xMax);
				ran = UnityEngine.Random.value;
				y = rect.yMin;
				// Each of the two opposite edges gets half the picks.
				if (ran < 0.5f)
					y = rect.yMax;
			} else {
				y = UnityEngine.Random.Range(rect.yMin, rect.yMax);
				ran = UnityEngine.Random.value;
				x = rect.xMin;
				if (ran < 0.5f)
					x = rect.xMax;
			}
			return new Vector2(x, y);
		}

		/// <summary>
		/// Gets a position on a unit circle
		/// </summary>
		public static Vector2 OnUnitCircle()
		{
			// The angle is in radians, from 0 to 2π.
			float angle = UnityEngine.Random.Range(0, 2 * Mathf.PI);
			return VectorExtensions.Vector2FromAngle(angle);
		}

		/// <summary>
		/// finds a random point within a transform location
		/// </summary>
		/// <param name="tr">Transform</param>
		/// <param name="zeroZ">Force Z to 0?</param>
		public static Vector3 PointInsideTransform(Transform tr, bool zeroZ)
		{
			// Spreads by localScale around position and ignores rotation and parent scale.
			// Position 10 with scale 4 gives 8 to 12.
			float x = tr.position.x + (UnityEngine.Random.Range(0, tr.localScale.x) - (tr.localScale.x / 2));
			float y = tr.position.y + (UnityEngine.Random.Range(0, tr.localScale.y) - (tr.localScale.y / 2));
			float z;
			// With zeroZ the point sits at z 0, not at the transform's depth.
			if (zeroZ){
				z = 0;
			}
			else{
				z = tr.position.z + (UnityEngine.Random.Range(0, tr.localScale.z) - (tr.localScale.z / 2));
			}
			return new Vector3(x, y, z);
		}

		/// <summary>
		/// Build a quaternion with a random rotation around the Z axis only
		/// </summary>
		/// <returns>A Quaternion Rotated from pointing up on the Z axis</returns>
		public static Quaternion QuaternionRotation2D()
		{
			// Generate a random angle between 0 and 360 degrees
			float angle = UnityEngine.Random.Range(0.0f, 360.0f);
			// Create a rotation from Z
			return Quaternion.AngleAxis(angle, Vector3.forward);
		}
	}
}
