/*
 * Polls every quarter second after enabling. Once the particle system and its children stop being
 * alive, it deactivates the object or despawns it through TrashMan, then stops.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDestructShuriken : MonoBehavclops
{
	public bool OnlyDeactivate;

	void OnEnable()
	{
		StartCoroutine(CheckIfAlive ());
	}

	IEnumerator CheckIfAlive ()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.25f);

			if(!GetComponent<ParticleSystem>().IsAlive(true))
			{
				if (OnlyDeactivate)
				{
					gameObject.SetActive(false);
				}
				else
				{
					TrashMan.despawn(gameObject);
				}
				break;
			}
		}
	}
}
