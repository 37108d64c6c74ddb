// A plain stand-in of the Crucible SCORM 1.2 tracker of the learning system: not the tracker. Commit
// keeps the score and the lesson status and says so on the log; nothing is sent anywhere.
using System;
using UnityEngine;

namespace Crucible.Tracking
{
	public class SCORM12Tracker : MonoBehaviour
	{
		public float Score { get; set; }
		public Func<bool> CompletionPredicate { get; set; }

		public float CommittedScore { get; private set; }
		public string LessonStatus { get; private set; } = "not attempted";
		public bool Closed { get; private set; }

		public void Commit()
		{
			CommittedScore = Score;
			LessonStatus = CompletionPredicate != null && CompletionPredicate() ? "completed" : "incomplete";
			Debug.Log("[SCORM] committed score " + CommittedScore + ", " + LessonStatus);
		}

		public void Close()
		{
			Closed = true;
			Debug.Log("[SCORM] session closed");
		}
	}
}
