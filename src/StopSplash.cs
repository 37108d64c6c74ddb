/*
 * Keeps the first instance across scene loads and destroys later copies; the static flag means the
 * splash tween, reset to its start, plays only once, one second after the first Start.
 */
using System;
using UnityEngine;

public class StopSplash : MonoBehaviour
{
	public TweenAlpha splashTween;

	public static bool showedSplash = false;

	public static StopSplash instance;

	private void Start()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		if (!showedSplash)
		{
			Debug.Log("Splash");
			splashTween.Sample(0f, isFinished: false);
			Task.DeferredCall(1f, splashTween.PlayForward);
		}
		showedSplash = true;
		UnityEngine.Object.DontDestroyOnLoad(this);
	}
}
