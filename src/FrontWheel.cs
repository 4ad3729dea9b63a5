/*
 * Front-wheel counterpart of the rear contact logic. It sets or clears Moto2's front on-air flag
 * for its player and, once the front tire is popped, stores the rotation from up to the first
 * contact normal. Start finds the player from the nearest ancestor named with "Moto", where a "2"
 * in that name means player 2.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FrontWheel : MonoBehaviour {
	int playerNumber = 0;

	public IEnumerator Start(){
		MeshCollider myCollider = GetComponent(typeof(MeshCollider)) as MeshCollider;
		// During replay the wait and rider lookup are skipped entirely, leaving playerNumber at 0.
		if(GUISettingss.isOnReplay == false)
		{
			yield return new WaitForSeconds(0.5f);
			Transform trs = this.transform;

			while(trs.name.Contains("Moto") == false)
				trs = trs.parent;

			playerNumber = trs.name.Contains("2") == true ? 2 : 1;
			trs = null;
			
			if((playerNumber == 1 && Moto2.frontPopped == true) || (playerNumber == 2 && Moto2.frontPopped2 == true))
			if (myCollider != null) {
				// Shrinks X and Y by 0.825 when this rider's front tire is popped, so 2 becomes
				// 1.65. Z keeps its value.
				float tempX = transform.localScale.x * 0.825f;
				float tempY = transform.localScale.y * 0.825f;

				Vector3 tempScale = transform.localScale;
				tempScale.x = tempX;
				tempScale.y = tempY;
				transform.localScale = tempScale;
			}
		}
	}	
	
	public void OnCollisionEnter(Collision collision) {
		if(playerNumber == 1)
			Moto2.isFrontOnAir = false;
		else
			Moto2.isFrontOnAir2 = false;
	}
	
	public void OnCollisionStay (Collision collision) {
		if(playerNumber == 1 && Moto2.isFrontOnAir)
			Moto2.isFrontOnAir = false;
		if(playerNumber == 2 && Moto2.isFrontOnAir2)
			Moto2.isFrontOnAir2 = false;

		if((playerNumber == 1 && Moto2.frontPopped == false) || (playerNumber == 2 && Moto2.frontPopped2 == false))
			return;
		// A contact with no points is ignored, which keeps the previous frontRot.
		if(collision.contacts.Length == 0)
			return;

		if(playerNumber == 1)
			Moto2.frontRot = Quaternion.FromToRotation(Vector3.up, collision.contacts[0].normal);
		else
			Moto2.frontRot2 = Quaternion.FromToRotation(Vector3.up, collision.contacts[0].normal);
	}	
	
	public void OnCollisionExit (Collision collision) {
		if(playerNumber == 1)
		{
			Moto2.isFrontOnAir = true;
		}
		else
		{
			Moto2.isFrontOnAir2 = true;
		}
	}
}
