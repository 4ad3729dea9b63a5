// Stand-in for UnityEngine's legacy Animation: no clips are played; the settings are kept.
namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1 }

	public class Animation : Behaviour
	{
		public WrapMode wrapMode;

		public bool Play (string animation) { return true; }
	}
}
