/*
 * Passes the required tracker component on this object to TrackerControl at Start.
 */
using Crucible.Tracking;
using UnityEngine;

[RequireComponent(typeof(SCORM12Tracker))]
public class TrackerSetup : MonoBehaviour
{
	private void Start()
	{
		TrackerControl.Setup(GetComponent<SCORM12Tracker>());
	}
}
