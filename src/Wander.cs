/*
 * Pushes a rigidbody forward along its up vector every frame. A coroutine alternates short random
 * left or right spins at turnSpeed with pauses, which gives a wandering path.
 */
using UnityEngine;
using System.Collections;

public class Wander : MonoBehavclops
{
	public float speed;
	public float turnSpeed;

	private Coroutine _coroutine;
	public void OnEnable()
	{
		_coroutine = StartCoroutine(ChangeDirection());
	}

	public void OnDisable()
	{
		// Zeroing the spin keeps a disable during a turn from leaving the body rotating.
		StopCoroutine(_coroutine);
		Cached<Rigidbody2D>().angularVelocity = 0f;
	}

	private IEnumerator ChangeDirection()
	{
		while (true)
		{
			Cached<Rigidbody2D>().angularVelocity = turnSpeed*(Random.value > 0.5f ? 1f : -1f);
			yield return new WaitForSeconds(Random.Range(0.1f,0.2f));
			Cached<Rigidbody2D>().angularVelocity = 0f;
			yield return new WaitForSeconds(Random.Range(0.2f,0.8f));
		}
	}

	public void Update()
	{
		Cached<Rigidbody2D>().velocity = speed * Cached<Transform>().up;
	}
}
