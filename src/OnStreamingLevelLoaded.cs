/*
 * Polls once per frame until every listed streamed level can be loaded, then fires the configured
 * events once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class OnStreamingLevelLoaded : MonoBehaviour
{
    [SerializeField]
    private List<string> levels;

    [SerializeField]
    private List<EventDelegate> events;

    IEnumerator Start()
    {
        List<string> _levels = new List<string>(levels);

        while (_levels.Count > 0)
        {
            // Only the head of the copied list is checked, so levels clear in list order.
            if (Application.CanStreamedLevelBeLoaded(_levels[0]))
                _levels.RemoveAt(0);

            yield return null;
        }

        EventDelegate.Execute(events);
    }
}
