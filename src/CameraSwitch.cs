using U = UnityEngine;
using U2 = UnityEngine.Events;
using S = System;
using S2 = System.Collections;
using System;
using UnityEngine;

[S.Serializable]
public class CameraSwitch : U.MonoBehaviour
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
