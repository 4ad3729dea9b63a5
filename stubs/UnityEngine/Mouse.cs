// Stand-in for the engine's mouse messages: OnMouseEnter/Over/Exit and OnMouseDown/Drag/Up on the collider under the mouse.
namespace UnityEngine
{
	internal static class MouseEvents
	{
		static GameObject over, pressed;
		static Vector3 at;

		internal static void Reset () { over = pressed = null; at = new Vector3(-1f, -1f, 0f); }

		// Once a frame before Update, as the engine does: the nearest collider on the main camera's ray through the mouse gets
		// the press; the object pressed gets the drags and the release, wherever the mouse then is. The ray is cast again
		// only when the mouse moves or is pressed.
		internal static void Send ()
		{
			Camera camera = Camera.main;
			RaycastHit hit;
			GameObject under = over;
			if (Input.mousePosition != at || Input.GetKeyDown(KeyCode.Mouse0))
				under = camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity) ? hit.collider.gameObject : null;
			at = Input.mousePosition;
			if (Input.GetKeyDown(KeyCode.Mouse0))
			{
				pressed = under;
				Tell(pressed, "OnMouseDown");
			}
			else if (!Input.GetKey(KeyCode.Mouse0))
			{
				Tell(pressed, "OnMouseUp");
				pressed = null;
			}
			else Tell(pressed, "OnMouseDrag");
			if (under != over)
			{
				Tell(over, "OnMouseExit");
				Tell(under, "OnMouseEnter");
			}
			Tell(under, "OnMouseOver");
			over = under;
		}

		static void Tell (GameObject go, string message)
		{
			if (Object.Alive(go) && go.activeInHierarchy) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
