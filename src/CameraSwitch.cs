/*
 * Holds inspector references to a regular camera, a VR camera, an OVRManager and a SteamVR prefab;
 * its methods are empty.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraSwitch : MonoBehaviour
{
public GameObject cameraOriginal;

public GameObject cameraVR;

public OVRManager ovrManager;

public GameObject steamVRprefab;

public CameraSwitch()
{
}

public virtual void Main()
{
}
}
