using UnityEngine;

[System.Serializable]
public class PencilControl : MonoBehaviour
{
	public float lerpFactor;
	public GameObject blueprint;
	private Vector3 screenSpace;
	[System.NonSerialized]
	public static Vector3 newLoc;
	private Vector3 leftLoc;
	private Vector3 rightLoc;
	private Vector3 bluePrintOrigPos;
	private Transform openGlove;
	private Transform pencil;
	private Transform myTransform;
	private Camera mainCamera;
	private GameObject startPoint;
	private GameObject endPoint;
	private GameObject startGlove;
	private GameObject endGlove;
	private float timer;
	private float offsetTime;
	[System.NonSerialized]
	public static int navRef;
	private bool bodyLeanZero = true;
	private bool bodyLeanVertZero = true;
	private int prevNav;

	// Called before the first update.
	public void Start()
	{
		//Sets starting values.
		navRef = 1;
		prevNav = 1;
		mainCamera = Camera.main;
		myTransform = transform;
		screenSpace = mainCamera.WorldToScreenPoint(myTransform.position);
		bluePrintOrigPos = blueprint.transform.position;
		
		//Assigns the drawing pencil and the closed glove.
		pencil = myTransform.Find("Pencil");
		if(GUISettingss.showInstructions) pencil.GetComponent<Renderer>().enabled = false;
		else pencil.GetComponent<Renderer>().enabled = true;
		openGlove = myTransform.Find("Pin");
		openGlove.GetComponent<Renderer>().enabled = false;
		startPoint = GameObject.Find("StartPoint");
		endPoint = GameObject.Find("EndPoint");
		startGlove = GameObject.Find("StartPoint/Pin");
		endGlove = GameObject.Find("EndPoint/Pin");
		newLoc = transform.position;
		leftLoc = startPoint.transform.position;
		rightLoc = endPoint.transform.position;
	}
	
