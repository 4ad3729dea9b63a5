using UnityEngine;

[System.Serializable]
public class HandControl : MonoBehaviour {
	/// <summary>
	/// Names of the hand segments; nothing in the game reads them.
	/// </summary>
	public string[] handParts;
	private Component[] theTransforms;
	
	private Transform tmpTransform;
	private int i;
	private bool hasReset;
	private string[] segments;
	
	// Initialization
	public virtual void InitScript () {
	}
}
