/*
 * When the decorate setting is off, replaces the MeshRenderer material with plainMat, once at
 * Start only.
 */
using System;
using UnityEngine;

[Serializable]
public class SwitchMaterial : MonoBehaviour
{
	public Material plainMat;
	
	public virtual void Start()
	{
		if (!GUISettingss.decorate)
		{
			((MeshRenderer)this.transform.GetComponent(typeof(MeshRenderer))).material = plainMat;
		}
	}

	public virtual void Main()
	{
	}
}
