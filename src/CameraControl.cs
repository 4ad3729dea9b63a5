/*
 * Drives the main camera in two modes, chosen by GUISettingss.isPlayStarted. Before play it is a
 * free editor camera, panned and zoomed by keys, a PS3 pad or two-finger touch, with soft x/y
 * bounds that widen with distance and hard z bounds. During play it first glides to a start spot
 * behind the bike until GUISettingss.isCameraReady is set. It then follows the rider at an
 * absolute z distance, orbiting a look point that leads the bike's velocity by an angle set by
 * behindCam. EditHelper reads the static touching flag to skip drag-selection, and
 * selectingObjects, when set, blocks touch panning.
 */
using UnityEngine;

[System.Serializable]
public class CameraControl : MonoBehaviour {
	Vector3 direction;
	bool isStarting;
	private GameObject motoColl;
	private Vector3 motopos;
	private GameObject moto;
	float extrax;
	float extray;
	float extraz;
	
	private Vector3 myStartingPos;
	private Vector3 myOriginalPos;
	
	private Vector3 initialDirection;
	
	/// <summary>
	/// Slope and offset of the linear map from camera z to the x/y bound, set once in Start.
	/// </summary>
	private float mX, mY;
	private float bX, bY;
	private float limX, limY;
	
	private float smoothvel;
	
	private GameObject tempGobject;
	
	private Transform myTransform;
	
	private Vector3 targetPos;
	
	private Vector3 tempCamPos;
	private Quaternion tempCamRot;
	/// <summary>
	/// Nearest z the following camera may take; the Zoom button moves it within limits that depend
	/// on sideCam.
	/// </summary>
	private float myZLim = -200;
	
	/// <summary>
	/// Yaw in degrees by which the follow target is orbited around the look point each frame.
	/// </summary>
	private float rotLimit;
	
	private float behindCam = 0; //range [0,1] -> cam is behind rider
	private float sideCam = 1f; //range [0,1] -> cam is at side of rider

	/// <summary>
	/// 1 while the Camera axis is held, which speeds up the easing of rotLimit.
	/// </summary>
	private float fastCam = 0; 
	
	/// <summary>
	/// Finger spacing from the previous pinch frame; 0 marks the start of a pinch.
	/// </summary>
	private float prevdistance;
	
	/// <summary>
	/// Helper transform where the wanted camera pose is built each frame before the real camera
	/// eases toward it.
	/// </summary>
	private Transform myTransformTarget;
	
	/// <summary>
	/// When true, two-finger panning and pinching are ignored.
	/// </summary>
	[System.NonSerialized]
	public static bool selectingObjects;
	
	bool isMobile;
	/// <summary>
	/// True while two or more touches are down.
	/// </summary>
	[System.NonSerialized]
	public static bool touching;

	public void Start () 
	{
		touching = false;
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			isMobile = true;
		myTransformTarget = new GameObject().transform;
		AudioListener.volume = 1f;
		myTransform = transform;
		myStartingPos = myTransform.position;
		tempGobject = new GameObject();

		// With maxCamPosZ negative, bX cancels z*mX at z = maxCamPosZ, so the bound grows linearly
		// from 0 there to limCamPosX at minCamPosZ; e.g. limCamPosX 100, minCamPosZ -100 and
		// maxCamPosZ -500 give mX 0.25, bX 125 and limX 50 at z -300.
		mX = GUISettingss.limCamPosX/(GUISettingss.minCamPosZ-GUISettingss.maxCamPosZ);
		mY = GUISettingss.limCamPosY/(GUISettingss.minCamPosZ-GUISettingss.maxCamPosZ);
	
		bX = mX*Mathf.Abs(GUISettingss.maxCamPosZ);
		bY = mY*Mathf.Abs(GUISettingss.maxCamPosZ);
		
		smoothvel = 0;

		behindCam = 0;
		sideCam = 1;
		
		fastCam = 0;



	}
	
