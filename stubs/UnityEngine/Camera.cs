// Stand-in for UnityEngine's Camera: the main camera and world/viewport/screen conversion over the whole screen.
namespace UnityEngine
{
	public enum RenderingPath { UsePlayerSettings = -1, DeferredShading = 3 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public RenderTexture targetTexture;

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		// Viewport x and y run 0..1 across the screen; z is the distance in front of the camera.
		public Vector3 WorldToViewportPoint (Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hx = HalfWidth(p.z), hy = HalfHeight(p.z);
			return new Vector3(hx == 0f ? 0.5f : 0.5f + 0.5f * p.x / hx, hy == 0f ? 0.5f : 0.5f + 0.5f * p.y / hy, p.z);
		}

		Vector3 FromViewport (Vector3 position)
		{
			float z = position.z;
			Vector3 p = new Vector3((position.x * 2f - 1f) * HalfWidth(z), (position.y * 2f - 1f) * HalfHeight(z), z);
			return transform.position + transform.rotation * p;
		}

		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			return FromViewport(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		// From the near plane through the screen point.
		public Ray ScreenPointToRay (Vector3 position)
		{
			Vector3 from = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 to = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(from, to - from);
		}

		float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }
		float HalfHeight (float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		float HalfWidth (float z) { return HalfHeight(z) * Aspect; }
	}
}
