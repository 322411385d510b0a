using System.Collections;
using UnityEngine;

public class Sound
{
	#region Events

	public event System.Action<Sound> DidStop;

	#endregion

	public Sound(AudioClip clip)
	{
		if (clip == null)
		{
			Debug.LogWarning("Sound created without AudioClip");
		}

		_clip   = clip;

		_volume = 1.0f;
		_pitch  = 1.0f;
		_pan    = 0.0f;
		_loop   = false;
	}

	public bool IsPlaying
	{
		get
		{
			// Before the first Play and after a stop there is no source, so the sound counts as
			// not playing.
			if (_source == null)
			{
				return false;
			}

			return _source.isPlaying;
		}
	}

	public float Length
	{
		get
		{
			return _clip.length;
		}
	}

	public bool Loop
	{
		get
		{
			return _loop;
		}
		set
		{
			if (value == _loop)
			{
				return;
			}

			_loop = value;

			// Changes reach the source only while playing; otherwise the next Play applies them.
			if (IsPlaying)
			{
				_source.loop = _loop;
			}
		}
	}

	public float Volume
	{
		get
		{
			return _volume;
		}
		set
		{
			if (value == _volume)
			{
				return;
			}

			_volume = value;

			if (IsPlaying)
			{
				_source.volume = _volume;
			}
		}
	}

	public float Pitch
	{
		get
		{
			return _pitch;
		}
		set
		{
			if (value == _pitch)
			{
				return;
			}

			_pitch = value;

			if (IsPlaying)
			{
				_source.pitch = _pitch;
			}
		}
	}

	public float Pan
	{
		get
		{
			return _pan;
		}
		set
		{
			if (value == _pan)
			{
				return;
			}

			_pan = value;

			if (IsPlaying)
			{
				_source.panStereo = _pan;
			}
		}
	}

	public string Name
	{
		get
		{
			return _clip.name;
		}
	}

	public void Play(AudioSource source)
	{
		_source = source;
		_source.clip     = _clip;
		_source.volume   = Volume;
		_source.pitch    = Pitch;
		_source.panStereo = Pan;
		_source.loop     = Loop;
		_source.Play();

		// A play that is cut short by this one leaves its timer behind unless it is stopped here.
		if (_timer != null)
		{
			CoroutineProxy.Instance.StopCoroutine(_timer);
		}

		// AudioSource raises no event when a clip ends, so this timer raises DidStop once the
		// source stops playing, at the earliest after Length seconds.
		_timer = CoroutineProxy.Instance.StartCoroutine(PlayTimer());
	}

	public void Stop()
	{
		// Stopping a sound that is not playing raises no DidStop.
		if (!IsPlaying)
		{
			return;
		}

		_source.Stop();

		if (_timer != null)
		{
			CoroutineProxy.Instance.StopCoroutine(_timer);
			_timer = null;
		}

		if (DidStop != null)
		{
			DidStop(this);
		}

		_source = null;
	}
	

	#region Internal data

	private AudioClip _clip;

	private AudioSource _source;

	private Coroutine _timer;

	private bool  _loop;
	private float _volume;
	private float _pitch;
	private float _pan;

	#endregion

	#region Internal methods

	private IEnumerator PlayTimer()
	{
		yield return new WaitForSeconds(Length);

		// A loop, or a pitch below 1, plays on past Length.
		while (_source != null && _source.isPlaying) { yield return null; }

		// A null source means Stop already ran and raised DidStop, so it is not raised twice.
		if (_source == null) { yield break; }

		if (DidStop != null)
		{
			DidStop(this);
		}

		_source = null;
	}

	#endregion
}
