/*
 * Fades a looping AudioSource in while anything on the named layer is within soundRadius, and out
 * otherwise. The overlap test runs at most every half second. Every active frame starts a 0.2 s
 * tween of the volume field toward 1 or 0 and copies that field into the source.
 */
using UnityEngine;

public class PlaySoundIfNearLayer : MonoBehavclops
{
	public string layer;

	public SoundType soundType;
	public float soundRadius = 10f;
	public UnityEngine.Audio.AudioMixerGroup mixerGroup;

	public AudioSource audioSource;

	private float _lastLayerDistanceCheckTime;
	private bool _isNearPlayer;

	public float volume;


	public void Start()
	{
		// Starts silent so nothing is heard before the first overlap check.
		audioSource.volume = 0f;
		audioSource.loop = true;

		if(mixerGroup != null)
		{
			audioSource.outputAudioMixerGroup = mixerGroup;
		}
	}


	public void Update()
	{
		if (!Game.Instance.IsActive) return;
		CheckForNearLayer();
		PlaySound();
	}

	private void PlaySound()
	{
		if (_isNearPlayer)
		{
			// The tween writes this script's volume field rather than the source, which floatProp
			// finds by name.
			Go.to(this,0.2f,new GoTweenConfig().floatProp("volume",1f,false));
		}
		else
		{
			Go.to(this,0.2f,new GoTweenConfig().floatProp("volume",0f,false));
		}
		audioSource.volume = volume;
	}

	private void CheckForNearLayer()
	{

		if (Time.time - _lastLayerDistanceCheckTime > 0.5f)
		{
			_isNearPlayer = Physics2D.OverlapCircle(Cached<Transform>().position, soundRadius,LayerMask.GetMask(layer)) != null;
			_lastLayerDistanceCheckTime = Time.time;
		}

	}

}
