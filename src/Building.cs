/*
 * Controls the fire visuals and a looping 3D fire sound for one building. Awake collects every
 * child, inactive ones included, whose name contains "Fire". TurnOnFire activates them, configures
 * the AudioSource once and starts a polling coroutine, and TurnOffFire undoes all three. The
 * coroutine plays the loop only while the player is within 20 units, comparing squared distances
 * to avoid a square root.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class Building : MonoBehavclops
{
	public List<GameObject> fireList;

	public SoundLibrary.Sound fireSound;
	public AudioMixerGroup fireMixer;


	public bool dontBurn;

	private float _fireSoundRadius = 20f;

	private float _sqrFireSoundRadius;

	private AudioSource _fireAudio;


	private Coroutine _playerProximityCoroutine;

	private float _playerProximityCheckInterval;

	private bool _isPlayingFireSound;

	private float _sqrPlayerDistance;

	public void Awake()
	{
		_sqrFireSoundRadius = _fireSoundRadius * _fireSoundRadius;
		fireList = new List<GameObject>();
		var children = GetComponentsInChildren<Transform>(true);
		for (var i = 0; i < children.Length; i++)
		{
			if (children[i].name.Contains("Fire"))
			{
				fireList.Add(children[i].gameObject);
			}
		}
	}


	/// <summary>
	/// Returns early on an inactive object because a coroutine cannot be started there. The null
	/// check keeps repeated calls from starting a second polling loop.
	/// </summary>
	public void TurnOnFire()
	{
		if (!gameObject.activeInHierarchy) return;
		for (var i = 0; i < fireList.Count; i++)
		{
			fireList[i].SetActive(true);
		}

		SetupAudioSource();

		if (_playerProximityCoroutine == null)
		{
			_playerProximityCoroutine = StartCoroutine(CheckForPlayer());
		}
	}

	public void TurnOffFire()
	{
		for (var i = 0; i < fireList.Count; i++)
		{
			fireList[i].SetActive(false);
		}

		if (_playerProximityCoroutine != null)
		{
			StopCoroutine(_playerProximityCoroutine);
			_playerProximityCoroutine = null;
		}

		if (_isPlayingFireSound)
		{
			_fireAudio.Stop();
			_isPlayingFireSound = false;
		}
	}

	/// <summary>
	/// Runs once per building. It needs an AudioSource already on this object and fireSound
	/// assigned, which BuildingFireStarter arranges before calling TurnOnFire. maxDistance equals
	/// the polling radius, so the audible range matches where playback is allowed.
	/// </summary>
	private void SetupAudioSource()
	{
		if (_fireAudio != null) return;
		_fireAudio = GetComponent<AudioSource>();
		_fireAudio.clip = fireSound.clip;
		_fireAudio.volume = fireSound.volume;
		_fireAudio.priority = fireSound.priority;
		_fireAudio.loop = true;
		_fireAudio.playOnAwake = false;
		_fireAudio.spatialBlend = 1f;
		_fireAudio.outputAudioMixerGroup = fireMixer;
		_fireAudio.maxDistance = _fireSoundRadius;
	}


	/// <summary>
	/// Polls every 0.3 s while silent and every 0.1 s while playing. Each branch acts only on a
	/// change of state, so a player standing exactly on the radius changes nothing.
	/// </summary>
	private IEnumerator CheckForPlayer()
	{
		_playerProximityCheckInterval = 0.3f;
		while (true)
		{
			if (Game.Instance.IsActive)
			{
				_sqrPlayerDistance = (Game.Instance.player.Position - Position).sqrMagnitude;

				if (_isPlayingFireSound && _sqrPlayerDistance > _sqrFireSoundRadius)
				{
					_fireAudio.Stop();
					_isPlayingFireSound = false;
					_playerProximityCheckInterval = 0.3f;
				}
				else if (!_isPlayingFireSound && _sqrPlayerDistance < _sqrFireSoundRadius)
				{
					_fireAudio.Play();
					_isPlayingFireSound = true;
					_playerProximityCheckInterval = 0.1f;
				}
			}
			yield return new WaitForSeconds(_playerProximityCheckInterval);
		}
	}
}
