/*
 * Drives one of two scene cameras by following motorcycles and feeding the audio listener's
 * position. Start works out whether this object is the second camera by its name, finds the other
 * camera and makes a helper transform. LateUpdate then picks one state a frame: replay tracking,
 * idle, the second camera's backing-off transition, an intro fly-in that sets the ready flags, or
 * follow modes for two-player split, two-player per-bike and single-bike play. The follow modes
 * smooth the persistent tempCamPos and smoothvel across frames and start from the pose the intro
 * left. Update and the end of LateUpdate both push the z position back to the configured limit
 * when it falls below it or is NaN, and Update pauses or resumes the camera's audio with the
 * recorder.
 */
using System;
using UnityEngine;

[Serializable]
public class GameCamera : MonoBehaviour
{
	
	public  float rotSmooth;
	public  float transitionDistance;
	public  RenderTexture rendTexture;
	public  GameObject audioListen;
	
	
	/// <summary>
	/// Rider hips object, found by scene path; motoColl is the matching collider root and is
	/// preferred for position while it exists.
	/// </summary>
	private GameObject moto;
	private GameObject motoColl;
	private Vector3 motopos;
	private GameObject moto2;
	private GameObject moto2Coll;
	private Vector3 moto2pos;
	private float extrax;		// extra x velocity
	private float extray;		// extra y camera height
	private float extraz;		// extra z camera distance from origin
	/// <summary>
	/// Camera position captured on the first frame the rider is found, used as the origin of
	/// initialDirection.
	/// </summary>
	private Vector3 myOriginalPos;
	private Vector3 initialDirection;
	private Transform myTransform;
	private float smoothvel;	// velocity smoothened
	private Vector3 targetPos;
	/// <summary>
	/// Smoothed camera position carried between frames; each follow mode eases it toward a goal
	/// rather than setting it.
	/// </summary>
	private Vector3 tempCamPos;
	private Vector3 tempMidPoint;
	private Vector3 tempMidVel;
	private Quaternion tempCamRot;
	/// <summary>
	/// Near z limits for zoom, kept within roughly -1000 to -150 by the input code; myZLim2 is only
	/// changed in two-player input.
	/// </summary>
	private float myZLim; 
	private float myZLim2; 
	private float rotLimit;
	private float behindCam; // from 0 (moto focused) to 1 (behind camera focused)
	private float sideCam; // from 0 (wide angle) to 1(zoomed)
	private float fastCam; // 0 when camera is steady, 1 when it goes around
	private float motosDist; // absolute distance between motorcycles
	private float motosDistx; // X distance between motorcycles
	private float motosDisty; // Y distance between motorcycles
 
	private bool secondCam;
	/// <summary>
	/// Found by name in Start and moved in step with this camera when both bikes share one view.
	/// </summary>
	private GameObject theOtherCam;
	private GameObject tempTarget;
	private GameObject listener;
	/// <summary>
	/// Camera x and y from the previous frame, so the listener can be moved by the camera's own
	/// frame-to-frame movement.
	/// </summary>
	private float prevx;
	private float prevy;
	private Vector3 targetListenPos;
	private Vector3 vel1;
	private Vector3 vel2;
	private Vector3 targetVel;
	private AudioSource myAudio;
	/// <summary>
	/// Zero means no online wait is running; otherwise the Time.time when waiting for the opponent
	/// began.
	/// </summary>
	private float onlineTime;
	/// <summary>
	/// Hidden helper transform where the single-bike pose is built before this camera eases toward
	/// it.
	/// </summary>
	private Transform myTransformTarget;
	/// <summary>
	/// Set once the first intro finishes offline, so later intros only line up x and y and keep the
	/// current z.
	/// </summary>
	private bool restarted;
	private bool isMobile;

	/// <summary>
	/// Starting sideCam at 1 matches behindCam at 0 before the single-bike branch first computes
	/// it.
	/// </summary>
	public GameCamera()
	{
		sideCam = 1;
	}


