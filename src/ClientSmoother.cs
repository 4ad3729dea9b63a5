using System;
using UnityEngine;

[Serializable]
public class ClientSmoother : MonoBehaviour
{
   	private Vector3 pos1;     // position in last last frame
	private Vector3 pos2;     // position in last frame 
	private Vector3 vel1;     // velocity in last frame
	private Vector3 vel2;     // velocity in last last frame
	// we use vel1 and vel2 together with delta pos1 to calculate what position we *should* be in
    public float rangeLimit = 0.5f;
    public float smoother = 0.1f;
    public float exceedLimit = 10.0f;
   
    public void Start()
	{	// initialize positions and velocities
		pos1 = transform.position;
		pos2 = pos1;
		vel1 = Vector3.zero;
		vel2 = Vector3.zero;
		// Smoothing applies only to other players' bikes in an online session; local and offline
		// bikes keep raw movement.
		if (!GUIQuabetix.loggedin) Destroy(this);
		if (GUIQuabetix.loggedin) {
			if (GetComponent<NetworkView>().isMine) Destroy(this);
		}	
	}
 
    public void LateUpdate()
	{
		pos2 = pos1; // "roll over" last position to second last
 
		vel2 = vel1;
		pos1 = transform.position;        // get current position
		vel1 = (pos1 - pos2)/Time.deltaTime;  // get current velocity	       
 
		Vector3 extrapolated;             // calculate where object *should* be 
		// Prediction from the previous position and velocity; deviation from it decides whether to
		// smooth.
		extrapolated = pos2 + Time.deltaTime * vel2; // based on old position and velocity		                                                                            
        float range = (pos1 - extrapolated).magnitude;
 
        // Small errors are below notice and large ones are teleports, so both snap to the received
        // position.
        if (range < rangeLimit || range > exceedLimit) {
            transform.position = pos1;
        } else {
            // calculate position between extrapolated value and received
            // value that is (rangeLimit) amount away from the extrapolated value                                                                                 
			transform.position = extrapolated + (pos1 - extrapolated).normalized * rangeLimit;

            // Slowly move transform to be in line with received position over time
            transform.position = Vector3.Lerp(transform.position,pos1,smoother);

            // update positions to take into account received position                                  
			pos1 = transform.position;
			// Velocity is recomputed from the smoothed position so the next prediction follows the
			// drawn path.
			vel1 = (pos1 - pos2)/Time.deltaTime;  // get new velocity       
        }
	}
}
