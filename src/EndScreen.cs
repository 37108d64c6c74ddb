/*
 * Drives an end-of-round screen. Callers fill its labels, the certificate toggles and a star image
 * through the setters. Show then enables the restart button and plays the opening tween group,
 * while Hide plays the group for a start-button press. The setters write straight to their
 * widgets, so any of them can be called before or after Show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndScreen : MonoBehaviour
{
	public TweenGroup onStart;

	public TweenGroup startButtonPressed;

	public TweenGroup menuButtonPressed;

	[SerializeField]
	private UILabel mainLabel;

	[SerializeField]
	private UILabel scoreLabel;

	[SerializeField]
	private UILabel feedbackLabel;

	[SerializeField]
	private ToggleEnabled restartButton;

	public ToggleEnabled certificateToggle;

	public ToggleEnabled certificateLabelToggle;

	public UILabel safetyFactorLabel;

	public UILabel fallsLabel;

	[SerializeField]
	private UITexture starsTexture;

	[SerializeField]
	private Texture zeroStars;

	[SerializeField]
	private Texture oneStar;

	[SerializeField]
	private Texture twoStars;

	[SerializeField]
	private Texture threeStars;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetMainText(string text)
	{
		mainLabel.text = text;
	}

	public void SetScoreString(string input)
	{
		scoreLabel.text = input;
	}

	public void SetSafetyFactor(string input)
	{
		safetyFactorLabel.text = input;
	}

	public void SetFeedbackText(string feedback)
	{
		feedbackLabel.text = feedback;
	}

	public void SetFallsCount(int input)
	{
		fallsLabel.text = input.ToString();
	}

	/// <summary>
	/// Both toggles are switched together so the button and its label stay in step.
	/// </summary>
	public void ToggleCertificateButton(bool on)
	{
		if (on)
		{
			certificateToggle.Enable();
			certificateLabelToggle.Enable();
		}
		else
		{
			certificateToggle.Disable();
			certificateLabelToggle.Disable();
		}
	}

	/// <summary>
	/// Only counts 0 to 3 pick a texture; any other count, or a missing texture widget, leaves the
	/// current image as it was.
	/// </summary>
	public void SetStars(int stars)
	{
		if (starsTexture == null)
		{
			return;
		}
		if (stars == 0)
		{
			starsTexture.mainTexture = zeroStars;
		}
		else if (stars == 1)
		{
			starsTexture.mainTexture = oneStar;
		}
		else if (stars == 2)
		{
			starsTexture.mainTexture = twoStars;
		}
		else if (stars == 3)
		{
			starsTexture.mainTexture = threeStars;
		}
	}

	public void Show()
	{
		restartButton.Enable();
		onStart.Play();
	}

	public void Hide()
	{
		startButtonPressed.Play();
	}

	private IEnumerator HideDelayed()
	{
		Hide();
		yield return new WaitForSeconds(1f);
	}
}
