/*
 * Keeps a list of hints found by name. Each frame it advances the timer of every hint that has
 * been started but not yet shown, and shows the hint once its timer reaches its delay. Callers
 * start, hide and reset hints by name; a name with no match is ignored, and with duplicate names
 * only the first match is used.
 */
using System.Collections.Generic;
using UnityEngine;

public class HintManager : MonoBehaviour
{
	public List<HintObject> hintObjects = new List<HintObject>();

	public float extraHintDelayMultiplier = 2f;

	public float hintDelayMax = 10f;

	public bool showHints = true;

	private void Update()
	{
		if (!showHints)
		{
			return;
		}
		for (int i = 0; i < hintObjects.Count; i++)
		{
			if (hintObjects[i].shouldShouldHint && !hintObjects[i].showedHint)
			{
				hintObjects[i].timer += Time.deltaTime;
				if (hintObjects[i].timer >= hintObjects[i].showDelay)
				{
					hintObjects[i].Show();
				}
			}
		}
	}

	public void RestartResetHints()
	{
		foreach (HintObject hintObject in hintObjects)
		{
			// Only hints cleared by ResetHint are reshown here, and the flag is cleared so each is
			// reshown once.
			if (hintObject.wasReset)
			{
				hintObject.Show();
				hintObject.wasReset = false;
			}
		}
	}

	public void ShowHint(string hintName)
	{
		HintObject hintObject = hintObjects.Find((HintObject x) => x.hintName == hintName);
		if (hintObject != null)
		{
			hintObject.StartTimer();
		}
	}

	public void HideHint(string hintName)
	{
		HintObject hintObject = hintObjects.Find((HintObject x) => x.hintName == hintName);
		if (hintObject != null)
		{
			hintObject.Hide();
			// With a multiplier of 2 and a cap of 10, a 3-second delay becomes 6, then 12, which
			// is clamped to 10.
			hintObject.showDelay *= extraHintDelayMultiplier;
			if (hintObject.showDelay >= hintDelayMax)
			{
				hintObject.showDelay = hintDelayMax;
			}
		}
	}

	public void ResetHint(string hintName)
	{
		HintObject hintObject = hintObjects.Find((HintObject x) => x.hintName == hintName);
		if (hintObject != null)
		{
			hintObject.Reset();
		}
	}

	public bool CheckHintShown(string hintName)
	{
		HintObject hintObject = hintObjects.Find((HintObject x) => x.hintName == hintName);
		if (hintObject != null && hintObject.showedHint)
		{
			return true;
		}
		return false;
	}

	public bool CheckHintActive(string hintName)
	{
		if (hintObjects.Find((HintObject x) => x.hintName == hintName) != null && hintObjects.Find((HintObject x) => x.hintName == hintName).isActive)
		{
			return true;
		}
		return false;
	}
}
