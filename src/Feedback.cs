/*
 * Shows a coloured message on a label and plays an alpha tween from its start, lasting 2.5 seconds
 * unless a length is given; Hide plays the tween forward over 0.3 seconds.
 */
using UnityEngine;

public class Feedback : MonoBehaviour
{
	public enum Goodness
	{
		Good,
		Ok,
		Bad
	}

	public UILabel label;

	public Color goodColor;

	public Color badColor;

	public Color okColor;

	public TweenAlpha anim;

	public void Show(string text, bool good)
	{
		label.color = ((!good) ? badColor : goodColor);
		label.text = text;
		anim.duration = 2.5f;
		anim.PlayForward_FromBeginning();
	}

	/// <summary>
	/// Any value other than Good or Ok, including Bad, falls through to the bad colour.
	/// </summary>
	public void Show(string text, Goodness good)
	{
		if (good == Goodness.Good)
		{
			label.color = goodColor;
		}
		else if (good == Goodness.Ok)
		{
			label.color = okColor;
		}
		else
		{
			label.color = badColor;
		}
		label.text = text;
		anim.duration = 2.5f;
		anim.PlayForward_FromBeginning();
	}

	public void Show(string text, bool good, float showLength)
	{
		label.color = ((!good) ? badColor : goodColor);
		label.text = text;
		anim.duration = showLength;
		anim.PlayForward_FromBeginning();
	}

	public void Hide()
	{
		anim.duration = 0.3f;
		anim.PlayForward();
	}
}
