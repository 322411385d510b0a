using System;
using UnityEngine;

namespace Melvenex
{
	public static class Math
	{

		public const float HalfPI = Mathf.PI / 2;

		/// <summary>
		/// Normalize value by max
		/// </summary>
		/// <param name="value"> value to normalize </param>
		/// <param name="max"> max value</param>
		public static float Normalize(float value, float max)
		{
			// A max of zero gives infinity, or NaN when value is also zero.
			return value / max;
		}

		/// <summary>
		/// reverse of normalize
		/// </summary>
		/// <param name="value">value to normalize in reverse</param>
		/// <param name="max">max value</param>
		public static float InverseNormalize(float value, float max)
		{
			return 1 - Normalize(value, max);
		}

		/// <summary>
		/// Normalize value by Max, then multiple by PI and throw into Sin 
		/// </summary>
		/// <param name="value"> value to normalize </param>
		/// <param name="max"> max value</param>
		public static float SinNormalize(float value, float max)
		{
			// Rises from 0 at value 0 to 1 at half of max, then falls back to 0 at max; 5 of 10
			// gives sin(π/2) = 1.
			return Mathf.Sin(Normalize(value, max) * Mathf.PI);
		}

		/// <summary>
		/// Returns the opposite of SinNormalize. Useful for value with inverse directions
		/// </summary>
		/// <param name="value"> value to normalize </param>
		/// <param name="max"> max value</param>
		public static float InverseSinNormalize(float value, float max)
		{
			return 1 - SinNormalize(value, max);
		}

		/// <summary>
		/// map the value using one range to another
		/// </summary>
		/// <param name="value">value to map</param>
		/// <param name="valueMin">current range minimum</param>
		/// <param name="valueMax">current range maximum</param>
		/// <param name="targetMin">new range minimum</param>
		/// <param name="targetMax">new range maximum</param>
		public static float Map(float value, float valueMin, float valueMax, float targetMin, float targetMax)
		{
			// InverseLerp clamps to 0..1, so the result never leaves the target range. Equal
			// valueMin and valueMax give 0 and thus targetMin.
			float p = Mathf.InverseLerp(valueMin, valueMax, value);
			return Mathf.Lerp(targetMin, targetMax, p);

		}

		/// <summary>
		/// retains and signs absolute value value in range
		/// IE: -2, min:-1, man-4 becomes -2 (sign of value w/ value clamped in range)
		/// </summary>
		/// <param name="v">value</param>
		/// <param name="min">range min</param>
		/// <param name="max">range max</param>
		/// <returns>signed clamped value</returns>
		public static float ClampValue(float v, float min, float max)
		{
			// Mathf.Sign returns 1 for zero, so v = 0 comes back as +|min|. For -2, -1, -4, 2 is
			// clamped into 1..4 and -2 is returned.
			float a = Mathf.Clamp(Mathf.Abs(v), Mathf.Abs(min), Mathf.Abs(max));
			return Mathf.Sign(v) * a;
		}

		/// <summary>
		/// Returns corresponding value from sign of a with absolute value of greatest number
		/// IE -5, 3 returns -5
		/// </summary>
		public static float MaxValue(float a, float b)
		{
			// Only the sign of a is kept, so MaxValue(3, -5) gives 5.
			float max = Mathf.Max(Mathf.Abs(a), Mathf.Abs(b));
			return Mathf.Sign(a) * max;
		}

		/// <summary>
		/// Returns corresponding value from sign of a with absolute value of least number
		/// IE -5, 3 returns -3
		/// </summary>
		public static float MinValue(float a, float b)
		{
			float min = Mathf.Min(Mathf.Abs(a), Mathf.Abs(b));
			return Mathf.Sign(a) * min;
		}

		/// <summary>
		/// Calculates the factorial of a number. This function is recursive
		/// </summary>
		/// <param name="n">number</param>
		public static double Factorial(double n)
		{
			if (n > 25)
				throw new Exception("Factorial overflow");

			// Also ends the recursion for zero, negatives and fractions; 3.5 gives 3.5 * 2.5 * 1.5
			// = 13.125.
			if (n <= 1)
				return 1;
			return n * Factorial(n - 1);
		}
	}

}