	//Detects mouse location, if line is being edited, then move with the mouse.  Only if line is not created.
	public void Update()
	{
		
		if (GUISettingss.isLineEdit && !GUISettingss.lineEnded)
		{
			if(GUISettingss.ps3) 
			{
				if(GUINavegation.paused) return;
				if(Input.GetAxis("Body Lean") == 0 && !InputManager.GetButtonDown("DPR") 
					&& !InputManager.GetButtonDown("DPL")) bodyLeanZero = true;
				if(Input.GetAxis("Body Lean Vert") == 0 && !InputManager.GetButtonDown("DPU") 
					&& !InputManager.GetButtonDown("DPD")) bodyLeanVertZero = true;
									
			
				// A navRef below 4 means the cursor is on the draw row: 0 is the start pin, 1 is
				// the pencil and 2 is the end pin. A value of 4 hands focus to the menu.
				if(navRef < 4)
				{
					//If the player is leaning left, decrement NavRef.
					if(bodyLeanZero) if(Input.GetAxis("Body Lean") < -0.01f || InputManager.GetButtonDown("DPL"))
					{
						bodyLeanZero = false;
						navRef--;
						// navRef is clamped to the range 0 to 2 so it cannot leave the draw row.
						if(navRef < 0) navRef = 0;
					}
				
					//If the player is leaning right, increment NavRef.
					if(bodyLeanZero) if(Input.GetAxis("Body Lean") > 0.01f || InputManager.GetButtonDown("DPR"))
					{
						bodyLeanZero = false;
						navRef++;
						if(navRef > 2) navRef = 2;
					}
					
					//Depending on VR mode or not. Get the up motion and the down mode and hover over buttons to jump.
					if(GUISettingss.vr)
					{
						// VR mode uses the opposite vertical direction to reach the menu, and the
						// return path below mirrors this.
						if(bodyLeanVertZero) if(Input.GetAxis("Body Lean Vert") > 0.01f || InputManager.GetButtonDown("DPU"))
						{
							bodyLeanVertZero = false;
							navRef = 4;
							GUIEditor.focus = -4;
						}
					}
					else
					{
						if(bodyLeanVertZero) if(Input.GetAxis("Body Lean Vert") < -0.01f || InputManager.GetButtonDown("DPD"))
						{
							bodyLeanVertZero = false;
							navRef = 4;
							GUIEditor.focus = -4;
						}
					}
					
					//Show the right pin and pencil depending on hover.
					if(navRef != prevNav)
					{
						pencil.GetComponent<Renderer>().enabled = false;
						openGlove.GetComponent<Renderer>().enabled = false;
						startGlove.GetComponent<Renderer>().enabled = false;
						endGlove.GetComponent<Renderer>().enabled = false;
						if(navRef == 0) startGlove.GetComponent<Renderer>().enabled = true;
						if(navRef == 1) pencil.GetComponent<Renderer>().enabled = true;
						if(navRef == 2) endGlove.GetComponent<Renderer>().enabled = true;
					}
				}
				else
				{
					//Detects if a neg or pos value came up in either vr or not VR mode.
					if(GUISettingss.vr)
					{
						if(bodyLeanVertZero) if(Input.GetAxis("Body Lean Vert") < -0.01f)
						{
							bodyLeanVertZero = false;
							if(!GUISettingss.isHelping && !GUISettingss.isLoading)
							{
								navRef = 1;
								pencil.GetComponent<Renderer>().enabled = true;
							}
						}
						
						//If the user as elected to return to pencil mode.
						if(InputManager.GetButton("DPD") && !GUISettingss.isHelping && !GUISettingss.isLoading)
						{
							navRef = 1;
							pencil.GetComponent<Renderer>().enabled = true;							
						}
					}
					else
					{
						if(bodyLeanVertZero) if(Input.GetAxis("Body Lean Vert") > 0.01f)
						{
							bodyLeanVertZero = false;
							if(!GUISettingss.isHelping && !GUISettingss.isLoading)
							{
								navRef = 1;
								pencil.GetComponent<Renderer>().enabled = true;
							}
						}

						//If the user as elected to return to pencil mode.
						if(InputManager.GetButton("DPU") && !GUISettingss.isHelping && !GUISettingss.isLoading) 
						{
							navRef = 1;	
							//Makes sure it's enabled sometimes no activated
							pencil.GetComponent<Renderer>().enabled = true;
						}
					}
				}
			
				//When the drawing pencil is selected.
				if(navRef == 1)
				{
					//Makes sure the pencil is shown again.
					if(!pencil.GetComponent<Renderer>().enabled && !GUIEditor.showInstructions) pencil.GetComponent<Renderer>().enabled = true;
				
					//Gets left and right glitches with the bony controllers.
					newLoc.x += Input.GetAxis("Body Lean 2") * 200 * Time.deltaTime;
					newLoc.y += Input.GetAxis("Body Lean Vert 2") * 200 * Time.deltaTime;
				
					// The 0.3 dead zone stops stick drift from moving the pencil. The movement
					// speed is 200 units per second.
					if(InputManager.GetAxis("LX") > 0.3f || InputManager.GetAxis("LX") < -0.3f) 
						newLoc.x += InputManager.GetAxis("LX") * 200 * Time.deltaTime;
					if(InputManager.GetAxis("LY") > 0.3f || InputManager.GetAxis("LY") < -0.3f)
						newLoc.y += InputManager.GetAxis("LY") * 200 * Time.deltaTime;
				
					// X is held within plus or minus 2150 and Y within maxCubeHeight, so the
					// pencil stays over the board.
					newLoc.x = Mathf.Clamp(newLoc.x, -2150, 2150);
					newLoc.y = Mathf.Clamp(newLoc.y, -GUISettingss.maxCubeHeight, GUISettingss.maxCubeHeight);
					if(Input.GetButton("Brake")) openGlove.GetComponent<Renderer>().enabled = false;
					if(InputManager.GetButton("A")) openGlove.GetComponent<Renderer>().enabled = false;
					// The pencil eases toward newLoc instead of jumping. The easing depends on
					// frame time, so a higher lerpFactor follows more closely.
					myTransform.position = Vector3.Lerp(myTransform.position, newLoc, lerpFactor * Time.deltaTime);
				
					//Binds the blueprint.
					if(blueprint.transform.position.z < 0) blueprint.transform.position = bluePrintOrigPos;
				}
			
				//When hover over left panel.
				if(navRef == 0)
				{
					leftLoc.y += Input.GetAxis("Body Lean Vert 2") * 200 * Time.deltaTime;
					if(InputManager.GetAxis("LY") > 0.3f || InputManager.GetAxis("LY") < -0.3f) 
						leftLoc.y += InputManager.GetAxis("LY") * 200 * Time.deltaTime;
					leftLoc.y = Mathf.Clamp(leftLoc.y, -GUISettingss.maxCubeHeight, GUISettingss.maxCubeHeight);
					startPoint.transform.position = 
						Vector3.Lerp (startPoint.transform.position, leftLoc, lerpFactor * Time.deltaTime);
				}
			
				//When hover over right panel.
				if(navRef == 2)
				{
					rightLoc.y += Input.GetAxis("Body Lean Vert 2")  * 200 * Time.deltaTime;
					if(InputManager.GetAxis("LY") > 0.3f || InputManager.GetAxis("LY") < -0.3f) 
						rightLoc.y += InputManager.GetAxis("LY") * 200 * Time.deltaTime;
					rightLoc.y = Mathf.Clamp(rightLoc.y, -GUISettingss.maxCubeHeight, GUISettingss.maxCubeHeight);
					endPoint.transform.position = 
						Vector3.Lerp (endPoint.transform.position, rightLoc, lerpFactor * Time.deltaTime);		
				}
				
				prevNav = navRef;
			}
			else
			{
				newLoc = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, 
					Input.mousePosition.y, screenSpace.z));
				// With the mouse, X is held between the two pins, so the pencil never leaves the
				// track span.
				newLoc.x = Mathf.Clamp(newLoc.x, startPoint.transform.position.x, 
					endPoint.transform.position.x);
				myTransform.position = Vector3.Lerp(myTransform.position, 
					newLoc, lerpFactor * Time.deltaTime);
					

				//Bind the blueprint position.
				if(blueprint.transform.position.z < 0) blueprint.transform.position = bluePrintOrigPos;

				//Depending on where the pencil is on the line, draw glove or pencil.
				if(myTransform.position.x < startPoint.transform.position.x + 100) EvalOnPin(0.66666666f, new Vector3(90, 180, 0));
				else if(myTransform.position.x > endPoint.transform.position.x - 100) EvalOnPin(-0.66666666f, new Vector3(90, 220, 0));
				else if(GUISettingss.isLoading || GUISettingss.isSaving || GUISettingss.isHelping || GUISettingss.isTrackOfNewVersion ||
					Input.mousePosition.y < 90 || Input.mousePosition.y > Screen.height - 30) 
					//Don't draw line is a game control has been activated.
				{
					pencil.GetComponent<Renderer>().enabled = false;
					openGlove.GetComponent<Renderer>().enabled = false;
				}
				else 
				{
					pencil.GetComponent<Renderer>().enabled = true;
					openGlove.GetComponent<Renderer>().enabled = false;
				}
			}
		}
		else
		{
			Vector3 hiddenPos = myTransform.position;
			// Moving the pencil far away on Z hides it, as well as the renderers turned off below.
			hiddenPos.z = -50000;
			myTransform.position = hiddenPos;		
			pencil.GetComponent<Renderer>().enabled = false;
			openGlove.GetComponent<Renderer>().enabled = false;
		}
	}
	
	//Evauluates if the pencil should be changed to to open glove.
	public void EvalOnPin(float moveLocal, Vector3 rotate)
	{
		//Don't draw line is a game control has been activated.
		if(GUISettingss.isLoading || GUISettingss.isSaving || GUISettingss.isHelping || GUISettingss.isTrackOfNewVersion ||
			Input.mousePosition.y < 90 || Input.mousePosition.y > Screen.height - 30) 						
		{
			pencil.GetComponent<Renderer>().enabled = false;
			openGlove.GetComponent<Renderer>().enabled = false;
		}
		else 
		{		
			//Shift the glove to be centered between the start and end and enable. (Disable the pencil)
			pencil.GetComponent<Renderer>().enabled = false;
			openGlove.GetComponent<Renderer>().enabled = true;
			Vector3 glovePos = openGlove.localPosition;
			glovePos.x = moveLocal;
			openGlove.localPosition = glovePos;
		}
	}
}
