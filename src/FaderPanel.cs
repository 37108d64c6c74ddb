/*
 * Wraps an NGUI alpha tween for a black fade: FadeToBlack plays it forward from 0, and FadeIn
 * plays it in reverse from 1, each over the given duration.
 */
using UnityEngine;

public class FaderPanel : MonoBehaviour
{
	public TweenAlpha tweenAlpha;
	public UISprite sprite;
	private void Start()
	{
		tweenAlpha = GetComponent<TweenAlpha>();
		sprite = GetComponentInChildren<UISprite>();
	}

	public void SetToBlack()
	{
		tweenAlpha.value = 1;
		sprite.color = new Color(0, 0, 0, 1);
	}

	public void FadeToBlack(float _duration)
	{
		tweenAlpha.value = 0;
		fade(true, _duration);
	}

	public void FadeIn(float _duration)
	{
		tweenAlpha.value = 1;
		fade(false, _duration);
	}

	void fade(bool forward, float _duration)
	{
		tweenAlpha.duration = _duration;
		if (forward) tweenAlpha.PlayForward_FromBeginning();
		else tweenAlpha.PlayReverse_FromBeginning();
	}
}
