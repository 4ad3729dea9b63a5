/*
 * Turns the editor's multiple selection into one movable group. While EditHelper.selectedObjects
 * holds more than one object, this object adds a BoxCollider and parents every selected object to
 * itself. Whenever the selection changes, it moves to the selection's mean x and y and sizes the
 * collider to cover it. Dragging the collider moves the whole group, within fixed x and y limits,
 * because the objects are its children. When the selection falls to one or none, the collider is
 * destroyed and the children are released.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Multiple selector control.
/// </summary>
[Serializable]
public class MultipleSelectorControl : MonoBehaviour
{
	private bool canMove;
	private bool hasCollider;
	private BoxCollider myCollider;
	private float distX;
	private float distY;
	private GameObject subObject;
	private int prevSize;
	private List<GameObject> prevSelection = new List<GameObject>();
	private bool canMoveMe;
	private float timer;
	private float offsetTime;
	private Vector3 screenSpace;
	private Vector3 pointVect;
	private Vector3 origin;
	private Vector3 offsetVect;
	private Transform myTransform;
    
	/// <summary>
	/// Raises the start event.
	/// </summary>
	public virtual void Start ()
	{
		myTransform = transform;
        Debug.Log("START");
	}
	
	/// <summary>
	/// Raises the update event.
	/// </summary>
	public virtual void Update ()
	{
		canMove = (EditHelper.selectedObjects.Count > 1);
		if (canMove) {
			if (!hasCollider) {
				hasCollider = true;
				myCollider = ((BoxCollider)(gameObject.AddComponent(typeof(BoxCollider))));
			}
			
			foreach (GameObject selectedObject in EditHelper.selectedObjects) {
				// Repeated every frame; after the detach below, this is what puts the objects back
				// under the group on the next frame.
				selectedObject.transform.parent = myTransform;
			}
			
			// Bounds and center are recomputed whenever the selection changes, in count or in its
			// objects.
			if (EditHelper.selectedObjects.Count != prevSize || !prevSelection.TrueForAll(EditHelper.selectedObjects.Contains)) {
				origin = Vector3.zero;
				// Every child is let go, so objects no longer selected stay behind.
				myTransform.DetachChildren();
				foreach (GameObject eachObject in EditHelper.selectedObjects) {
					origin.x = origin.x + eachObject.transform.position.x;
					origin.y = origin.y + eachObject.transform.position.y;
				}
				// Only x and y are averaged, and z is left as is. Objects at y 0, 50 and 100 put
				// the center at y 50.
				float centerX = origin.x / EditHelper.selectedObjects.Count;
				Vector3 position = myTransform.position;
				position.x = centerX;
				myTransform.position = position;
				float centerY = origin.y / EditHelper.selectedObjects.Count;
				position = myTransform.position;
				position.y = centerY;
				myTransform.position = position;
				// The size is twice the largest gap between the center and an object. With objects at
				// x=100 and x=300 and a center of 200, the width is 200, which is then raised to the
				// 600 minimum below.
				distX = 0;
				distY = 0;
				foreach (GameObject eachObject in EditHelper.selectedObjects) {
					distX = Mathf.Max(distX, Mathf.Abs(eachObject.transform.position.x - centerX) * 2);
					distY = Mathf.Max(distY, Mathf.Abs(eachObject.transform.position.y - centerY) * 2);
				}
				Vector3 size = myCollider.size;
				size.x = distX;
				myCollider.size = size;
				size = myCollider.size;
				size.y = distY;
				myCollider.size = size;
				subObject = null;
				if (myCollider.size.x < 600) {
					size = myCollider.size;
					size.x = 600;
					myCollider.size = size;
				}
				if (myCollider.size.y < 600) {
					size = myCollider.size;
					size.y = 600;
					myCollider.size = size;
				}
				prevSize = EditHelper.selectedObjects.Count;
				// A copy is stored. Keeping a reference to the live list would make the comparison
				// above always pass, so changes that keep the same count would go unnoticed.
				prevSelection = new List<GameObject>(EditHelper.selectedObjects);
			}
			// Holding either Shift key thins the collider to a depth of 1; otherwise it is 300
			// deep.
			if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift)) {
				Vector3 size = myCollider.size;
				size.z = 1;
				myCollider.size = size;
			} else {
				Vector3 size = myCollider.size;
				size.z = 300;
				myCollider.size = size;
			}
		} else {
			if (hasCollider) {
				hasCollider = false;
				UnityEngine.Object.Destroy(myCollider);
				// Resetting prevSize forces a full recompute when a new group forms, and
				// hasCollider makes this teardown run only once.
				prevSize = 0;
				myTransform.DetachChildren();
			}
		}
	}
	
	/// <summary>
	/// Raises the mouse down event.
	/// </summary>
	public virtual void OnMouseDown ()
	{
		screenSpace = Camera.main.WorldToScreenPoint(myTransform.position);
		// Offset between the grab point and the group center, taken at the center's screen depth,
		// so the group keeps its place under the cursor while dragged.
		offsetVect = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z)) - myTransform.position;
		canMoveMe = false;
		offsetTime = Time.time;
	}
	
	/// <summary>
	/// Raises the mouse drag event.
	/// </summary>
	public virtual void OnMouseDrag ()
	{
		if (!canMoveMe) {
			timer = Time.time - offsetTime;
			// The group follows the cursor only after the button has been held for more than one
			// second; canMoveMe then stays set until the next press.
			if (timer % 60 > 1) {
				canMoveMe = true;
			}
		} else {
			pointVect = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z)) - offsetVect;
			pointVect.z = 0;
	        // A y within plus or minus maxCubeHeight is taken as is, and beyond that it is
	        // clamped: with a height of 500, a pointer at 650 puts the group at 500.
	        if (pointVect.y <= GUISettingss.maxCubeHeight && pointVect.y >= 0 || pointVect.y >= -GUISettingss.maxCubeHeight && pointVect.y < 0) {
				Vector3 position = myTransform.position;
				position.y = pointVect.y;
				myTransform.position = position;
			} else if (pointVect.y > GUISettingss.maxCubeHeight && pointVect.y >= 0) {
				Vector3 position = myTransform.position;
				position.y = GUISettingss.maxCubeHeight;
				myTransform.position = position;
				pointVect.y = GUISettingss.maxCubeHeight;
			} else if (pointVect.y < -GUISettingss.maxCubeHeight && pointVect.y < 0) {
				Vector3 position = myTransform.position;
				position.y = -GUISettingss.maxCubeHeight;
				myTransform.position = position;
				pointVect.y = -GUISettingss.maxCubeHeight;
			}
			// x is kept 500 inside limCamPosX on either side, so with limCamPosX at 3000 the range
			// is -2500 to 2500.
			if (pointVect.x <= GUISettingss.limCamPosX - 500 && pointVect.x >= 0 || pointVect.x >= -GUISettingss.limCamPosX + 500 && pointVect.x < 0) {
				Vector3 position = myTransform.position;
				position.x = pointVect.x;
				myTransform.position = position;
			} else if (pointVect.x > GUISettingss.limCamPosX - 500 && pointVect.x >= 0) {
				Vector3 position = myTransform.position;
				position.x = GUISettingss.limCamPosX - 500;
				myTransform.position = position;
				pointVect.x = GUISettingss.limCamPosX - 500;
			} else if (pointVect.x < -GUISettingss.limCamPosX + 500 && pointVect.x < 0) {
				Vector3 position = myTransform.position;
				position.x = -GUISettingss.limCamPosX + 500;
				myTransform.position = position;
				pointVect.x = -GUISettingss.limCamPosX + 500;
			}
		}
	}
	
	/// <summary>
	/// Raises the mouse up event.
	/// </summary>
	public virtual void OnMouseUp ()
	{
	}
	public virtual void Main ()
	{
	}
}
