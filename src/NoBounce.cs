/*
 * Each frame, matches this object's local rotation and local height to parentCollider, keeping its
 * own local x and z. In the "Game" scene the object is registered with Recorder, unless its root
 * name marks it as a ghost. Ghosts get GhostDuplicator (root "StaticGH") or Replicator (root
 * "TRS") and stop following during replay.
 */
using UnityEngine;
using System;

[Serializable]
public class NoBounce : MonoBehaviour {
	
	public GameObject parentCollider;
	
	private Transform myTransform;
	private bool isInGame;
	private bool isGhost;
	
	public void Start () {
		myTransform = transform;
		isInGame = (Application.loadedLevelName.Equals("Game"));
		
		if(isInGame && !myTransform.root.name.Contains("TRS") && !myTransform.root.name.Contains("StaticGH")) {
			Recorder.Instance.RegisterRecordedObject(myTransform,this.GetType().ToString(), true, true);
		}
		
		isGhost = (myTransform.root.name.Contains("TRS") || myTransform.root.name.Contains("StaticGH"));
		if(isGhost) {
			if(myTransform.root.name.Contains("StaticGH")) {
				GhostDuplicator tempGD = gameObject.AddComponent(typeof(GhostDuplicator)) as GhostDuplicator;
				tempGD.isReal = false;
			}
			else
				gameObject.AddComponent(typeof(Replicator));
		}
	}

	
	public void Update () {
		if(isGhost && GUISettingss.isOnReplay)
			return;
		
		myTransform.localRotation = parentCollider.transform.localRotation;
		Vector3 localPos = myTransform.localPosition;
		// Only y is copied, so the object follows the collider up and down without sliding
		// sideways.
		localPos.y = parentCollider.transform.localPosition.y;
		myTransform.localPosition = localPos;
	}
}
