/*
 * Makes its object follow a VR camera. Outside VR the object destroys itself. In the editor scene
 * it swaps in an editor material. In the game scene it copies the camera's x and y each frame.
 */
using System;
using UnityEngine;

[Serializable]
public class FollowVRCamera : MonoBehaviour
{
public Transform OVRCamera;

public Material editorMat;

public FollowVRCamera()
{
}

public virtual void Start()
{
	if (!GUISettingss.vr)
	{
		Destroy(base.gameObject);
	}
	// Destroy takes effect at the end of the frame, so this check still runs after it is called.
	if (Application.loadedLevelName == "Editor")
	{
		((MeshRenderer)base.transform.GetComponent(typeof(MeshRenderer))).material = editorMat;
	}
}

public virtual void Update()
{
	if (Application.loadedLevelName == "Game")
	{
		Vector3 pos = base.transform.position;
		pos.x = OVRCamera.position.x;
		base.transform.position = pos;
		pos = base.transform.position;
		pos.y = OVRCamera.position.y;
		base.transform.position = pos;
		pos = base.transform.position;
		// Depth is pinned to -60 instead of following the camera.
		pos.z = -60;
		base.transform.position = pos;
	}
}

public virtual void Main()
{
}
}
