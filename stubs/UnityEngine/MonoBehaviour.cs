// Stand-in for Unity's Behaviour, MonoBehaviour and coroutines: not Unity. The frame loop that drives
// them is EngineHost.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		[SerializeField] private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				// Setting this to true calls no OnEnable in this stub, unlike Unity, which calls
				// it when the object is active.
				if (!value && this is MonoBehaviour mb && mb.awoken) EngineHost.Call(mb, "OnDisable", new object[0], out _);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }

		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutine(routine); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
		internal int resumeFrame;
		internal bool done;
	}

	/// <summary>Waits on scaled game time.</summary>
	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