	// Update is called once per frame
	public void LateUpdate () {
		if(!GUISettingss.isPlayStarted)
		{

			// The editor camera stays frozen until a skybox is assigned.
			if(RenderSettings.skybox==null)
				return;

			
			limX = myTransform.position.z*mX + bX;
			limY = myTransform.position.z*mY + bY;
			
			// Control or Command held: Ctrl+A and Ctrl+Z are left to selection shortcuts instead of
			// zooming.
			bool isControlPressed = (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand));
			

			
			// Per-frame velocity; keys assign fixed values below, so a held key overrides pad and
			// touch input on that axis.
			direction = Vector3.zero;
			
			if(GUISettingss.ps3 && GUIMouse.show)
			{
			if(InputManager.GetButton("SLT",ControllerID.Controller1))
				direction.z = -0.5f;
			
			if(InputManager.GetButton("SRT",ControllerID.Controller1))
				direction.z = 0.5f;
			
			if(InputManager.GetButton("R3",ControllerID.Controller1))
				direction.z = -InputManager.GetAxis("RY",ControllerID.Controller1)*0.5f;
			else
			{
				direction.x = InputManager.GetAxis("RX",ControllerID.Controller1)*0.5f;
				direction.y = InputManager.GetAxis("RY",ControllerID.Controller1)*0.5f;
			}
			}
			
			if(isMobile)
			{
				if(Input.touchCount < 2)
				{
					prevdistance = 0;
					touching = false;	
				}
				else
					touching = true;
				if(Input.touchCount==2 && !selectingObjects)
					if(Input.GetTouch(0).phase==TouchPhase.Moved)
						if(Input.GetTouch(1).phase==TouchPhase.Moved)
				{
					Vector2 summedPos = Input.GetTouch(0).deltaPosition + Input.GetTouch(1).deltaPosition;
					// Both fingers' deltas are summed and subtracted, so the view pans against the
					// finger motion, scaled by a factor that rises 0.01 for every 250 units z
					// drops.
					float factor = (-myTransform.position.z - GUISettingss.minCamPosZ)/25000+0.01f;
					direction.x = direction.x - summedPos.x*factor*0.5f;	
					direction.y = direction.y - summedPos.y*factor*0.5f;	
				}	
				
				if(Input.touchCount==2 && !selectingObjects)
					if(Input.GetTouch(0).phase==TouchPhase.Moved || Input.GetTouch(1).phase==TouchPhase.Moved)
				{
					Vector2 pos1 = Input.GetTouch(0).position;
					Vector2 pos2 = Input.GetTouch(1).position;
					float distance = (pos1-pos2).magnitude;
					float change;
					// On the first pinch frame only the spacing is recorded; after that, spreading
					// the fingers raises z by 0.1 per pixel.
					if(prevdistance==0)
						change = 0;
					else
					{
						change = distance - prevdistance;
						direction.z = direction.z + change*0.1f;
					}
					prevdistance = distance;
				}
			}
			if(Input.GetKey ("left"))
				direction.x = -0.5f;
			if(Input.GetKey ("right"))
				direction.x = 0.5f;
			if(Input.GetKey ("up"))
				direction.y = 0.5f;
			if(Input.GetKey ("down"))
				direction.y = -0.5f;
			if(Input.GetKey ("a") && !isControlPressed)
				direction.z = 0.5f;
			if(Input.GetKey ("z")  && !isControlPressed)
				direction.z = -0.5f;
			
			
			// direction is scaled by cameraSpeed per second, so it acts as a velocity.
			myTransform.position += 
						direction*Time.deltaTime*GUISettingss.cameraSpeed;
			// x and y limits are soft: an out-of-range position closes 2*deltaTime of the gap per
			// frame instead of snapping, so it can overshoot briefly.
			if(!(myTransform.position.x>=-limX))
			{
			myTransform.position = 
					new Vector3(Mathf.Lerp(myTransform.position.x, 
					-limX, 
					2*Time.deltaTime), 
					myTransform.position.y, 
					myTransform.position.z);
			}
			
			if(!(myTransform.position.x<=limX))
			{
			myTransform.position = 
					new Vector3(Mathf.Lerp(myTransform.position.x, 
					limX, 
					2*Time.deltaTime), 
					myTransform.position.y, 
					myTransform.position.z);
			}
			
			if(!(myTransform.position.y>=-limY))
			{
			myTransform.position = 
					new Vector3(myTransform.position.x, 
					Mathf.Lerp(myTransform.position.y, 
					-limY, 
					2*Time.deltaTime), 
					myTransform.position.z);
			}
			
			if(!(myTransform.position.y<=limY))
			{
			myTransform.position = 
					new Vector3(myTransform.position.x, 
					Mathf.Lerp(myTransform.position.y, 
					limY, 
					2*Time.deltaTime), 
					myTransform.position.z);
			}
			
			// z is snapped hard into [maxCamPosZ, minCamPosZ].
			if(!(myTransform.position.z>=GUISettingss.maxCamPosZ))
			{
			myTransform.position = 
					new Vector3(myTransform.position.x, 
					myTransform.position.y, 
					GUISettingss.maxCamPosZ);
			}
			
			if(!(myTransform.position.z<=GUISettingss.minCamPosZ))
			{
			myTransform.position = 
					new Vector3(myTransform.position.x, 
					myTransform.position.y, 
					GUISettingss.minCamPosZ);
			}
			// The editor view always faces world +z.
			myTransform.rotation = Quaternion.identity;
		}
		else
		{
			// After a crash the camera follows the hips directly and drops the collider object.
			if(GUISettingss.isPilotCrashed)
			{
				motopos = moto.transform.position;
				motoColl = null;
			}
			else 
			if(moto == null)
			{
				// Found by path; until the bike exists the method returns and tries again next
				// frame.
				moto = GameObject.Find("Moto(Clone)/Rider/Hips");
				myOriginalPos = myTransform.position;
				
				if(moto==null)
					return;
				
				motoColl = GameObject.Find("Moto(Clone)/Colliders");
				motopos = motoColl.transform.position;
				
				initialDirection = 
						(motopos+
						new Vector3(0,0,-300)-
						myOriginalPos);
			}
			else
			if(motoColl!=null)
				motopos = motoColl.transform.position;
			else
				motopos = moto.transform.position;
			
			// Until isCameraReady is set, the approach phase in the else branch runs.
			if(GUISettingss.isCameraReady)
			{
				fastCam = 0;
				// The Camera axis shifts behindCam by 0.2 per second, between side view at 0 and
				// behind view at 1.
				if(Input.GetAxis("Camera") > 0.5f)
				{
					behindCam -= 0.2f*Time.deltaTime;
					fastCam = 1;
				}
				
				if(Input.GetAxis("Camera") < -0.5f)
				{
					behindCam += 0.2f*Time.deltaTime;
					fastCam = 1;
				}
				behindCam = Mathf.Clamp(behindCam, 0, 1);
				sideCam = 1 - behindCam;
				
				if(Input.GetButton("Zoom"))
				{

						
					// Zoom pulls the limit back at 25 to 50 units per second; full side view lets
					// it range from -1000 to -200, full behind view from -750 to -150.
					myZLim -= Time.deltaTime * (25+25*sideCam);
					if(myZLim<-(750+250*sideCam))
						myZLim = -(750+250*sideCam);
					
				}
				else
				{
						
						myZLim += Time.deltaTime * (25+25*sideCam);
					if(myZLim>-(150+50*sideCam))
						myZLim = -(150+50*sideCam);
				}
				
				
			
				// tempCamPos is a world position: x trails the bike, y leads it by its vertical
				// speed, and z aims at minus the bike's speed minus 50 to 100, whatever the bike's
				// own z.
				tempCamPos.x = 	Mathf.Lerp(tempCamPos.x, 
							motopos.x, 
							(0.4f+(0.4f)*behindCam)*Time.deltaTime);
				
				extray = (motopos.y + moto.transform.GetComponent<Rigidbody>().velocity.y + (10*behindCam));
				
				tempCamPos.y = Mathf.Lerp(	tempCamPos.y, 
							extray, 
							0.3f*Time.deltaTime);
				
				extraz = -(moto.transform.GetComponent<Rigidbody>().velocity.magnitude*1)-(50+50*sideCam);
				tempCamPos.z = Mathf.Lerp(tempCamPos.z, 
							extraz, 
							0.3f*Time.deltaTime);
				
				// myZLim never rises above -150, so the follow camera's z stays at or below that.
				tempCamPos.y = Mathf.Clamp(tempCamPos.y, -1200,1900);
				tempCamPos.z = Mathf.Clamp(tempCamPos.z, -1000,myZLim);
			
				
				
				targetPos = motopos;
				
				// The look point leads the bike along x by its smoothed x velocity, capped at 100
				// units either way.
				smoothvel = Mathf.Lerp(smoothvel, 
									moto.transform.GetComponent<Rigidbody>().velocity.x, 
									(0.3f+(0.3f)*behindCam)*Time.deltaTime);
									
				smoothvel = Mathf.Clamp(smoothvel, -100,100);
				
				targetPos.x = targetPos.x+smoothvel;
				
				// The target is rebuilt from tempCamPos each frame, so the orbit below does not
				// accumulate.
				myTransformTarget.position = tempCamPos;
				myTransformTarget.rotation = tempCamRot;
				
				// Eases toward 30 degrees times behindCam; Mathf.Sign returns 1 at zero, so any x
				// velocity from -10 up gives a positive angle.
				rotLimit = Mathf.Lerp(rotLimit, 30*behindCam*Mathf.Sign(moto.transform.GetComponent<Rigidbody>().velocity.x+10),
								(0.1f+fastCam*2)*Time.deltaTime);
				
				
				
				myTransformTarget.RotateAround(targetPos, Vector3.up, rotLimit);
				
				myTransformTarget.LookAt(targetPos);
				// The real camera closes deltaTime of the remaining gap in position and rotation
				// each frame.
				myTransform.position = Vector3.Lerp(myTransform.position, 
											myTransformTarget.position, 
											Time.deltaTime*1);
				
				myTransform.rotation = Quaternion.Lerp(myTransform.rotation, 
											myTransformTarget.rotation, 
											Time.deltaTime*1);
			}
			else
			{
				
				// Approach phase: move at half cameraSpeed toward a point 300 units in -z from the
				// hips.
				initialDirection = 
						(moto.transform.position+
						new Vector3(0,0,-300)-
						myTransform.position);
				
				myTransform.position = myTransform.position + 
					initialDirection.normalized*Time.deltaTime*
					GUISettingss.cameraSpeed*0.5f;
				
				// x may not fall below the hips' x and z may not rise above world -300.
				if(!(myTransform.position.x>=moto.transform.position.x))
				{
					myTransform.position = 
					new Vector3(moto.transform.position.x, 
					myTransform.position.y,
					myTransform.position.z);
				}
				
				if(!(myTransform.position.z<=-300))
				{
					myTransform.position = 
					new Vector3(myTransform.position.x, 
					myTransform.position.y,
					-300);
				}
				
				// Since z was just capped at -300, this holds only once z sits at -300 with x
				// within 50 units of the hips.
				if(!(Mathf.Abs(myTransform.position.x-moto.transform.position.x)>50))
					if(!(myTransform.position.z<-300))
						GUISettingss.isCameraReady = true;
				
				// Seeds the follow phase with the pose reached here, starting the orbit from 0.
				tempCamPos =  myTransform.position;
				tempCamRot = myTransform.rotation;

				
				rotLimit = 0;
				
			}
		}
	}
}
