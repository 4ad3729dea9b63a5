/*
 * Each frame sets the light intensity and uniform scale to one random value from 0.2 to 1.
 */
using UnityEngine;

[System.Serializable]
public class StrobeLight : MonoBehaviour
{
    public virtual void Update()
	{
		float f = .2f + Random.Range(0f, .8f) ;
		(GetComponent("Light") as Light).intensity = f;
		transform.localScale = new Vector3(1f ,1f,1f) * f;
	}
}
