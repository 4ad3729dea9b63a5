// Stand-in for UnityEngine.VR: no headset is present.
namespace UnityEngine.VR
{
	public static class InputTracking
	{
		public static void Recenter () {}
	}
}
