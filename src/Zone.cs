using UnityEngine;

public class Zone : MonoBehavclops
{
	public enum Shape
	{
		Rectangle,
		Circle
	}

	public Shape shape = Shape.Rectangle;
	public Color color = Color.white;

	//Will return a random point within the bounds of the Zone.
	public Vector3 GetRandomPoint()
	{
		Vector3 point = Position;
		if (shape == Shape.Rectangle)
		{
			// The rectangle spans LossyScale.x by LossyScale.y centred on Position. For example, a
			// scale of 4 gives x within ±2. z stays at Position.z.
			point.x += Random.Range(-0.5f, 0.5f) * LossyScale.x;
			point.y += Random.Range(-0.5f, 0.5f) * LossyScale.y;
		}
		else if (shape == Shape.Circle)
		{
			// Radius here is LossyScale.x, matching the test in Contains.
			point += (Random.insideUnitCircle * LossyScale.x).ToVector3();
		}

		return point;
	}

	//Check to see if the an arbitrary world point is within the Zone.
	public bool Contains(Vector3 point)
	{
		if (shape == Shape.Rectangle)
		{
			// Edges count as inside. z is not checked for rectangles.
			if (point.x > Position.x + 0.5f * LossyScale.x) return false;
			if (point.x < Position.x - 0.5f * LossyScale.x) return false;
			if (point.y > Position.y + 0.5f * LossyScale.y) return false;
			if (point.y < Position.y - 0.5f * LossyScale.y) return false;
		}
		else if (shape == Shape.Circle)
		{
			// This is full 3D distance, so a z offset counts against the radius.
			float dist = (point - Position).magnitude;
			if (dist > LossyScale.x) return false;
		}

		return true;
	}

	//Draw the zone bounds in the editor.
	public void OnDrawGizmosSelected()
	{
		Gizmos.color = color;
		if (shape == Shape.Rectangle)
		{
			Gizmos.DrawWireCube(Position, new Vector3(LossyScale.x, LossyScale.y, 0));
		}
		else if (shape == Shape.Circle)
		{
			Gizmos.DrawWireSphere(Position, LossyScale.x);
		}
	}
}
