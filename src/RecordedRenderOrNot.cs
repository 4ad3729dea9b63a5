using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records when its owner shows or hides the object's renderer, and in a replay shows it as it was
/// at the playback time (from the state it had at InitScript).
/// </summary>
[System.Serializable]
public class RecordedRenderOrNot : MonoBehaviour
{
	private Renderer myRenderer;
	private bool startShown;
	private bool shown;
	private List<float> times = new List<float>();
	private List<bool> shows = new List<bool>();
	private int next;

	public virtual void InitScript ()
	{
		myRenderer = GetComponent<Renderer>();
		startShown = myRenderer.enabled;
		shown = startShown;
	}

	public virtual void RecordShowData (float t, bool show)
	{
		if (!Recorder.Instance.IsRecording)
			return;
		times.Add(t);
		shows.Add(show);
	}

	public virtual void Update ()
	{
		if (Recorder.Instance.IsRestart) {
			times.Clear();
			shows.Clear();
			next = 0;
		}
	}

	// After the owner's own LateUpdate, so the recorded state is the one shown.
	public virtual void LateUpdate ()
	{
		Recorder rec = Recorder.Instance;
		if (rec.IsStopping) {
			next = 0;
			shown = startShown;
		}
		else if (rec.IsPlayback) {
			float t = Time.time - rec.StartTime;
			for (; next < times.Count && times[next] <= t; next++)
				shown = shows[next];
			myRenderer.enabled = shown;
		}
	}
}
