using System;
using UnityEngine;

// The trial limit of a locked game, in the Game scene. GameGUI sets check once the rider is half
// way along the track (x >= 0) or 30 s in. A locked game rides the built-in trial tracks (the
// first ten, LevelControl.trialTracks) to the end; on any other track the ride stops there and
// the About screen shows the licence and where to buy, unless a pay-per-play coin pays for the session.
[Serializable]
public class LockControl : MonoBehaviour
{
	[NonSerialized]
	public static bool check;

	public virtual void Start ()
	{
		check = false;
	}

	public virtual void Update ()
	{
		if (!check)
			return;
		check = false;
		if (GUIAbout.unlocked || (GUISettingss.trackType == 0 && GUISettingss.listIndex < 10))
			return;
		if (!GUIAbout.coincharged && GUIAbout.koins > 0)
		{
			GUIAbout.koins--;
			GUIAbout.coincharged = true;
		}
		if (GUIAbout.coincharged)
			return;
		if (GUIQuabetix.loggedin)
			GUIQuabetix.instance.StartCoroutine(GUIQuabetix.instance.Logout());
		Application.LoadLevel("About");
	}
}
