/*
 * Applies one shared alpha to every SpriteRenderer and TextMesh collected under this object in
 * Awake, keeping each one's RGB, and the fade methods hand Tween a callback that writes Alpha.
 */
using UnityEngine;

public class AlphaGroup : MonoBehavclops
{
	private TextMesh[] _labels;
	private SpriteRenderer[] _sprites;

	private float _alpha = 1.0f;

	public float Alpha
	{
		get
		{
			return _alpha;
		}
		set
		{
			_alpha = value;
			ChangeAlphas();
		}
	}

	public void FadeIn(float time)
	{
		FadeIn(time, null);
	}
	public void FadeIn(float time, System.Action completion)
	{
		Tween(time, (t) => Alpha = t, completion);
	}
	public void FadeOut(float time)
	{
		FadeOut(time, null);
	}
	public void FadeOut(float time, System.Action completion)
	{
		// Mirrors FadeIn, so a t of 0.25 gives Alpha 0.75.
		Tween(time, (t) => Alpha = 1 - t, completion);
	}

	public void Awake()
	{
		// Children that are inactive or added after Awake are not collected and keep their own
		// alpha.
		_labels  = gameObject.GetComponentsInChildren<TextMesh>();
		_sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
	}

	private void ChangeAlphas()
	{
		// Setting Alpha before Awake only stores the value; it reaches the renderers on the next
		// set.
		if (_sprites != null)
		{
			foreach (var sprite in _sprites)
			{
				SetAlpha(sprite, _alpha);
			}
		}

		if (_labels != null)
		{
			foreach (var label in _labels)
			{
				SetAlpha(label, _alpha);
			}
		}
	}

	private void SetAlpha(SpriteRenderer sprite, float alpha)
	{
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
	}

	private void SetAlpha(TextMesh label, float alpha)
	{
		label.color = new Color(label.color.r, label.color.g, label.color.b, alpha);
	}
}
