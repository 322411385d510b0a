/*
 * Plays engine and horn audio for a car while the player is near. Each active frame it measures
 * the squared distance to the player. From that range and the Car's IsStopped, it picks silence,
 * an idle loop at 0.7 pitch or a moving loop. It also honks at random intervals inside honkRadius.
 * It expects two AudioSources on the object: the first for the motor and the second for the horn.
 */
using UnityEngine;

public class CarSound : MonoBehavclops
{
	public SoundLibrary.Sound idleSound;
	public SoundLibrary.Sound movingSound;
	public SoundLibrary.Sound[] hornSounds;
	public float playRadius;
	public float honkRadius;
	public float honkInterval;

	private float _sqrPlayRadius;
	private float _sqrHonkRadius;

	private float _nextHornTime;

	private float _sqrDistance;

	private AudioSource _motorAudio;
	private AudioSource _hornAudio;

	private enum Mode
	{
		None,
		Idle,
		Moving
	}
	private Mode _mode;


	public void Start()
	{
		_sqrPlayRadius = playRadius * playRadius;
		_sqrHonkRadius = honkRadius * honkRadius;
		var audioSources = GetComponents<AudioSource>();
		_motorAudio = audioSources[0];
		_hornAudio = audioSources[1];
		_motorAudio.maxDistance = playRadius;
		_hornAudio.maxDistance = playRadius;
	}


	public void Update()
	{
		if (!Game.Instance.IsActive)
		{
			SetMode(Mode.None);
			return;
		}
		_sqrDistance = (Game.Instance.player.Position - Position).sqrMagnitude;
		CarNoise();
		Honk();
	}


	private void CarNoise()
	{
		if (_sqrDistance > _sqrPlayRadius)
		{
			SetMode(Mode.None);
		}
		else if (Cached<Car>().IsStopped)
		{
			SetMode(Mode.Idle);
		}
		else
		{
			SetMode(Mode.Moving);
		}
	}


	private void Honk()
	{
		if (_sqrDistance < _sqrHonkRadius && Time.time > _nextHornTime)
		{
			var sound = hornSounds[Random.Range(0, hornSounds.Length)];
			_hornAudio.clip = sound.clip;
			_hornAudio.volume = sound.volume;
			_hornAudio.Play();
			// The next honk comes between half and one and a half intervals later: with
			// honkInterval 4, that is 2 to 6 seconds.
			_nextHornTime = Time.time + Random.Range(0.5f * honkInterval, 1.5f * honkInterval);
		}
	}


	private void SetMode(Mode mode)
	{
		// Returning early on an unchanged mode keeps the looping clip from restarting every frame.
		if (mode == _mode) return;
		_mode = mode;
		if (_mode == Mode.None)
		{
			_motorAudio.Stop();
		}
		else if (_mode == Mode.Idle)
		{
			_motorAudio.clip = idleSound.clip;
			_motorAudio.volume = idleSound.volume;
			_motorAudio.pitch = 0.7f;
			_motorAudio.Play();
		}
		else if (_mode == Mode.Moving)
		{
			_motorAudio.clip = movingSound.clip;
			_motorAudio.volume = movingSound.volume;
			_motorAudio.pitch = 1f;
			_motorAudio.Play();
		}
	}
}
