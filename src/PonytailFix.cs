/*
 * Unparents the object once, moving it and its children to layer 22, then copies toFollow's pose
 * each LateUpdate and destroys itself when toFollow is gone.
 */
using UnityEngine;

[System.Serializable]
public class PonytailFix : MonoBehaviour {
	public Transform toFollow;

	public virtual void LateUpdate () {
		if(transform.parent){
			transform.parent=null;
			SetLayerRecursively(gameObject,22);
		}
		if(!toFollow) Destroy(gameObject);
		else{
			transform.position=toFollow.position;
			transform.rotation=toFollow.rotation;
		}
	}
	public virtual void SetLayerRecursively (GameObject obj,int newLayer)
	{
		obj.layer = newLayer;

		foreach (Transform trans in obj.transform)
			SetLayerRecursively(trans.gameObject, newLayer);    
	}
}
