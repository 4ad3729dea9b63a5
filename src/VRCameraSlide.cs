/*
 * Moves a VR camera rig and deactivates it outside VR. In the game scene, after play starts, it
 * eases x and y toward the rider. During replay it targets the colliders object, after a crash the
 * hips, and otherwise the colliders once found, caching both lookups. In the editor scene it pans
 * with controller one's right stick inside a bounded wedge.
 */
using System;
using UnityEngine;

[Serializable]
public class VRCameraSlide : MonoBehaviour
{
private GameObject moto;

private GameObject motoColl;

private Vector3 motopos;

private Transform myTransform;

private Vector3 tempCamPos;

private Vector3 targetPos;

private Vector3 direction;

private float smoothvel;

public Camera centerCamera;

public VRCameraSlide()
{
}

public virtual void Start()
{
	if (!GUISettingss.vr)
	{
		gameObject.SetActive(false);
	}
	myTransform = base.transform;
	if (Application.loadedLevelName == "Game")
	{
		if (GUISettingss.nightMode)
		{
			centerCamera.renderingPath = RenderingPath.DeferredShading;
		}
	}
	if (Application.loadedLevelName == "Editor")
	{
		// Editor panning starts from the rig's placed position.
		targetPos = myTransform.position;
	}
}

public virtual void LateUpdate()
{
	if (Application.loadedLevelName == "Game")
	{
		if (!(GUISettingss.isPlayStarted))
		{
			return;
		}
		if (GUISettingss.isOnReplay)
		{
			if (motoColl == null)
			{
				motoColl = GameObject.Find("Moto(Clone)/Colliders");
			}
			motopos = motoColl.transform.position;
		}
		else if (GUISettingss.isPilotCrashed)
		{
			motopos = moto.transform.position;
			// Clearing this makes later non-crash frames use the hips through the final branch,
			// unless replay finds the colliders again.
			motoColl = null;
		}
		else if (moto == null)
		{
			moto = GameObject.Find("Moto(Clone)/Rider/Hips");
			if (moto == null)
			{
				// The camera stays still until the spawned rider's hips exist.
				return;
			}
			motoColl = GameObject.Find("Moto(Clone)/Colliders");
			motopos = motoColl.transform.position;
		}
		else if (motoColl != null)
		{
			motopos = motoColl.transform.position;
		}
		else
		{
			motopos = moto.transform.position;
		}
		// Positions at or below -9000 are ignored, so the camera keeps its last valid target.
		if (motopos.y > -9000)
		{
			targetPos = motopos;
		}
		// At 60 fps each frame closes about 0.125% of the gap; z is never changed here.
		float newX = Mathf.Lerp(myTransform.position.x, targetPos.x, Time.deltaTime * 0.075f);
		Vector3 pos = myTransform.position;
		pos.x = newX;
		myTransform.position = pos;
		float newY = Mathf.Lerp(myTransform.position.y, targetPos.y, Time.deltaTime * 0.075f);
		pos = myTransform.position;
		pos.y = newY;
		myTransform.position = pos;
	}
	if (Application.loadedLevelName == "Editor")
	{
		direction = Vector3.zero;
		// Deflection up to 0.5 is a dead zone; beyond it the step is twice the axis value per
		// frame.
		if (!(Math.Abs(InputManager.GetAxis("RX", ControllerID.Controller1)) <= 0.5f))
		{
			direction.x = InputManager.GetAxis("RX", ControllerID.Controller1) * 2;
		}
		if (!(Math.Abs(InputManager.GetAxis("RY", ControllerID.Controller1)) <= 0.5f))
		{
			direction.z = InputManager.GetAxis("RY", ControllerID.Controller1) * 2;
		}
		targetPos += direction;
		targetPos.z = Mathf.Clamp(targetPos.z, -2500f, -1250f);
		// The x range narrows with depth: at z = -1250 x may span ±1250, and at z = -2500 it is
		// forced to 0.
		targetPos.x = Mathf.Clamp(targetPos.x, -(2500 + targetPos.z), 2500 + targetPos.z);
		myTransform.position = targetPos;
	}
}

public virtual void Main()
{
}
}
