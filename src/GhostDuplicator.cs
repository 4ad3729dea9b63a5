using UnityEngine;
using System;

[System.Serializable]
public class GhostDuplicator : MonoBehaviour {
	public bool isReal = true; // true if this copies position of player, false if it copies position of moto_static

	private Transform myTransform;
	private Transform myTarget;
	private Transform myRoot;
	private int myID = 0;
	private bool canBegin;

	public void Start(){
		myTransform = transform;
		Begin();
	}

	/// <summary>
	/// This collects the path below the "Moto" root, for example "Suspensi/Roda", and maps it to
	/// the same path under the Moto_Static clone for this player.
	/// </summary>
	public void Begin(){
		string path = String.Empty;
		Transform trs = this.transform;
		
		while(trs.name.Contains("Moto") == false)
		{
			path = trs.name + (path.Equals(String.Empty)? path : ("/" + path));
			trs = trs.parent;
		}

		myID = trs.name.Contains("2") == true ? 2 : 1;
		trs = null;

		if(myID == 1)
			path = "Moto_Static(Clone)/" + path;
		else
			path = "Moto_Static(Clone)2/" + path;

		// The last character of the path is dropped, so the target is the object named without its
		// trailing character.
		if (!isReal)
			//substring is used to copy Suspensi - Roda - Motor so it destroys the texts at the end of it (with value 0)
			path = path.Substring(0,path.Length-1);
		
		if(GameObject.Find(path) != null)
		{
			myTarget = GameObject.Find(path).transform;
			myRoot = myTarget.root;
		}

		canBegin = true;
	}

	public void LateUpdate(){
		if(canBegin == false)
			return;

		// In a replay, once the target's root is gone, both the target and this ghost are removed.
		if(GUISettingss.isOnReplay && myRoot == null)
		{
			if(myTarget)
				Destroy(myTarget.gameObject);
			Destroy(this.gameObject);
		}

		if(myTarget)
		{
			myTransform.position = myTarget.position;
			myTransform.rotation = myTarget.rotation;
		}
	}
}
