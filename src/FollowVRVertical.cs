/*
 * In VR sessions, eases its object's height toward a VR camera's height each frame; outside VR the
 * object destroys itself.
 */
using System;
using UnityEngine;

[Serializable]
public class FollowVRVertical : MonoBehaviour
{
public Transform OVRCamera;

public FollowVRVertical()
{
}

public virtual void Start()
{
	if (!GUISettingss.vr)
	{
		Destroy(base.gameObject);
	}
}

public virtual void Update()
{
	if (OVRCamera)
	{
		// The lerp factor is tiny: at 60 fps it is 1/60 × 0.075 ≈ 0.00125 of the remaining gap per
		// frame.
		float newY = Mathf.Lerp(base.transform.position.y, OVRCamera.position.y, Time.deltaTime * 0.075f);
		Vector3 pos = base.transform.position;
		pos.y = newY;
		base.transform.position = pos;
	}
}

public virtual void Main()
{
}
}
