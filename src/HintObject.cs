/*
 * Holds one hint's state: StartTimer arms it, Show plays its tween forward and marks it shown,
 * Hide reverses it and zeroes the timer, and Reset also clears the shown flag.
 */
using System;

[Serializable]
public class HintObject
{
	public string hintName;

	public UITweener hintTween;

	public float showDelay;

	public bool showedHint;

	public bool shouldShouldHint;

	public bool wasReset;

	public bool isActive;

	public float timer;

	public void StartTimer()
	{
		shouldShouldHint = true;
	}

	public void Show()
	{
		showedHint = true;
		shouldShouldHint = false;
		hintTween.PlayForward();
		isActive = true;
	}

	public void Hide()
	{
		if (shouldShouldHint || showedHint)
		{
			shouldShouldHint = false;
			timer = 0f;
			hintTween.PlayReverse();
			isActive = false;
		}
	}

	public void Reset()
	{
		Hide();
		showedHint = false;
		wasReset = true;
	}
}
