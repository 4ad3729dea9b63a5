/*
 * Tracks whether a rear wheel touches the ground and writes that into Moto2's static rear on-air
 * flags for one of two players. Start waits half a second, then climbs to the nearest ancestor
 * whose name contains "Moto", and picks player 2 if that name contains "2", else player 1. While
 * touching a surface with its tire popped, the wheel stores the rotation from up to the first
 * contact normal.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BackWheel : MonoBehaviour {
	/// <summary>
	/// Stays 0 until Start resolves the rider, and a zero makes every collision callback return
	/// early.
	/// </summary>
	int playerNumber = 0;

	public IEnumerator Start(){
		MeshCollider myCollider = GetComponent(typeof(MeshCollider)) as MeshCollider;

		yield return new WaitForSeconds(0.5f);
		Transform trs = this.transform;
		
		// Requires an ancestor named with "Moto". Without one, trs becomes null and the loop
		// throws.
		while(trs.name.Contains("Moto") == false)
			trs = trs.parent;

		playerNumber = trs.name.Contains("2") == true ? 2 : 1;
		trs = null;
		if((playerNumber == 1 && Moto2.rearPopped == true) || (playerNumber == 2 && Moto2.rearPopped2 == true))
		if (myCollider != null) {
			// Shrinks X and Y to 82.5 percent when the tire is popped, so a scale of 2 becomes
			// 1.65. Z keeps its value.
			float tempX = transform.localScale.x * 0.825f;
			float tempY = transform.localScale.y * 0.825f;

			Vector3 tempScale = transform.localScale;
			tempScale.x = tempX;
			tempScale.y = tempY;
			transform.localScale = tempScale;
		}	
	}
	
	public void OnCollisionEnter(Collision collision) {
		if(playerNumber == 0)
			return;
		if(playerNumber == 1)
			Moto2.isRearOnAir = false;
		else
			Moto2.isRearOnAir2 = false;
	}	
	
	public void OnCollisionStay (Collision collision) {
		if(playerNumber == 0)
			return;

		if(playerNumber == 1 && Moto2.isRearOnAir)
			Moto2.isRearOnAir = false;
		if(playerNumber == 2 && Moto2.isRearOnAir2)
			Moto2.isRearOnAir2 = false;

		if((playerNumber == 1 && Moto2.rearPopped == false) || (playerNumber == 2 && Moto2.rearPopped2 == false))
			return;
		if(collision.contacts.Length == 0)
			return;	
		
		if(playerNumber == 1)
			Moto2.rearRot = Quaternion.FromToRotation(Vector3.up, collision.contacts[0].normal);
		else
			Moto2.rearRot2 = Quaternion.FromToRotation(Vector3.up, collision.contacts[0].normal);
	}	

	public void OnCollisionExit (Collision collision) {
		if(playerNumber == 0)
			return;
		if(playerNumber == 1)
		{
			Moto2.isRearOnAir = true;
		}
		else
		{
			Moto2.isRearOnAir2 = true;
		}
	}
}
