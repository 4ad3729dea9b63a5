using System;
using UnityEngine;

// The Oculus VR radio ("Radio Station", the one sound a pause leaves on); paused is the pause the
// player set there, which GUINavegation takes over when a scene starts. VR runs only on a Windows
// player, so here it stays false.
[Serializable]
public class RadioStation : MonoBehaviour
{
	[NonSerialized]
	public static bool paused;
}
