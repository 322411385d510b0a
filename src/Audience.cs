/*
 * Plays crowd reactions when the player dies, choosing clips from how long the run lasted, the
 * kill count and how these compare with the best time and best kills. Start subscribes three death
 * handlers on Game.Instance, and OnDestroy removes them. Continuing plays only a reaction, giving
 * up plays only the boo or applause, and game over plays the reaction and then the applause. Both
 * pickers go through PlaySound, which reuses one AudioSource on this object, so a later clip
 * replaces the one playing.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Audience : MonoBehavclops
{
	public void Start()
	{
		Game.Instance.PlayerDiedGameOver += PlayerDiedGameOver;
		Game.Instance.PlayerDiedContinue += PlayerDiedContinue;
		Game.Instance.PlayerDiedGiveUp += PlayerDiedGiveUp;
	}

	public void OnDestroy()
	{
		Game.Instance.PlayerDiedGameOver -= PlayerDiedGameOver;
		Game.Instance.PlayerDiedContinue -= PlayerDiedContinue;
		Game.Instance.PlayerDiedGiveUp -= PlayerDiedGiveUp;
	}


	private void PlayerDiedContinue()
	{
		PlayDiedSound();
	}


	private void PlayerDiedGiveUp()
	{
		PlayGameOverSound();
	}


	private void PlayerDiedGameOver()
	{
		// The game-over sound waits for the death sound plus 0.5 s so they do not overlap; if no
		// death sound exists, sound is null here and it waits 0.5 s.
		var sound = PlayDiedSound();
		Delay((sound != null ? sound.clip.length : 0f)+0.5f, () => {
			PlayGameOverSound();
		});
	}


	/// <summary>
	/// Checks the cases in order and the first match wins. A run under 20 s or exactly 10 kills
	/// gets the aww, and a new best gets the gasp. Above half of either best gets the big laugh: 30
	/// s against a 50 s best gives 0.6. Returns null when the library has no clip.
	/// </summary>
	private SoundLibrary.Sound PlayDiedSound()
	{
		SoundLibrary.Sound result = null;
		if (Game.Instance.GameTime < 20f || Game.Instance.scoreManager.kills == 10)
		{
			result = PlaySound(SoundType.AudienceGameOverAww);
		}
		else if (Game.Instance.scoreManager.isNewBestTime || Game.Instance.scoreManager.isNewBestKills)
		{
			result = PlaySound(SoundType.AudienceGameOverGasp);
		}
		else if (Game.Instance.GameTime / Game.Instance.scoreManager.BestTime > 0.5f ||
		         (float)Game.Instance.scoreManager.kills / Game.Instance.scoreManager.BestKills > 0.5f)
		{
			result = PlaySound(SoundType.AudienceGameOverBigLaugh);
		}
		else
		{
			result = PlaySound(SoundType.AudienceGameOverSmallLaugh);
		}
		return result;
	}


	private void PlayGameOverSound()
	{
		if (Game.Instance.GameTime < 10f || Game.Instance.scoreManager.kills == 5)
		{
			PlaySound(SoundType.AudienceGameOverBoo);
		}
		else if (Game.Instance.scoreManager.isNewBestTime || Game.Instance.scoreManager.isNewBestKills)
		{
			PlaySound(SoundType.AudienceGameOverBigClap);
		}
		else if (Game.Instance.GameTime / Game.Instance.scoreManager.BestTime > 0.9f &&
		         (float)Game.Instance.scoreManager.kills / Game.Instance.scoreManager.BestKills > 0.9f)
		{
			PlaySound(SoundType.AudienceGameOverBigClap);
		}
		else if (Game.Instance.GameTime / Game.Instance.scoreManager.BestTime > 0.7f ||
		         (float)Game.Instance.scoreManager.kills / Game.Instance.scoreManager.BestKills > 0.7f)
		{
			PlaySound(SoundType.AudienceGameOverMedClap);
		}
		else
		{
			PlaySound(SoundType.AudienceGameOverSmallClap);
		}
	}


	/// <summary>
	/// Returns null without touching the AudioSource when the library has no sound of this type.
	/// </summary>
	private SoundLibrary.Sound PlaySound(SoundType soundType)
	{
		var sound = Game.Instance.audio.soundLibrary.RandomSound(soundType);
		if (sound == null) return sound;

		Cached<AudioSource>().clip = sound.clip;
		Cached<AudioSource>().volume = sound.volume;
		Cached<AudioSource>().Play();
		return sound;
	}
}
