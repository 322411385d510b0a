/*
 * Steers a rigidbody toward a target transform at a speed fixed each time the component is
 * enabled. A coroutine recomputes the heading every 0.2 to 0.4 s, jittered by up to 30 degrees
 * when wiggle is on. Update applies the heading as velocity and facing. Touching environment
 * geometry nudges the heading sideways and pauses the jitter until contact ends.
 */
using UnityEngine;
using System.Collections;

public class RigidbodyFollow : MonoBehavclops
{
	public Transform target;

	public float speed;

	[Tooltip("Frequency will vary randomly by half this amount in either direction")]
	public float speedVariance;

	public bool wiggle;

	private bool _workingWiggle;
	private float _variedSpeed;

	private Coroutine _directionCoroutine;

	public Vector2 _direction;

	public void OnEnable()
	{
		_workingWiggle = wiggle;
		// With speed 5 and speedVariance 2, the speed lands between 4 and 6 and stays fixed until
		// the next enable.
		_variedSpeed = (speed + Random.Range(-0.5f, 0.5f) * speedVariance);
		_directionCoroutine = StartCoroutine(CalculateDirection());
	}


	public void OnDisable()
	{
		if (_directionCoroutine != null)
		{
			StopCoroutine(_directionCoroutine);
			_directionCoroutine = null;
		}
	}

	private IEnumerator CalculateDirection()
	{
		while (true)
		{
			if (Game.Instance != null && target != null)
			{
				_direction = (target.position - Cached<Transform>().position).normalized.ToVector2();
				var angle = _direction.ToAngleDeg();

				if (_workingWiggle)
				{
					angle = Random.Range(angle - 30f, angle + 30);
				}

				_direction = angle.Vector2FromAngleDeg();
			}
			yield return new WaitForSeconds(Random.Range(0.2f, 0.4f));
		}
	}


	public void OnCollisionStay2D(Collision2D coll)
	{
		if (coll.gameObject.layer != LayerMask.NameToLayer(Layers.Environment)) return;
		if (coll.contacts == null || coll.contacts.Length == 0) return;
		var collision = coll.contacts[0];
		var collisionDirection = (collision.point - Position.ToVector2()).normalized;
		var dot = Vector2.Dot(_direction, collisionDirection);
		// Acts only when the heading points mostly into the contact, within about 45 degrees,
		// since cos 45° is about 0.707. It rotates the heading by 20 degrees and takes the sign
		// from the rotation between contact and heading, so the turn leads away from the contact.
		// The coroutine's next pass replaces this heading.
		if (dot > 0.7f)
		{
			_workingWiggle = false;
			var delta = Quaternion.FromToRotation(collisionDirection, _direction).eulerAngles.z;
			var angle = 20f;
			if (delta > 180) angle *= -1f;
			_direction = Quaternion.Euler(0f, 0f, angle) * _direction;
		}
	}

	public void OnCollisionExit2D(Collision2D coll)
	{
		if (coll.gameObject.layer != LayerMask.NameToLayer(Layers.Environment)) return;
		_workingWiggle = wiggle;
	}

	public void Update()
	{
		if(!Game.Instance.IsActive)
		{
			Cached<Rigidbody2D>().velocity = Vector2.zero;
			return;
		}

		Cached<Rigidbody2D>().velocity = _direction * _variedSpeed;
		Cached<Transform>().up = _direction;
	}
}
