/*
 * Sets a random share of the child Building components on fire by adding burning, kill-on-contact
 * and audio components to each pick. Start is empty, so SetBuildingsOnFire has to be called from
 * elsewhere. Buildings flagged dontBurn are skipped after being picked, so fewer than the computed
 * count may burn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class BuildingFireStarter : MonoBehavclops
{
	public GameObject deathPrefab;
	public GameObject scorchPrefab;

	public SoundLibrary.Sound fireSound;
	public AudioMixerGroup fireMixer;

	public float percentage = 0.1f;

	public void Start()
	{
	}


	public void SetBuildingsOnFire()
	{
		var buildings = GetComponentsInChildren<Building>(true);
		// The cast truncates. With 25 buildings at 0.1 the product is 2.5, so 2 burn. With fewer
		// than 10 buildings at 0.1, none burn.
		var buildingCount = (int)(buildings.Length * percentage);
		var list = GetListOfRandomBuildingNumbers(buildingCount, buildings.Length);

		for (var i = 0; i < list.Count; i++)
		{
			var buildingIndex = list[i];
			var building = buildings[buildingIndex];
			if (!building.dontBurn)
				SetBuildingOnFire(building);
		}
	}


	/// <summary>
	/// Keeps drawing until it has quantity distinct indices in [0, maxRange), discarding repeats.
	/// Returns an empty list for a zero range or a non-positive quantity.
	/// </summary>
	private List<int> GetListOfRandomBuildingNumbers(int quantity, int maxRange)
	{
		var newList = new List<int>();
		if (maxRange == 0 || quantity <= 0)
		{
			return newList;
		}
		var break_flag = false;
		while (break_flag == false)
		{
			var new_number = UnityEngine.Random.Range(0, maxRange);
			if (newList.IndexOf(new_number) == -1)
			{
				newList.Add(new_number);
			}
			if (newList.Count == quantity)
			{
				break_flag = true;
			}
		}
		return newList;
	}


	private void SetBuildingOnFire(Building building)
	{
		building.GameObject.AddComponent<BurningBuilding>();
		building.GameObject.AddComponent<KillOnContact>();
		AddAudioSource(building);

		// Both the player and follower layers use the scorch prefab as their stain. AddAudioSource
		// runs before TurnOnFire because SetupAudioSource reads the AudioSource and the fireSound
		// and fireMixer fields.
		var layers = new KillOnContact.KillableLayer[2];
		layers[0] = GetPlayerKillableLayer();
		layers[1] = GetFollowerKillableLayer();

		building.Cached<KillOnContact>().killType = KillType.Fire;
		building.Cached<KillOnContact>().killableLayers = layers;
		building.TurnOnFire();
	}


	private KillOnContact.KillableLayer GetPlayerKillableLayer()
	{
		return new KillOnContact.KillableLayer
		{
			layerMask = LayerMask.GetMask(Layers.Player),
			stain = scorchPrefab
		};
	}

	private KillOnContact.KillableLayer GetFollowerKillableLayer()
	{
		return new KillOnContact.KillableLayer
		{
			layerMask = LayerMask.GetMask(Layers.Follower),
			stain = scorchPrefab
		};
	}


	private void AddAudioSource(Building building)
	{
		building.GameObject.AddComponent<AudioSource>();
		building.fireSound = fireSound;
		building.fireMixer = fireMixer;
	}
}
