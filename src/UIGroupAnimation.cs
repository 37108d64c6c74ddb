/*
 * Runs show and hide sequences as coroutines. Each one fires its first events, waits its delay,
 * then fires its delayed events, and only then updates the shown flag. Toggle does nothing while
 * either sequence runs, but Show and Hide can be called directly and overlap each other. Each flag
 * only stops a second copy of its own sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIGroupAnimation : MonoBehaviour
{
	public List<EventDelegate> initialShowEvents;

	public float showEventsDelay;

	public List<EventDelegate> delayedShowEvents;

	public List<EventDelegate> initialHideEvents;

	public float hideEventsDelay;

	public List<EventDelegate> delayedHideEvents;

	private bool showCoroutineActive;

	private bool hideCoroutineActive;

	private bool shown;

	public void Toggle()
	{
		if (showCoroutineActive || hideCoroutineActive)
		{
			return;
		}
		if (shown)
		{
			Hide();
		}
		else
		{
			Show();
		}
	}

	public void Show()
	{
		if (!showCoroutineActive)
		{
			StartCoroutine(show());
		}
	}

	private IEnumerator show()
	{
		showCoroutineActive = true;
		EventDelegate.Execute(initialShowEvents);
		yield return new WaitForSeconds(showEventsDelay);
		EventDelegate.Execute(delayedShowEvents);
		showCoroutineActive = false;
		shown = true;
	}

	public void Hide()
	{
		if (!hideCoroutineActive)
		{
			StartCoroutine(hide());
		}
	}

	private IEnumerator hide()
	{
		hideCoroutineActive = true;
		EventDelegate.Execute(initialHideEvents);
		yield return new WaitForSeconds(hideEventsDelay);
		EventDelegate.Execute(delayedHideEvents);
		hideCoroutineActive = false;
		shown = false;
	}
}
