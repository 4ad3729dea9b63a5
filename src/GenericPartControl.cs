/*
 * Registers this object's transform with the Recorder singleton at start, only in the "Game"
 * scene.
 */
using UnityEngine;

[System.Serializable]
public class GenericPartControl : MonoBehaviour {
	// Use this for initialization
	public virtual void Start () {
		if(Application.loadedLevelName.Equals("Game")) Recorder.Instance.RegisterRecordedObject(transform,GetType().ToString(),true,true);
	}
}
