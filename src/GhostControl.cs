/*
 * Each frame destroys this ghost and clears GUISettingss.isGhostByke when a "ColliderContainer"
 * child lies straight above it, or when lineEnded is false.
 */
using UnityEngine;

[System.Serializable]
public class GhostControl : MonoBehaviour {
	public virtual void Update () {
		RaycastHit hit;

		if(Physics.Raycast(transform.position,Vector3.up, out hit)){
			if(hit.transform.parent && hit.transform.parent.name=="ColliderContainer"){
				GUISettingss.isGhostByke=false;
				Destroy(gameObject);
			}
		}

		if(GUISettingss.lineEnded==false){
			GUISettingss.isGhostByke=false;
			Destroy(gameObject);
		}
	}
}
