/*
 * Handles selection of objects tagged TrackObject in the editor, plus copy and paste. A mouse
 * press on this object's collider starts a screen rectangle, dragging grows it, and release adds
 * every track object whose projected position falls inside to the static selectedObjects list,
 * marking each selected and setting its inner cube alpha to 0.7. Ctrl or Command with A selects
 * all, with C keeps inactive clones as a clipboard, and with V instantiates those clones as the
 * new selection. Mouse selection is ignored once the camera is ready or before the terrain is
 * loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[System.Serializable]
public class EditHelper : MonoBehaviour {

	public GUIStyle myStyle;

	[NonSerialized]
	public static List<GameObject> selectedObjects = new List<GameObject>();
	
	Vector2 downPos;
	Vector2 dragPos;
	
	int izq;
	int aba;
	int der;
	int arr;
	
	Rect selrect;

	
	/// <summary>
	/// Inactive clones owned by this component, replaced on each copy.
	/// </summary>
	List<GameObject> copyObjects = new List<GameObject>();

	// Update is called once per frame
	public void Update () {
		bool isControlPressed = (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand));
		
		if(Input.GetKeyDown("a"))
		{
			if(isControlPressed)
			{
				GameObject[] allgo = GameObject.FindGameObjectsWithTag("TrackObject");
				
				foreach(GameObject go in allgo)
				{
					if(!selectedObjects.Contains(go))
						selectedObjects.Add(go);
					
					TrackElementControl telement = 
							(TrackElementControl)
							go.GetComponent("TrackElementControl");
	
					telement.isSelected = true;
					Color clr = telement.innerCube.GetComponent<Renderer>().material.color;
					clr.a = 0.7f;
					telement.innerCube.GetComponent<Renderer>().material.color = clr;

				}
			}
		}
		
		if(Input.GetKeyDown("c"))
		{
			if(isControlPressed)
			{
				// The previous clipboard clones are destroyed before copying anew.
				for(int i = 0; i<copyObjects.Count; i++)
					GameObject.Destroy(copyObjects[i]);
					
				copyObjects.Clear();
					
				for(int i = 0; i<selectedObjects.Count; i++)
				{
					GameObject go = GameObject.Instantiate(selectedObjects[i]);
					go.SetActive(false);
					
					// Clones keep the piece's name and stay inactive so they are not found as track
					// objects.
					go.name = selectedObjects[i].name;
					
					copyObjects.Add(go);
				}
			}
		}
		
		if(Input.GetKeyDown("v"))
		{
			if(isControlPressed)
			{
				// Only the list is cleared; the pasted pieces then form the whole selection.
				selectedObjects.Clear();
				for(int i = 0; i<copyObjects.Count; i++)
				{
					GameObject go = GameObject.Instantiate(copyObjects[i]);
					GUIEditor.numOfObjects++;
					
					// Each pasted piece gets a fresh number from GUIEditor.numOfObjects so names
					// stay distinct; what follows the number ("*extra") is kept.
					string head = copyObjects[i].name.Split('*')[0];
					// E.g. "Ramp-12*x" with numOfObjects 31: head "Ramp-12", prefix "Ramp-", rest
					// "*x", giving "Ramp-31*x"; a name without "-" gets an empty prefix.
					go.name = head.Substring(0, head.LastIndexOf("-")+1)+GUIEditor.numOfObjects.ToString()+copyObjects[i].name.Substring(head.Length);
					
					go.SetActive(true);

					selectedObjects.Add(go);
					
					TrackElementControl telement = 
							(TrackElementControl)
							go.GetComponent("TrackElementControl");
					
					telement.isSelected = true;
					Color clr = telement.innerCube.GetComponent<Renderer>().material.color;
					clr.a = 0.7f;
					telement.innerCube.GetComponent<Renderer>().material.color = clr;
					
				}
			}
		}
	}

	public void OnMouseDown()
	{
        if (GUISettingss.isCameraReady) return;

        if (!GUISettingss.isTerrainLoaded) return;

		// Without Shift or controller B the list starts empty; with either, the new box adds to
		// it.
		if(!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift) && 
		!InputManager.GetButton("B",GUISettingss.player))
			selectedObjects.Clear();
		
		downPos = Input.mousePosition;
		dragPos = Input.mousePosition;
		SetRect();
		
	}
	
	public void OnMouseDrag()
	{
        if (GUISettingss.isCameraReady) return;

        if (!GUISettingss.isTerrainLoaded) return;

		if(CameraControl.touching)
			return;
		
		dragPos = Input.mousePosition;
		SetRect();
	}
	
	public void SetRect()
	{
		// Mouse y starts at the bottom and GUI y at the top, so y is flipped with Screen.height;
		// e.g. height 600, press (100,100) and drag (300,250) give x 100..300, y 350..500.
		izq = (int)Mathf.Min(downPos.x, dragPos.x);
		aba = (int)Mathf.Min(downPos.y, dragPos.y);
		der = (int)Mathf.Max(downPos.x, dragPos.x);
		arr = (int)Mathf.Max(downPos.y, dragPos.y);
		
		selrect = Rect.MinMaxRect(izq, Screen.height-arr, der, Screen.height-aba);
	}
	
	public void OnMouseUp()
	{
        if (GUISettingss.isCameraReady) return;

        if (!GUISettingss.isTerrainLoaded) return;

		dragPos = Input.mousePosition;
		SetRect();
		
		GameObject[] allgo = GameObject.FindGameObjectsWithTag("TrackObject");

		foreach(GameObject go in allgo)
		{
			// Viewport y is flipped the same way so the point compares with selrect.
			Vector3 viewpos = Camera.main.WorldToViewportPoint( go.transform.position);
			viewpos.x = viewpos.x*(float)Screen.width;
			viewpos.y = (1-viewpos.y)*(float)Screen.height;
			
			if(selrect.Contains(new Vector2(viewpos.x, viewpos.y)))
			{
				if(!selectedObjects.Contains(go))
					selectedObjects.Add(go);
				
				TrackElementControl telement = 
						(TrackElementControl)
						go.GetComponent("TrackElementControl");
				telement.isSelected = true;
				Color clr = telement.innerCube.GetComponent<Renderer>().material.color;
				clr.a = 0.7f;
				telement.innerCube.GetComponent<Renderer>().material.color = clr;
			}
		}
		// Collapsing the rectangle to the release point hides the box in OnGUI.
		downPos = Input.mousePosition;
		SetRect();
	}
	
	public void OnGUI()
	{
		// Boxes 6 pixels or smaller on either side are not drawn.
		if( (der-izq)>6 && (arr-aba)>6 )
			GUI.Box(selrect, string.Empty, myStyle);
	}
}
