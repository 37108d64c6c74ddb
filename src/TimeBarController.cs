/*
 * Drives a slider. FillBar animates it from 0 to 1 over the given seconds; from the start, and
 * again after a fill ends, each frame shows the game's remaining time ratio if a game is set.
 */
using UnityEngine;

public class TimeBarController : MonoBehaviour
{
	private bool barFilled = true;

	private bool startFilling;

	private float timeToFill = 2.5f;

	private float fillTimer;

	public BasicController game;

	private void Start()
	{
		GetComponent<UISlider>().value = 0f;
		fillTimer = 0f;
	}

	private void Update()
	{
		if (startFilling)
		{
			fillTimer += Time.deltaTime;
			// With a length of 2, one second in gives 0.5.
			GetComponent<UISlider>().value = fillTimer / timeToFill;
			if (GetComponent<UISlider>().value >= 1f)
			{
				startFilling = false;
				fillTimer = 0f;
				barFilled = true;
			}
		}
		if (game != null && barFilled)
		{
			GetComponent<UISlider>().value = game.GetRemainingTimeRatio();
		}
	}

	public void FillBar(float length)
	{
		timeToFill = length;
		startFilling = true;
		fillTimer = 0f;
		barFilled = false;
	}
}
