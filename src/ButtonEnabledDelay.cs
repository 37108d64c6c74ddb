/*
 * Briefly disables its ToggleEnabled after a click or an ExecuteDelay call and re-enables it after
 * clickDelay seconds, blocking repeated presses; nothing starts while the object is inactive.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ToggleEnabled))]
public class ButtonEnabledDelay : MonoBehaviour
{

	[SerializeField]
	private float clickDelay = 0.5f;

	private ToggleEnabled toggleEnabled;

	void Start ()
	{
		toggleEnabled = GetComponent <ToggleEnabled> ();
	}

	void OnClick ()
	{
		if (gameObject.activeSelf) {
			StartCoroutine (delay ());
		}
	}

	IEnumerator delay ()
	{
		toggleEnabled.Disable ();
		yield return new WaitForSeconds (clickDelay);
		toggleEnabled.Enable ();
		yield return null;
	}

	public void ExecuteDelay ()
	{
		if (gameObject.activeSelf) {
			StartCoroutine (delay ());
		}
	}
}
