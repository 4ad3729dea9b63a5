// Stands in for the Oculus VR manager: no headset, so its focus and recenter events never fire.
using System;
using UnityEngine;
#pragma warning disable 67

public class OVRManager : MonoBehaviour
{
	public static event Action VrFocusAcquired;
	public static event Action VrFocusLost;

	public static OVRDisplay display = new OVRDisplay();
}

public class OVRDisplay
{
	public event Action RecenteredPose;
}
