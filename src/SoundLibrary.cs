/*
 * Holds inspector-set clip lists grouped by SoundType and picks one by index or at random, using
 * the first library whose type matches.
 */
using UnityEngine;

public class SoundLibrary : MonoBehavclops
{
	[System.Serializable]
	public class Sound
	{
		public AudioClip clip;

		[Range(0, 1)]
		public float volume = 1.0f;

		[Range(0, 255)]
		public int   priority = 100;
	}

	[System.Serializable]
	public class Library
	{
		public SoundType type;

		public Sound[] sounds;
	}

	public Library[] libraries;

	public Sound RandomSound(SoundType type)
	{
		return SoundAtIndex(type, RandomIndex(type));
	}

	public Sound FirstSound(SoundType soundType)
	{
		return SoundAtIndex(soundType, 0);
	}

	public Sound SoundAtIndex(SoundType soundType, int index)
	{
		var sounds = SoundsForType(soundType);

		// A type with no library, or an index at or past the end, gives null.
		if (sounds != null && index < sounds.Length)
		{
			return sounds[index];
		}

		return null;
	}

	private int RandomIndex(SoundType soundType)
	{
		var sounds = SoundsForType(soundType);
		if (sounds == null)
		{
			return 0;
		}
		// The int overload excludes the maximum, so three sounds give 0, 1 or 2. An empty array
		// gives 0, which SoundAtIndex turns into null.
		return Random.Range(0, sounds.Length);
	}

	private Sound[] SoundsForType(SoundType soundType)
	{
		foreach (var lib in libraries)
		{
			if (soundType == lib.type)
			{
				return lib.sounds;
			}
		}

		return null;
	}
}
