using UnityEngine;
using System;

/// <summary>
/// Paints a bike part (Spawner: the chassis model under "Heroic Labs") with one of its styles.
/// </summary>
[Serializable]
public class StyleControl : MonoBehaviour
{
	public Material[] styles;

	public virtual void ChangeStyle (int newStyle)
	{
		if (styles == null || styles.Length == 0)
			return;
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.material = styles[newStyle];
	}
}
