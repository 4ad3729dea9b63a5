// Stand-in for UnityEngine's Light: intensity and shadow settings as data.
namespace UnityEngine
{
	public enum LightShadows { None = 0 }

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public LightShadows shadows;
	}
}
