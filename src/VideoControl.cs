using System;
using UnityEngine;

// The replay capture, in the Game scene: GameGUI's Save Video sets saveVideo and plays the replay
// again; when that replay ends GameGUI marks the video saved, and the frame after, the capture
// clears saveVideo so the end buttons come back.
[Serializable]
public class VideoControl : MonoBehaviour
{
	[NonSerialized]
	public static bool saveVideo;

	private bool ended;

	public virtual void Start ()
	{
		saveVideo = false;
	}

	public virtual void Update ()
	{
		if (saveVideo && Recorder.Instance.IsPlaybackEnded)
		{
			if (ended)
				saveVideo = false;
			ended = true;
		}
		else
			ended = false;
	}
}
