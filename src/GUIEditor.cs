using System;
using UnityEngine;

// The Editor scene's shared state.
[Serializable]
public class GUIEditor : MonoBehaviour
{
	// Serial of the last piece placed: each new or pasted piece takes the next one for its name.
	[NonSerialized]
	public static int numOfObjects;
	// The editor menu control the gamepad has selected (PencilControl and LineTracer hand it over
	// here): the palette pieces are 0 .. objLen-1 and the other controls are numbered around them.
	[NonSerialized]
	public static int focus;
	// Number of pieces in the terrains' obstacle palette.
	[NonSerialized]
	public static int objLen;
	// While the instructions are up the pencil stays hidden.
	[NonSerialized]
	public static bool showInstructions;

	// A new editing session: no pieces yet, focus on the first piece, instructions as the player set them.
	public virtual void Start ()
	{
		numOfObjects = 0;
		focus = 0;
		objLen = (GameObject.Find("Terrains").GetComponent(typeof(TerrainControl)) as TerrainControl).GetTerrainObjects().Length;
		showInstructions = GUISettingss.showInstructions;
	}
}
