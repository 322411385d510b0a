/*
 * Pulses the sprite's green and blue channels between 0.7 and 1.0 with Mathf.PingPong, leaving red
 * and alpha at their starting values.
 */
using UnityEngine;

public class BurningBuilding : MonoBehavclops
{
	public void Start()
	{
		var color = Cached<SpriteRenderer>().color;
		Repeat(1f, () =>
		{
			Tween(1f, t =>
			{

				color.b = 0.7f + Mathf.PingPong(t, 0.3f);
				color.g = 0.7f + Mathf.PingPong(t, 0.3f);
				Cached<SpriteRenderer>().color = color;
			});
		});
	}
}
