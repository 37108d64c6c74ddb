/*
 * Static holder for one SCORM 1.2 tracker, set by Setup; RegisterScore keeps only a higher score,
 * marks completion and commits.
 */
using Crucible.Tracking;
using UnityEngine;

public static class TrackerControl
{
	public static SCORM12Tracker tracker;

	public static void Setup(SCORM12Tracker t)
	{
		tracker = t;
	}

	public static void RegisterScore(float score)
	{
		if (score > tracker.Score)
		{
			tracker.Score = score;
		}
		tracker.CompletionPredicate = () => true;
		tracker.Commit();
	}

	public static void EndTracker()
	{
		tracker.Commit();
		tracker.Close();
	}
}
