/*
 * Serializable pair of a point and its up direction vector.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class LineSection{
	public Vector3 point;
	public Vector3 upDir;
}
