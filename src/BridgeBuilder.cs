/*
 * Builds a chain of hinged planks between pointA and pointB and rebuilds it while the level is
 * being edited. Update does nothing once GUISettingss.isPlayStarted is set. Until then it derives
 * a section count from the span and starts ReBuild when that count or isDown changes. ReBuild and
 * ForceBuild both clear the old planks with DestroyBridge before calling BuildBridge. Prepare must
 * run first, since it creates joints and caches the parents that Update rotates.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class BridgeBuilder : MonoBehaviour {
	
	public Transform pointA;
	public Transform pointB;
	public Transform anchorA;
	public Transform anchorB;
	public GameObject refPlank;
	
	public bool isDown = true;
	
	private UnityScript.Lang.Array joints;
	
	private HingeJoint hJoint;
	private GameObject intPlank;

	private Transform parentA;
	private Transform parentB;
	private Transform myTransform;

	private Vector3 dirVect;
	private Vector3 dirVect2;

	private float bridgeWidth = 0.3f;
	private float maxBreakDistence;
	private float pAngle;
	
	private int bridgeDetail;
	private int prevDetail;
	private int i;
	
	private bool hasErasedBridge;
	private bool canBuild;
	
	private bool prevDown = true;

	
	public void Start(){

		Prepare();

	}
	
	public void Prepare(){
		
		myTransform = transform;
		if( joints == null ) joints = new UnityScript.Lang.Array();
		parentA = pointA.parent;
		parentB = pointB.parent;
		// Anchors are moved under the same parents as the end points, so rotating those parents in
		// Update turns the anchors too.
		anchorA.parent = parentA; 
		anchorB.parent = parentB;
		canBuild = true;
		
	}
	
	public void Update () {
		
		if( GUISettingss.isPlayStarted ) return;
		
		dirVect = pointB.position - pointA.position;
		// One section per whole 51.5 units of span: 110 units gives floor(2.13) = 2 sections, and
		// BuildBridge then creates 3 planks.
		bridgeDetail = Mathf.FloorToInt( dirVect.magnitude / 51.5f );
		
		if( canBuild ) if( prevDetail != bridgeDetail || prevDown != isDown ) StartCoroutine( ReBuild() );
		
		// Atan2(0, 1) is zero, so this is the span's angle in the XY plane; a span of (1, 1, 0)
		// gives 45, which the two parents receive mirrored.
		pAngle = Mathf.Rad2Deg * ( Mathf.Atan2( dirVect.y, dirVect.x ) - Mathf.Atan2( 0, 1 ) );
		
		parentA.rotation = Quaternion.Euler( -pAngle, 90.0f, 0f );
		parentB.rotation = Quaternion.Euler( pAngle, 270.0f, 180f );
		
		
	}
	
	public IEnumerator ReBuild(){
		
		canBuild = false;
		// The current values are stored before the wait, so Update sees no change and does not
		// restart the rebuild during the pending frame.
		prevDetail = bridgeDetail;
		prevDown = isDown;
		
		DestroyBridge();
		// Destroy takes effect at the end of the frame, so waiting one frame lets the old planks
		// go before the new ones are made.
		yield return null;
		
		BuildBridge();
		
		canBuild = true;
		
	}
	
	/// <summary>
	/// Builds at once without the one-frame wait and without checking whether the count changed; it
	/// calls Prepare, so it works before Start has run, and destroys the planks it had.
	/// </summary>
	public void ForceBuild(){
		
		Prepare();
		DestroyBridge();
		
		dirVect = pointB.position - pointA.position;
		bridgeDetail = Mathf.FloorToInt( dirVect.magnitude / 51.5f );
		
		pAngle = Mathf.Rad2Deg * ( Mathf.Atan2( dirVect.y, dirVect.x ) - Mathf.Atan2( 0, 1 ) );
		
		parentA.rotation = Quaternion.Euler( -pAngle, 90.0f, 0f );
		parentB.rotation = Quaternion.Euler( pAngle, 270.0f, 180f );
		
		BuildBridge();
		
	}
	
	public void BuildBridge(){
		
		// With fewer than one section joints stays empty, so the closing hinge below is skipped as
		// well.
		if( bridgeDetail < 1 ) return;
		
		dirVect2 = dirVect / bridgeDetail;
		
		for( i = 0; i < bridgeDetail + 1; i++ ){
			
			joints[i] = Instantiate( refPlank, Vector3.zero, Quaternion.identity );
			( joints[i] as GameObject ).transform.position = pointA.position + dirVect2 * i + new Vector3( 0, 0.025f, 0f );
			( joints[i] as GameObject ).transform.parent = pointA;
			( joints[i] as GameObject ).transform.LookAt(pointB);
			
			if( i == 0 ){
				
				Quaternion plankRotation = ( joints[i] as GameObject ).transform.localRotation;
				Vector3 plankEuler = plankRotation.eulerAngles;
				plankEuler.x = plankEuler.x + 60 * ( !isDown ? -1 : 1 );
				plankRotation.eulerAngles = plankEuler;
				( joints[i] as GameObject ).transform.localRotation = plankRotation;
				
			}else{
				
				Vector3 plankPosition = ( joints[i] as GameObject ).transform.localPosition;
				
				if( i == 1 ){
					
					plankPosition.x = 0.55f;
					
					
				}else{
					
					// Planks after the first are spaced 1.05 apart starting at 0.55, so i = 3 sits
					// at 0.55 + 1.05 * 2 = 2.65; the i == 1 branch gives the same 0.55.
					plankPosition.x = 0.55f + 1.05f * (i-1);
					
				}
				
				plankPosition.y = -0.866f * ( !isDown ? -1 : 1 );
				( joints[i] as GameObject ).transform.localPosition = plankPosition;
				( joints[i] as GameObject ).transform.localRotation = Quaternion.Euler( 0f, 90.0f, 0f );
				
				
				
			}
			
			// The last plank is turned back toward pointB, because the fixed local rotation above
			// replaced its LookAt.
			if( i == bridgeDetail ) ( joints[i] as GameObject ).transform.LookAt(pointB);
			
			
			hJoint = ( joints[i] as GameObject ).AddComponent( typeof( HingeJoint ) ) as HingeJoint;
			
			// Each hinge links to the plank before it, and the first links to parentA's rigidbody,
			// which forms the chain.
			if( i == 0 ) hJoint.connectedBody = parentA.GetComponent( typeof( Rigidbody ) ) as Rigidbody;
			else hJoint.connectedBody = ( joints[i-1] as GameObject ).GetComponent( typeof( Rigidbody ) ) as Rigidbody;
			
			hJoint.enablePreprocessing = false;
			hJoint.axis = new Vector3( 1, 0, 0 );
			hJoint.anchor = new Vector3( 0, -0.025f, -0.025f );
			hJoint.autoConfigureConnectedAnchor = true;
		
			
		}
		
			if( joints.length > 0 ){
				
			// A second hinge on the last plank, anchored at its far end, ties the chain to
			// parentB.
			hJoint = ( joints[ joints.length-1 ] as GameObject ).AddComponent( typeof( HingeJoint ) ) as HingeJoint;
			hJoint.connectedBody = parentB.GetComponent( typeof( Rigidbody ) ) as Rigidbody;
			hJoint.enablePreprocessing = false;
			hJoint.axis = new Vector3( 1, 0, 0 );
			hJoint.anchor = new Vector3( 0, -0.025f, 1f );
			hJoint.autoConfigureConnectedAnchor = true;
			
		}
		
	}
	
	public void DestroyBridge(){
			
		for( i = 0; i < joints.length; i++ ){
			
			Destroy( joints[i] as GameObject );
			
		}


		joints.Clear();
		
	}
}