	public void Start()
	{
		myTransform = transform;
		myAudio = GetComponent<AudioSource>();
		listener = audioListen;
		// Both cameras run this script, and the name alone decides which role this instance plays.
		secondCam = name == "Main Camera2";
		theOtherCam = GameObject.Find(secondCam ? "Main Camera" : "Main Camera2");
		myTransformTarget = new GameObject().transform;
		isMobile = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		// Both zoom limits start at the nearest allowed value.
		myZLim = -200;
		myZLim2 = -200;
	}

	// track height at given position
	public float TrackHeight(Vector3 myPos)
	{
		// Scans consecutive trace points for the segment whose x range holds myPos.x and returns
		// the left point's y as a step value without interpolation. With points (0,5),(10,8), x=4
		// returns 5 and x=0 falls through to 0, as do x beyond the last point and a trace shorter
		// than two points.
		for(int i = 0; i<TerrainControl.trace.Count - 1; i++)
		{
			if ((TerrainControl.trace[i].x) < myPos.x && myPos.x <= TerrainControl.trace[i+1].x)
				return TerrainControl.trace[i].y;
		}
		return 0;	
	}


	public void LateUpdate()
	{
		// During replay only the bike positions and the second-view flag are updated; the camera
		// is not moved and the method returns early.
		if (GUISettingss.isOnReplay)
		{
			if (motoColl == null)
				motoColl = GameObject.Find("Moto(Clone)/Colliders");
			motopos = motoColl.transform.position;

			if (GUISettingss.gameMode == 1)
			{
				if (moto2Coll == null)
					moto2Coll = GameObject.Find("Moto2/Colliders");
				moto2pos = moto2Coll.transform.position;
				motosDist = (motopos - moto2pos).magnitude;
				motosDistx = Mathf.Abs(motopos.x - moto2pos.x);

				// The bikes count as split once they are more than 500 units apart in x.
				if (motosDistx > 500)  
					GUINavegation.showSecondCamera = true;
				else
					GUINavegation.showSecondCamera = false;
			}
			else if (GUISettingss.gameMode == 2)
			{
				if (moto2Coll == null)
					moto2Coll = GameObject.Find("Moto2/Colliders");
				moto2pos = moto2Coll.transform.position;
				GUINavegation.showSecondCamera = true;
			}
			return;
		}

		myAudio.volume = GUISettingss.volumeFX * 0.2f;
		
		// when it's idle show the background
		if ((!GUISettingss.isPlayStarted && !secondCam))
		{
			if (RenderSettings.skybox == null)
				return;
		}
		else if (GUISettingss.multiplayer 
            && !GUISettingss.isPlayStarted2 && secondCam)
		{
			if (RenderSettings.skybox == null)
				return;

			// The second camera backs away along -z until it reaches -transitionDistance while its
			// rotation eases toward identity.
			if (myTransform.position.z >= -transitionDistance) 
			{
				Vector3 pos = myTransform.position;
				pos.z -= Time.deltaTime*GUISettingss.cameraSpeed*0.75f;
				myTransform.position = pos;
			}
			myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.identity, Time.deltaTime*1);
		}
		else
		{
			
			// After a crash the hips position is followed and the collider reference is dropped,
			// so later frames use the hips through the final branch below.
			if (GUISettingss.isPilotCrashed) 
			{
                if (moto)
				    motopos = moto.transform.position;

 				motoColl = null;
			}
			else if (moto == null)
			{
				// The rider is looked up lazily and the frame returns until it exists.
				moto = GameObject.Find("Moto(Clone)/Rider/Hips");
				myOriginalPos = myTransform.position;

                if (moto == null)
                    return;

				motoColl = GameObject.Find("Moto(Clone)/Colliders");
				motopos = motoColl.transform.position;
				initialDirection = motopos + new Vector3(0, 0, -300) - myOriginalPos;
			} 
			else if( motoColl != null)
			{
				motopos = motoColl.transform.position;
			}
			else 
			{
				motopos = moto.transform.position;
			}

			if (GUISettingss.isPilot2Crashed)
			{
                if (moto2)
				    moto2pos = moto2.transform.position;

                moto2Coll = null; 
			}
			else
			{
				if (GUISettingss.multiplayer && moto2 == null)
				{
					moto2 = GameObject.Find("Moto2/Rider/Hips");
					
					if (moto2 == null)
						return;

					moto2Coll = GameObject.Find("Moto2/Colliders");
					moto2pos = moto2Coll.transform.position;

					if (moto)
						initialDirection = (motopos + moto2pos)/2 + new Vector3(0, 0, -300) - myOriginalPos;
					else
						initialDirection = moto2pos + new Vector3(0, 0, -300) - myOriginalPos;
				}

				if (moto2 != null)
				{
					if (moto2Coll != null)
						moto2pos = moto2Coll.transform.position;
					else
						moto2pos = moto2.transform.position;
				}
			}

			// sets the camera with movement in multiplayer
			if ((GUISettingss.isCameraReady && !secondCam) || 
                (GUISettingss.isCameraReady2 && secondCam))
			if (GUISettingss.multiplayer && ! GUISettingss.vr)
			{
				// Zoom2 reads RY of controller 1 and Zoom that of controller 2, both negated.
				float Zoom2 = - InputManager.GetAxis("RY",1);
				float Zoom = - InputManager.GetAxis("RY",2);
				
				if (Input.GetAxis("Zoom 2") > 0.9f || GUIGameMobile.zoom || Zoom > 0.9f)
				{
					// Each limit moves at 50 units per second, toward -1000 while its zoom is held
					// and back to -200 otherwise.
					myZLim -= Time.deltaTime*50;
					if (myZLim < -1000) myZLim = -1000;
				} 
				else 
				{
					myZLim += Time.deltaTime*50;
					if (myZLim > -200) myZLim = -200;
				}

				if (Input.GetAxis("Zoom") > 0.9f || Zoom2 > 0.9f)
				{
					myZLim2 -= Time.deltaTime*50;
					if (myZLim2 < -1000) myZLim2 = -1000;
				} 
				else 
				{
					myZLim2 += Time.deltaTime*50;
					if (myZLim2 > -200) myZLim2 = -200;
				}

				if(GUISettingss.gameMode == 1)
				{
					motosDist = (motopos - moto2pos).magnitude;
					motosDistx = Mathf.Abs(motopos.x - moto2pos.x);
					motosDisty = Mathf.Abs(motopos.y - moto2pos.y);
					
					// A rigidbody velocity is used when present, else the spawner's stored
					// velocity.
					if (moto.GetComponent<Rigidbody>() != null)
						vel1 = moto.transform.GetComponent<Rigidbody>().velocity;
					else
						vel1 = Spawner.vel1;
					
					if (moto2.GetComponent<Rigidbody>() != null)
						vel2 = moto2.transform.GetComponent<Rigidbody>().velocity;
					else
						vel2 = Spawner.vel2;

					
					if (motosDistx > 500)
					{
						GUINavegation.showSecondCamera = true;
						
						// When split, the second camera takes the bike further along x and the
						// first takes the other.
						if (secondCam)
						{
							if (motopos.x > moto2pos.x)
							{
								tempTarget = moto;
								targetVel = vel1;
							}
							else
							{
								tempTarget = moto2;
								targetVel = vel2;
							}
						}
						else
						{
							if (motopos.x > moto2pos.x)
							{
								tempTarget = moto2;
								targetVel = vel2;
							}
							else
							{
								tempTarget = moto;
								targetVel = vel1;
							}
						}

						// The blend factor (motosDistx-500)*0.002 runs from 0 at a 500 gap to 1 at
						// 1000; at 750 it is 0.5, halfway between the bikes' midpoint and 15 units
						// ahead of this camera's bike. Mathf.Lerp clamps larger gaps at 1.
						tempMidPoint = Vector3.Lerp((motopos + moto2pos)/2, tempTarget.transform.position + new Vector3(15,0,0), (motosDistx-500)*0.002f); 
						tempMidVel = Vector3.Lerp((vel1 + vel2)/2, targetVel, (motosDistx-500)*0.002f);
						tempCamPos.x = Mathf.Lerp (tempCamPos.x, tempMidPoint.x, 0.4f*Time.deltaTime);
						extray = tempMidPoint.y + tempMidVel.y*1; 
						tempCamPos.y = Mathf.Lerp (tempCamPos.y, extray, 0.3f*Time.deltaTime);
						// With no split the distance grows with the gap: motosDistx 300 and
						// motosDisty 50 give -450; a full split switches to the bike-speed
						// distance.
						extraz = Mathf.Lerp(-(motosDistx*1) - motosDisty*1 - 100, -(tempMidVel.magnitude*2) - 300, (motosDistx-500)*0.002f); 
						tempCamPos.z = Mathf.Lerp (tempCamPos.z, extraz, 0.3f*Time.deltaTime);

						tempCamPos.y = Mathf.Clamp(tempCamPos.y, -1200, 1900);
						if (secondCam)
							tempCamPos.z = Mathf.Clamp(tempCamPos.z, -2000, myZLim2);
						else
							tempCamPos.z = Mathf.Clamp(tempCamPos.z, -2000, myZLim);

						targetPos = tempMidPoint;	
						smoothvel = Mathf.Lerp (smoothvel, tempMidVel.x, 0.3f*Time.deltaTime);
						smoothvel = Mathf.Clamp(smoothvel,-100,100);
						targetPos.x += smoothvel*1;
						
						myTransform.position = tempCamPos;
						myTransform.rotation = tempCamRot;
						myTransform.LookAt(targetPos);		
						
						
						if(secondCam)
						{
							// The yaw and the orbit use the same split factor, and the first
							// camera applies them with opposite signs.
							myTransform.Rotate(Vector3.up*Mathf.Lerp(0,-22,(motosDistx-500)*0.002f));
							myTransform.RotateAround(targetPos, Vector3.up, Mathf.Lerp(0,22,(motosDistx-500)*0.002f));	
							// Above 3000 apart the listener moves by the camera's own change since
							// last frame; otherwise it heads to the bikes' midpoint, always at the
							// camera's z.
							if (motosDist > 3000)
							{
								targetListenPos.x = targetListenPos.x + myTransform.position.x - prevx;
								targetListenPos.y = targetListenPos.y + myTransform.position.y - prevy;
								targetListenPos.z = myTransform.position.z;
							}
							else 
							{
								targetListenPos = (motopos + moto2pos)/2;
								targetListenPos.z = myTransform.position.z;
							}
							if (!GUISettingss.vr)
								listener.transform.position = Vector3.Lerp(listener.transform.position, targetListenPos, 0.6f*Time.deltaTime);
							prevx = myTransform.position.x;
							prevy = myTransform.position.y;
						}
						else
						{
							myTransform.Rotate(Vector3.up*Mathf.Lerp(0,22,(motosDistx-500)*0.002f));
							myTransform.RotateAround(targetPos, Vector3.up, Mathf.Lerp(0,-22,(motosDistx-500)*0.002f));	
						}
					}

					else
					{
						GUINavegation.showSecondCamera = false;
							
						tempMidPoint = (motopos + moto2pos)/2;
						tempMidVel = (vel1 + vel2)/2;
						tempCamPos.x = Mathf.Lerp (tempCamPos.x, tempMidPoint.x, 0.4f*Time.deltaTime);
						extray = tempMidPoint.y + tempMidVel.y*1; 
						tempCamPos.y = Mathf.Lerp (tempCamPos.y, extray, 0.3f*Time.deltaTime);
						extraz = -(motosDistx*1) - motosDisty*1 - 100; 
						tempCamPos.z = Mathf.Lerp (tempCamPos.z, extraz, 0.3f*Time.deltaTime);
						
						tempCamPos.y = Mathf.Clamp(tempCamPos.y, -1200, 1900);
						// Min of the two negative limits keeps the farther one, so -200 and -600
						// give -600 and both players' zoom is respected.
						tempCamPos.z = Mathf.Clamp(tempCamPos.z, -2000, Mathf.Min(myZLim,myZLim2));
						targetPos = tempMidPoint;	
						smoothvel = Mathf.Lerp (smoothvel, tempMidVel.x, 0.3f*Time.deltaTime);
						smoothvel = Mathf.Clamp(smoothvel,-100,100);
						targetPos.x += smoothvel*1;
						myTransform.position = tempCamPos;
						myTransform.rotation = tempCamRot;
						myTransform.LookAt(targetPos);	
						
						// In the shared view the first camera also sets the other camera to its
						// pose, so both show the same picture.
						if(!secondCam)
						{
							theOtherCam.transform.position = tempCamPos;
							theOtherCam.transform.rotation = tempCamRot;
							theOtherCam.transform.LookAt(targetPos);

							targetListenPos = tempCamPos;
							if (!GUISettingss.vr)
								listener.transform.position = Vector3.Lerp(listener.transform.position, targetListenPos, 0.6f*Time.deltaTime);
						}
					}
				}
				
				else if (GUISettingss.gameMode == 2)
				{	
					GUINavegation.showSecondCamera = true;
					
					if (secondCam)
						tempTarget = moto2;
					else
						tempTarget = moto;
					
					tempMidPoint = tempTarget.transform.position;
					tempMidVel = (tempTarget.GetComponent<Rigidbody>() != null)?tempTarget.GetComponent<Rigidbody>().velocity:Vector3.zero;
					tempCamPos.x = Mathf.Lerp (tempCamPos.x, tempMidPoint.x, 0.4f*Time.deltaTime);
					extray = tempMidPoint.y + tempMidVel.y*1; 
					tempCamPos.y = Mathf.Lerp (tempCamPos.y, extray, 0.3f*Time.deltaTime);
					extraz = -(tempMidVel.magnitude*2) - 300; 
					tempCamPos.z = Mathf.Lerp (tempCamPos.z, extraz, 0.3f*Time.deltaTime);
					
					tempCamPos.y = Mathf.Clamp(tempCamPos.y, -1200, 1900);
					// Each view follows one player's bike and takes that player's zoom limit.
					tempCamPos.z = Mathf.Clamp(tempCamPos.z, -1000, secondCam ? myZLim : myZLim2);
					targetPos = tempMidPoint;	
					smoothvel = Mathf.Lerp (smoothvel, tempMidVel.x, 0.3f*Time.deltaTime);
					smoothvel = Mathf.Clamp(smoothvel,-100,100);
					targetPos.x += smoothvel*1;
					myTransform.position = tempCamPos;
					myTransform.rotation = tempCamRot;
					myTransform.LookAt(targetPos);		

					if(secondCam)
					{
						// The two per-bike views pitch by 15 degrees in opposite directions.
						myTransform.Rotate(Vector3.right*-15);
						if (motosDist > 3000)
						{
							targetListenPos.x = targetListenPos.x + myTransform.position.x - prevx;
							targetListenPos.y = targetListenPos.y + myTransform.position.y - prevy;
							targetListenPos.z = myTransform.position.z;
						}
						else 
						{
							targetListenPos = (motopos + moto2pos)/2;
							targetListenPos.z = myTransform.position.z;
						}
						if (!GUISettingss.vr)
							listener.transform.position = Vector3.Lerp(listener.transform.position, targetListenPos, 0.6f*Time.deltaTime);
						prevx = myTransform.position.x;
						prevy = myTransform.position.y;
					}
					else
						myTransform.Rotate(Vector3.right*15);
					
				}
			}
			
			// sets the camera with movement
			else 
			{
				// In VR the single-bike branch follows the second bike by putting it in moto and
				// its position in motopos.
				if (GUISettingss.vr)
				{
					GUINavegation.showSecondCamera = true;
					motopos = moto2pos;
					moto = moto2;
					if (moto == null)
						return;
				}

				float Zoom2 = - InputManager.GetAxis("RY",1);
				float xAxis2 = InputManager.GetAxis("RX",1);
				
				// behing - side camera transition when holding left-right right stick
				fastCam = 0;
				if (Input.GetAxis("Camera") > 0.9f || xAxis2 > 0.9f)
				{
					behindCam -= 0.2f*Time.deltaTime;
					fastCam = 1;
				}
				if (Input.GetAxis("Camera") < -0.9f || xAxis2 < -0.9f)
				{
					behindCam += 0.2f*Time.deltaTime;
					fastCam = 1;
				}
				behindCam = Mathf.Clamp(behindCam,0,1);
				sideCam = 1 - behindCam;

				// zoom
				if (Input.GetAxis("Zoom") > 0.9f || GUIGameMobile.zoom || Zoom2 > 0.9f)
				{
					// With sideCam 1 zoom moves 50 units per second down to -1000; with sideCam 0
					// it moves 25 per second down to -750.
					myZLim -= Time.deltaTime*(25 + 25*sideCam);
					if (myZLim < -(750 + 250*sideCam)) myZLim = -(750 + 250*sideCam);
				} 
				else  if (Input.GetAxis("Zoom") < -0.9f || isMobile || Zoom2 < -0.9f)
				{
					myZLim += Time.deltaTime*(25 + 25*sideCam);
					if (myZLim > -(150 + 50*sideCam)) myZLim = -(150 + 50*sideCam);
				} 
				
				
				if (moto.GetComponent<Rigidbody>() != null)
					vel1 = moto.transform.GetComponent<Rigidbody>().velocity;
				else if (GUISettingss.vr)
					vel1 = Spawner.vel2;
				else
					vel1 = Spawner.vel1;
					
				tempCamPos.x = Mathf.Lerp (tempCamPos.x, motopos.x, (0.4f+0.4f*behindCam)*Time.deltaTime);
				extray = motopos.y + vel1.y + 10*behindCam; 
				tempCamPos.y = Mathf.Lerp (tempCamPos.y, extray, 0.3f*Time.deltaTime);
				// Faster bikes push the goal further back: speed 100 with sideCam 1 gives -200.
				extraz = -(vel1.magnitude)*1 - (50 + 50*sideCam); 
				tempCamPos.z = Mathf.Lerp (tempCamPos.z, extraz, 0.3f*Time.deltaTime);
			
				tempCamPos.y = Mathf.Clamp(tempCamPos.y, -1200, 1900);
				tempCamPos.z = Mathf.Clamp(tempCamPos.z, -1000, myZLim);
				targetPos = motopos;	
				smoothvel = Mathf.Lerp (smoothvel, vel1.x, (0.3f+0.3f*behindCam)*Time.deltaTime);
				smoothvel = Mathf.Clamp(smoothvel,-100,100);
				targetPos.x += smoothvel;
				myTransformTarget.position = tempCamPos;
				myTransformTarget.rotation = tempCamRot;
			
				// Mathf.Sign returns 1 for zero, so any x velocity above -10 orbits positively;
				// holding the stick raises the blend rate from 0.1 to 2.1 per second.
				rotLimit = Mathf.Lerp(rotLimit, 30*behindCam*Mathf.Sign(vel1.x + 10), (0.1f+fastCam*2)*Time.deltaTime);
				myTransformTarget.RotateAround(targetPos, Vector3.up, rotLimit);
				myTransformTarget.LookAt(targetPos);	
				
				// The pose is built on the helper transform first, then this camera eases toward
				// it at one unit of blend per second.
				myTransform.position = Vector3.Lerp(myTransform.position, myTransformTarget.position, Time.deltaTime*1);
				myTransform.rotation = Quaternion.Lerp(myTransform.rotation, myTransformTarget.rotation, Time.deltaTime*1);
			}
			
			// camera movement when starting
			else if (secondCam)
			{
				// The second camera flies toward a point 300 units behind its bike, clamped so it
				// never sits left of or nearer than that point.
				initialDirection = moto2pos + new Vector3(0, 0, -300) - myTransform.position;
				myTransform.position += initialDirection.normalized*Time.deltaTime*GUISettingss.cameraSpeed*0.5f;
				if (myTransform.position.x < moto2pos.x)
                {
					Vector3 pos = myTransform.position;
					pos.x = moto2pos.x;
					myTransform.position = pos;
                }
				if (myTransform.position.z > moto2pos.z - 300)
				{
					Vector3 pos = myTransform.position;
					pos.z = moto2pos.z - 300;
					myTransform.position = pos;
				}
			
				// It counts as ready within 70 units of the bike in x and no more than 20 units
				// behind the stop plane.
				if (Mathf.Abs(myTransform.position.x - moto2pos.x) <= 70)
				if (!(myTransform.position.z - moto2pos.z < -320))
					GUISettingss.isCameraReady2 = true;
			
				// Seeding the smoothed pose here lets follow mode start from where the intro
				// stopped.
				tempCamPos = myTransform.position;	
				tempCamRot = myTransform.rotation;
			}
			else
			{
				// The camera holds still while an online wait is running.
				if (onlineTime == 0)
				{
					if (restarted)
						initialDirection = new Vector3(motopos.x, motopos.y, myTransform.position.z) - myTransform.position;
					else
						initialDirection = new Vector3(motopos.x, motopos.y, motopos.z - 300) - myTransform.position;

					myTransform.position += initialDirection.normalized*Time.deltaTime*GUISettingss.cameraSpeed*0.5f;

					if (myTransform.position.x < motopos.x)
					{
						Vector3 pos = myTransform.position;
						pos.x = motopos.x;
						myTransform.position = pos;
					}
				}

				if (Mathf.Abs(myTransform.position.x - motopos.x) <= 70)
                {
					// After a restart only the x check matters, since the restart target keeps the
					// camera's own z.
					if (restarted || !restarted && !(myTransform.position.z - motopos.z < -320))
					{
						if (GUIQuabetix.loggedin)
						{
							if(onlineTime == 0)
								onlineTime = Time.time;
							// After 9 seconds of waiting a message names the opponent; after 120
							// the camera is forced ready and a logout starts.
							if (Time.time - onlineTime > 9)
								GUIQuabetix.errorstring = "Waiting for "+ GUIQuabetix.opponent;
                            
							if (Time.time - onlineTime > 120)
							{
								GUISettingss.isCameraReady = true;
								onlineTime = Time.time + 120;
								GUIQuabetix.errorstring = "Connection timeout. Disconnecting...";
								StartCoroutine(GUIQuabetix.instance.Logout());
								StartCoroutine(GUIQuabetix.instance.FadeMessage());
							}

							// The opponent's bike appearing in the scene ends the wait and sends
							// the ready signal.
							GameObject myEnemy = GameObject.Find("Moto_TRS(Clone)2");
							if (myEnemy)
							{
								GUISettingss.isCameraReady = true;
								GUIQuabetix.instance.SendReady();
								onlineTime = 0;
								GUIQuabetix.errorstring = string.Empty;
							}
						}
						else
						{
							GUISettingss.isCameraReady = true;	
							restarted = true;
						}
					}
                }
				tempCamPos = myTransform.position;	
				tempCamRot = myTransform.rotation;
				rotLimit = 0;

				// Intro audio starts only while it is not already playing and the game is not
				// paused.
				if (!GetComponent<AudioSource>().isPlaying && !GUINavegation.paused)
                {
					AudioListener.volume = 1;
					if (GetComponent<AudioSource>().enabled)
						myAudio.Play();
                }
			}

			// clamp rotation
			float xclamp = (myTransform.eulerAngles.x)%360;
			if (xclamp > 180) xclamp -= 360;
			if (xclamp < 180) xclamp += 360;
			xclamp -= 360;
			if (xclamp < -40)
			{
				Vector3 angles = myTransform.eulerAngles;
				angles.x = -40;
				myTransform.eulerAngles = angles;
			}
			if (xclamp > 40)
			{
				Vector3 angles = myTransform.eulerAngles;
				angles.x = 40;
				myTransform.eulerAngles = angles;
			}
		
			// fix NaN position
			if (!(myTransform.position.z >= GUISettingss.maxCamPosZ))
			{
				Vector3 pos = myTransform.position;
				pos.z = GUISettingss.maxCamPosZ;
				myTransform.position = pos;
			}
		}
	}

	public void Update()
	{
		// fix NaN position
		if (!(myTransform.position.z >= GUISettingss.maxCamPosZ))
		{
			Vector3 pos = myTransform.position;
			pos.z = GUISettingss.maxCamPosZ;
			myTransform.position = pos;
		}
		else AudioListener.volume = 1;

		// Camera audio pauses while the recorder is paused, ending or stopping, and resumes
		// otherwise.
		if (Recorder.Instance.IsPause || Recorder.Instance.IsPlaybackEnded || Recorder.Instance.isStopping)
		{
			if (myAudio && myAudio.enabled && myAudio.isPlaying)
				myAudio.Pause();
		}
		else if (myAudio && myAudio.enabled && !myAudio.isPlaying)
			myAudio.Play();
	}
}
