using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for objects that are not MonoBehaviours.
/// </summary>
public class CoroutineProxy : AutoInstantiatingSingleton<CoroutineProxy>
{
	public Coroutine DoDelay(float seconds, System.Action action)
	{
		return StartCoroutine(DelayRoutine(seconds, action));
	}

	private IEnumerator DelayRoutine(float seconds, System.Action action)
	{
		yield return new WaitForSeconds(seconds);

		action();
	}
}
