using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for the game's scripts: cached component look-ups, transform shortcuts, and coroutine
/// helpers that run on this MonoBehaviour.
/// </summary>
public class MonoBehavclops : MonoBehaviour
{
	private Dictionary<Type, Component> _cachedComponents = new Dictionary<Type, Component>();

	public GameObject GameObject
	{
		get { return gameObject; }
	}

	public Vector3 Position
	{
		get { return transform.position; }
		set { transform.position = value; }
	}

	protected Vector3 LocalEulerAngles
	{
		get { return transform.localEulerAngles; }
		set { transform.localEulerAngles = value; }
	}

	protected Vector3 LossyScale
	{
		get { return transform.lossyScale; }
	}

	/// <summary>
	/// A missing component is not cached, so one added later is still found.
	/// </summary>
	public T Cached<T>() where T : Component
	{
		Component component;
		if (_cachedComponents.TryGetValue(typeof(T), out component) && component != null)
		{
			return (T)component;
		}

		T found = GetComponent<T>();
		if (found != null)
		{
			_cachedComponents[typeof(T)] = found;
		}

		return found;
	}

	protected void Delay(float seconds, Action action)
	{
		StartCoroutine(DoDelay(seconds, action));
	}

	/// <summary>
	/// Waits seconds before each call, forever.
	/// </summary>
	protected void Repeat(float seconds, Action action)
	{
		StartCoroutine(DoRepeat(seconds, action));
	}

	protected void Tween(float seconds, Action<float> update)
	{
		StartCoroutine(DoTween(seconds, false, update, null));
	}

	protected void Tween(float seconds, Action<float> update, Action completion)
	{
		StartCoroutine(DoTween(seconds, false, update, completion));
	}

	/// <summary>
	/// With ease, t follows smoothstep t * t * (3 - 2 * t).
	/// </summary>
	protected void Tween(float seconds, bool ease, Action<float> update)
	{
		StartCoroutine(DoTween(seconds, ease, update, null));
	}

	private IEnumerator DoDelay(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);

		action();
	}

	private IEnumerator DoRepeat(float seconds, Action action)
	{
		while (true)
		{
			yield return new WaitForSeconds(seconds);

			action();
		}
	}

	private IEnumerator DoTween(float seconds, bool ease, Action<float> update, Action completion)
	{
		// t starts at 0 and the last call is always exactly 1.
		float time = 0.0f;
		while (time < seconds)
		{
			float t = time / seconds;
			if (ease)
			{
				t = t * t * (3 - 2 * t);
			}
			update(t);

			yield return null;
			time += Time.deltaTime;
		}

		update(1.0f);

		if (completion != null)
		{
			completion();
		}
	}
}
