using System;
using UnityEngine;

// One piece of a track: its name ("Label-prefabIndex-serial[*extra]"), pose, scale and behaviour.
[Serializable]
public class TrackObstacle
{
	public string name;
	public Vector3 position;
	public Vector3 rotation;
	public float scale;
	public bool isDynamic;

	public TrackObstacle (string name, Vector3 position, Vector3 rotation, float scale, bool isDynamic)
	{
		this.name = name;
		this.position = position;
		this.rotation = rotation;
		this.scale = scale;
		this.isDynamic = isDynamic;
	}
}
