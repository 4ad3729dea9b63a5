/*
 * Shows and hides a flat-tire mesh on a front or rear wheel, picking rear when the GameObject name
 * contains "Trase". While shown, the mesh takes the surface rotation Moto2 stores for its player.
 * In the "Game" scene it registers with Recorder and adds a RecordedRenderOrNot, which logs each
 * show or hide with the time since Recorder's StartTime. The player number is found lazily, the
 * first time a popped-and-grounded condition holds.
 */
using UnityEngine;

[System.Serializable]
public class FlatTireControl : MonoBehaviour {
	private bool hasShown = false;
	private bool isBackWheel;

	private Transform myTransform;
	private Transform myParent;
	
	private Quaternion constRot;
	private RecordedRenderOrNot recorder;

	private bool isInGame;
	private int playerNumber;

	public void Start(){
		myTransform = transform;
		myParent = myTransform.parent;
		
		constRot = Quaternion.Euler(0, 90, 0);
		isBackWheel = this.gameObject.name.Contains("Trase");
		isInGame = Application.loadedLevelName.Equals("Game");

		if(isInGame)
		{
			Recorder.Instance.RegisterRecordedObject(this.transform, this.GetType().ToString(), true, true);
			recorder = this.gameObject.AddComponent(typeof(RecordedRenderOrNot)) as RecordedRenderOrNot;
			recorder.InitScript();		
		}
	}	
	
	public void LateUpdate(){
		// While playerNumber is still 0 neither test matches, so the logic below keeps running
		// until the rider is found.
		if((playerNumber == 1 && GUISettingss.isCameraReady == false) || (playerNumber == 2 && GUISettingss.isCameraReady2 == false))
			return;

		if(hasShown)
		{
			myTransform.rotation = isBackWheel == false? (playerNumber==1?Moto2.frontRot:Moto2.frontRot2) : (playerNumber==1?Moto2.rearRot:Moto2.rearRot2);
			if(isBackWheel == true)
			{
				// Uses the local Z angle as the new X angle, fixes Y at 90 and clears Z. The front
				// branch negates it, so a local Z of 30 gives X 30 at the rear and -30 at the
				// front.
				Vector3 wheelEuler = new Vector3(myTransform.localRotation.eulerAngles.z, 90, 0);
				Quaternion wheelRotation = myTransform.localRotation;
				wheelRotation.eulerAngles = wheelEuler;
				myTransform.localRotation = wheelRotation;
			}
			else
			{
				Vector3 wheelEuler = new Vector3(-myTransform.localRotation.eulerAngles.z, 90, 0);
				Quaternion wheelRotation = myTransform.localRotation;
				wheelRotation.eulerAngles = wheelEuler;
				myTransform.localRotation = wheelRotation;
			}
		}
		
		// This checks both players' flags, so before its own number is known a wheel can react to
		// either rider's popped, grounded tire.
		if(hasShown == false)
		if((isBackWheel == false && ((Moto2.frontPopped == true && Moto2.isFrontOnAir == false) || (Moto2.frontPopped2 == true && Moto2.isFrontOnAir2 == false)))
		|| (isBackWheel == true && ((Moto2.rearPopped == true && Moto2.isRearOnAir == false) || (Moto2.rearPopped2 == true && Moto2.isRearOnAir2 == false))))
		{
			if(playerNumber == 0)
			{
				Transform trs = this.transform;
				
				
				while(trs.name.Contains("Moto") == false)
					trs = trs.parent;

				playerNumber = trs.name.Contains("2") == true ? 2 : 1;
				trs = null;
			}

			// Stays hidden while the other rider has any popped tire. hasShown remains false, so
			// this test repeats next frame.
			if((playerNumber == 1 && (Moto2.frontPopped2 == true || Moto2.rearPopped2)) || (playerNumber == 2 && (Moto2.frontPopped == true || Moto2.rearPopped)))
				return;

			hasShown = true;
			myTransform.GetComponent<Renderer>().enabled = true;	
			if(isInGame)
				recorder.RecordShowData(Time.time - Recorder.Instance.StartTime, true);
		}

		// Hides as soon as this wheel's player is marked in the air. The show test above can
		// trigger again on a later frame after landing.
		if(hasShown == true)
		if((isBackWheel == false && ((playerNumber == 1 && Moto2.isFrontOnAir == true) || (playerNumber == 2 && Moto2.isFrontOnAir2 == true)))
		|| (isBackWheel == true && ((playerNumber == 1 && Moto2.isRearOnAir == true) || (playerNumber == 2 && Moto2.isRearOnAir2 == true))))
		{
			hasShown = false;
			myTransform.GetComponent<Renderer>().enabled = false;
			if(isInGame)
				recorder.RecordShowData(Time.time - Recorder.Instance.StartTime, false);
		}

	 }
}
