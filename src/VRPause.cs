using System;
using UnityEngine;

// The pause a SteamVR player asks for from the headset; GUINavegation follows it while in VR.
// VR runs only on a Windows player, so here nothing pauses and it stays false.
[Serializable]
public class VRPause : MonoBehaviour
{
	[NonSerialized]
	public static bool paused;
}
