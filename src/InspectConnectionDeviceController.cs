/*
 * Shows good feedback and then hands game.EndCurrentStep to Task.DeferredCall with a 1f delay;
 * Reset rewinds the device tween, and Start finds the game by object name.
 */
using UnityEngine;

public class InspectConnectionDeviceController : MonoBehaviour
{
	public FallProtectionController game;
	public TweenPosition            deviceTween;

	void Start()
	{
		game = GameObject.Find("FallProtectionController").GetComponent<FallProtectionController>();
	}

	public void Reset()
	{
		deviceTween.ResetToBeginning();
	}

	public void EndStep()
	{
		game.feedback.Show("Good!", Feedback.Goodness.Good);
		Task.DeferredCall(1f, game.EndCurrentStep);
	}
}
