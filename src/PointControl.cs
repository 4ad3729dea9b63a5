using UnityEngine;

[System.Serializable]
public class PointControl : MonoBehaviour {
	
	private Vector3 screenSpace;
	private Vector3 pointVect;
	private Transform closedGlove;
	private bool isGrabbing;
	private Vector3 origSize;
	private BoxCollider myCollider;
	private Transform myTransform;
	private Camera mainCamera;
	
	public void Start () {
		mainCamera = Camera.main;
		myTransform = transform;
		closedGlove = myTransform.Find("Pin");
		myCollider = GetComponent(typeof(BoxCollider)) as BoxCollider;
		origSize = myCollider.size;
	}
	
	//Disables glove if the line is finally ended.
	public void Update()
	{
		if(GUISettingss.lineEnded) closedGlove.GetComponent<Renderer>().enabled = false;
		// When a skybox is set, the collider shrinks to a unit cube, and otherwise it goes back to
		// its size from Start.
		myCollider.size = RenderSettings.skybox != null ? Vector3.one : origSize;
	}
	
	//Allows the glove to show if the line hasn't been started on mouse hover.
	public void OnMouseOver()
	{
		if (!isGrabbing && !GUISettingss.lineEnded && !GUISettingss.ps3) closedGlove.GetComponent<Renderer>().enabled = false;
	}

	//Sets up the distance in the Z axis.
	public void OnMouseDown()
	{
		if (!GUISettingss.lineEnded && !GUISettingss.ps3)
		{
			//Calculates screen space.
			screenSpace = mainCamera.WorldToScreenPoint(myTransform.position);
		
			// Line editing is paused while a pin is held, so LineTracer does not record the drag
			// as drawn points.
			GUISettingss.isLineEdit = false;
		
			//Locks X and also considers the mouse input.
			pointVect = mainCamera.ScreenToWorldPoint(new Vector3(screenSpace.x, 
				Input.mousePosition.y, screenSpace.z));
			Vector3 newPos = myTransform.position;
			newPos.y = pointVect.y;
			myTransform.position = newPos;
			closedGlove.GetComponent<Renderer>().enabled = true;
			isGrabbing = true;
		}
	}
	
	//Determines if the players has moved a point beyond the screen.
	public void OnMouseDrag()
	{
		if (!GUISettingss.lineEnded && !GUISettingss.ps3)
		{
			pointVect = mainCamera.ScreenToWorldPoint(new Vector3(screenSpace.x, 
			Input.mousePosition.y, screenSpace.z));
			Vector3 newPos = myTransform.position;
	
			// Y is held within plus or minus maxCubeHeight. Inside that range it follows the
			// mouse, and outside it is set to the nearer limit.
			if(pointVect.y <= GUISettingss.maxCubeHeight && pointVect.y >= 0 ||
				pointVect.y >= -GUISettingss.maxCubeHeight && pointVect.y < 0) { newPos.y = pointVect.y; myTransform.position = newPos; }
			else if (pointVect.y > GUISettingss.maxCubeHeight && pointVect.y >= 0) 
				{ newPos.y = GUISettingss.maxCubeHeight; myTransform.position = newPos; }
			else if (pointVect.y < -GUISettingss.maxCubeHeight && pointVect.y < 0)
				{ newPos.y = -GUISettingss.maxCubeHeight; myTransform.position = newPos; }
		}
	}
	
	//Allows a sweeping motion, that determines mouse direction and angle to set uop the next vector.
	public void OnMouseUp()
	{
		if (!GUISettingss.lineEnded && !GUISettingss.ps3)
		{
			isGrabbing = false;
			// Releasing the pin turns line editing back on.
			GUISettingss.isLineEdit = true;
			closedGlove.GetComponent<Renderer>().enabled = false;
		}
	}	
}
