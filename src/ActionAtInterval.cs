/*
 * Raises DidComplete once when enabled and then every interval seconds until disabled, skipping
 * any tick while Game.Instance.IsActive is false.
 */
using UnityEngine;
using System.Collections;

public class ActionAtInterval : MonoBehaviour
{
	public float interval;

	public event System.Action DidComplete;

	private float _timer;

	private Coroutine _routine;

	public void OnEnable()
	{
		// An interval of zero starts no routine, so DidComplete never fires.
		if (interval != 0)
		{
			_routine = StartCoroutine(DoAction());
		}
	}

	public void OnDisable()
	{
		if (_routine != null)
		{
			StopCoroutine(_routine);
			_routine = null;
		}
	}

	public IEnumerator DoAction()
	{
		while(true)
		{
			if (Game.Instance.IsActive && DidComplete != null)
			{
				DidComplete();
			}

			yield return new WaitForSeconds(interval);
		}
	}
}
