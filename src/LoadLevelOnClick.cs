/*
 * Loads the named scene when clicked, after setting time scale to 1. If pre-load events are
 * listed, they run first and the load is deferred by loadDelay seconds; otherwise it loads at
 * once. An empty name does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[AddComponentMenu("NGUI/Examples/Load Level On Click")]
public class LoadLevelOnClick : MonoBehaviour
{
	public List<EventDelegate> preLoadEvents = new List<EventDelegate>();

	public string levelName;

	public float loadDelay;

	private void OnClick()
	{
		if (!string.IsNullOrEmpty(levelName))
		{
			Time.timeScale = 1f;
			if (preLoadEvents.Count > 0)
			{
				EventDelegate.Execute(preLoadEvents);
				Task.DeferredCall(loadDelay, LoadLevel);
			}
			else
			{
				LoadLevel();
			}
		}
	}

	private void LoadLevel()
	{
		SceneManager.LoadScene(levelName);
	}
}
