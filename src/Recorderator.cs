using UnityEngine;

/// <summary>
/// On a game camera: has the camera's path recorded like any other recorded object, so a replay
/// is seen the way the run was (GameCamera leaves the camera alone during a replay).
/// </summary>
[System.Serializable]
public class Recorderator : MonoBehaviour
{
	public virtual void Start ()
	{
		if (Application.loadedLevelName.Equals("Game"))
			Recorder.Instance.RegisterRecordedObject(transform, GetType().ToString(), false, false);
	}

	public virtual void RemoveParent ()
	{
		transform.parent = null;
	}
}
