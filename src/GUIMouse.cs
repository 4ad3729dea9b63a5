using UnityEngine;

[System.Serializable]
public class GUIMouse : MonoBehaviour
{
	//cursor style
	public Texture2D cursor;
	public GameObject cursor3D;
	//coordinates
	[System.NonSerialized] public static Vector2 pos;
	[System.NonSerialized] public static bool show;
	[System.NonSerialized] public static bool click;
	/// <summary>
	/// Stick position carried between frames, so the cursor stays put while the stick is inside the
	/// 0.3 dead zone.
	/// </summary>
	private float x, y;
	/// <summary>
	/// Last frame's click, used to detect the button being released.
	/// </summary>
	private bool prevclick;
		
	
	public virtual void Start()
	{
		// init
		if(GUISettingss.vr)
		{
			x = 0;
			y = 1300;
		}
		else
		{	
			x = Screen.width * 0.5f;
			y = Screen.height * 0.5f;
			// The 3D cursor is only used in VR.
			cursor3D.SetActive(false);
		}
		pos.x = x;
		pos.y = y;
		show = false;
		click = false;
		prevclick = false;
	}
	
	public virtual void Update()
	{
		if(GUISettingss.ps3)
		{ 	
			if(show && !GUISettingss.isPlayStarted)
			{
			if(GUISettingss.vr)
			{
				// Movement scales with frame time: LX of 0.5 at a deltaTime of 0.02 moves x by
				// 0.5*200*0.02 = 2.
				if(InputManager.GetAxis("LX",ControllerID.Controller1)>0.3f || InputManager.GetAxis("LX",ControllerID.Controller1)<-0.3f)
				x = pos.x + InputManager.GetAxis("LX",ControllerID.Controller1)*200*Time.deltaTime;
				if(InputManager.GetAxis("LY",ControllerID.Controller1)>0.3f || InputManager.GetAxis("LY",ControllerID.Controller1)<-0.3f)
				y = pos.y + InputManager.GetAxis("LY",ControllerID.Controller1)*200*Time.deltaTime;
				x=Mathf.Clamp(x,-2250,2250);
				y=Mathf.Clamp(y,-1300,1300);
			}
			else
			{
				if(InputManager.GetAxis("LX",ControllerID.Controller1)>0.3f || InputManager.GetAxis("LX",ControllerID.Controller1)<-0.3f)
				x = pos.x + InputManager.GetAxis("LX",ControllerID.Controller1)*100*Time.deltaTime;
				if(InputManager.GetAxis("LY",ControllerID.Controller1)>0.3f || InputManager.GetAxis("LY",ControllerID.Controller1)<-0.3f)
				y = pos.y + InputManager.GetAxis("LY",ControllerID.Controller1)*100*Time.deltaTime;
				x=Mathf.Clamp(x,0,Screen.width - cursor.width);
				// OnGUI draws downward from Screen.height - pos.y, so a lower bound of
				// cursor.height keeps the texture on screen.
				y=Mathf.Clamp(y,0+cursor.height,Screen.height);
			}
			pos = new Vector2(x, y);
			if(InputManager.GetButton("A",ControllerID.Controller1)) click = true;
			else			click = false;
			
			// On release of A outside VR, a press below y 84 hides the cursor.
			if(prevclick && !click)
			{if(!GUISettingss.vr){if(pos.y >= 84)	{}else show = false;}}
			if(GUISettingss.vr)
			{
				if(Input.GetKeyDown("up")||InputManager.GetButton("DPU",ControllerID.Controller1)) show = false;
			}
			else if(Input.GetKeyDown("down")||InputManager.GetButton("DPD",ControllerID.Controller1)) show = false;
		
			prevclick = click;
			}
			if(GUISettingss.vr)
			if(show)
			{
				cursor3D.SetActive(true);
				// The Vector2 becomes a Vector3 with z 0.
				cursor3D.transform.position = pos;
			}
			else
				cursor3D.SetActive(false);
		}
		else // Mouse
		{	
			if(show)
			{ 
				// These locals shadow the fields, so the mouse path keeps no stick state.
				float x = Input.mousePosition.x;
				float y = Input.mousePosition.y;
				x=Mathf.Clamp(x,0,Screen.width - cursor.width);
				y=Mathf.Clamp(y,0+cursor.height,Screen.height);
				pos = new Vector2(x, y);
				if(Input.GetMouseButton(0)) click = true;
				else			click = false;
				if(Input.GetMouseButtonUp(0))
				{if(pos.y >= 84)	{}else show = false;}
				// Exit with leaning back
				if(Input.GetAxis("Body Lean Vert")<-0.01f)
					show = false;
			
			}
		}
	}

	public virtual void OnGUI()
	{	
		if(!GUISettingss.vr)
		if(show)
		GUI.DrawTexture(new Rect(pos.x, Screen.height - pos.y, cursor.width, cursor.height), cursor);
		
	}
	
	public virtual void Main () {
	}
}
