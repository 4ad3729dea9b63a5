/*
 * Drives one placeable track piece. While editing, it keeps the piece pinned to its committed pose
 * and lets a mouse or controller pointer select, drag, snap, tilt and delete it; once play starts,
 * it strips the editing helpers and hands the obstacle's rigidbody to physics. Input reaches
 * OnMouseDown/Drag/Up from Unity or from LateUpdate's raycast, and Update handles new pieces and
 * group moves. All dragging funnels into MoveObject, which clamps, snaps and constrains connecting
 * spans, and ReleaseObject then commits the pose. Pieces share selection through
 * EditHelper.selectedObjects and group moves through the static moving/movex/movey fields, and
 * saved state rides in the GameObject name after '*' separators, which Start parses two seconds
 * after spawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityScript.Lang;
	
[Serializable()]
public class TrackElementControl : MonoBehaviour {
	/// <summary>
	/// Set while a freshly spawned piece follows the pointer; Update calls ReleaseObject and clears
	/// it on the first frame the button is up.
	/// </summary>
	public bool isCreated = true;
	/// <summary>
	/// True when the obstacle runs under physics in play; ChangeBehavior flips it and shows the
	/// support columns when false.
	/// </summary>
	public bool isDynamic = true;
	public bool isForeverStatic;
	public bool isForeverDynamic;
	/// <summary>
	/// Added to GUISettingss.currentTotalWeight once per piece in Awake.
	/// </summary>
	public int obstacleWeight = 1;
	public bool canRotatePiece = true;
	public bool isConnecting;
	public bool needsReadjust;
	public bool hasBehaviors;
	/// <summary>
	/// Mill mode, cycled through 0, 1, -1 by ChangeObstacleBehavior and restored from the name in
	/// Start.
	/// </summary>
	public int behaviorMode;
	public bool only45;
	/// <summary>
	/// Allowed range for the distance between a connecting piece and its paired end; MoveObject
	/// clamps into it before quantizing.
	/// </summary>
	public float circleDistanceMin;
	public float circleDistanceMax;
	/// <summary>
	/// Set only on a connecting piece that has a parent at Awake: the owning end, whose name this
	/// piece rewrites on release.
	/// </summary>
	private GameObject parentGO;
	/// <summary>
	/// Set only on a connecting piece with no parent: its Ex-Bridge_Out end, detached on the first
	/// release or on load.
	/// </summary>
	private GameObject childGO;
	private Vector3 screenSpace;
	private Vector3 pointVect;
	/// <summary>
	/// Pointer-to-pivot offset captured in OnMouseDown so a drag does not jump the pivot onto the
	/// pointer.
	/// </summary>
	private Vector3 offsetVect;
	/// <summary>
	/// Last accepted position of a connecting piece, restored when both caster rays are blocked.
	/// </summary>
	private Vector3 prevPos;
	public bool isSelected = true;
	public Transform innerCube;
	private Transform innerAnchor;
	public Transform[] casters;
	private Transform innerBase;
	/// <summary>
	/// Committed pose; while editing, Update snaps an idle unparented piece back here every frame,
	/// so any move must also update these to stick.
	/// </summary>
	private Vector3 origPos;
	private Quaternion origRot;
	private bool isMoving;
	private bool canRotate;
	/// <summary>
	/// World rotation (0, 90, 0) forced back onto the support columns after the piece turns.
	/// </summary>
	private Quaternion anchorRotations;
	public BridgeBuilder builder;
	private GameObject iterGameOb;
	private bool isInList;
	private bool isOnAir;
	private Collider[] nearColliders;
	private Transform nearestTransform;
	private Collider closeCollider;
	private bool firstChosen;
	/// <summary>
	/// Rigidbody mass read in Awake; pieces at scale 90 or below use it as is and larger ones eight
	/// times it.
	/// </summary>
	private float myWeight;
	private Transform myObstacle;
	private Vector3 obstacleOrigPos;
	private Quaternion obstacleOrigRot;
	private Transform myTransform;
	private bool isInGame;
	/// <summary>
	/// Cleared by the owner's first ReleaseObject, which detaches its end and appends the end's
	/// position to the name; the parented end clears it in Awake.
	/// </summary>
	private bool isFirstRelease = true;
	/// <summary>
	/// Partner's name up to its first '*', cached so repeated releases replace the coordinate
	/// fields instead of stacking them.
	/// </summary>
	private string parentOrigName;
	/// <summary>
	/// Offset from the paired end; its length also bounds the caster raycasts.
	/// </summary>
	private Vector3 vectDist;
	/// <summary>
	/// Span unit for connecting pieces: MoveObject rounds the distance to 26.6 plus a whole number
	/// of steps.
	/// </summary>
	private float step = 52f;
	private float steps;
	/// <summary>
	/// Single-layer bitmasks: layerMask for the caster raycasts, layerMask2 for the OverlapSphere
	/// neighbour search.
	/// </summary>
	private int layerMask;
	private int layerMask2;
	private string[] strArr;
	private bool isGrabbing;
	/// <summary>
	/// Group-move state shared by all pieces: the piece grabbed while already selected (the mover)
	/// writes its integer offset from its grab anchor into movex and movey every Update.
	/// </summary>
	[NonSerialized()]
	public static bool moving;
	[NonSerialized()]
	public static int movex;
	[NonSerialized()]
	public static int movey;
	/// <summary>
	/// True only on the piece that started the current group move.
	/// </summary>
	private bool mover;
	/// <summary>
	/// Integer position when the group move began; followers add movex/movey to it.
	/// </summary>
	private int anchx;
	private int anchy;
	/// <summary>
	/// Keeps a follower from re-reading its anchor on later frames of the same group move.
	/// </summary>
	private bool passed;
	
	public virtual void Awake() {
		layerMask = 1024;
		layerMask2 = 256;
		// The level name decides editor versus game behaviour throughout; most editing input
		// returns early in the Game level.
		isInGame = Application.loadedLevelName.Equals("Game");
		myTransform = this.transform;
		canRotate = true;
		innerCube = myTransform.Find("CubeSelect");
		innerAnchor = myTransform.Find("Anchor");
		myObstacle = myTransform.Find("Obstacle");
		int i = 0;
		// Plain terrain pieces, whose names contain none of Rock, Bus, Car, Bridge, Checkpoint or
		// Treadmill, put the terrain material on the obstacle and its texture on the columns.
		// Writing sharedMaterial.mainTexture changes the shared material, so every renderer using
		// it shows the new texture.
		if (this.gameObject.name.IndexOf("Rock") == -1 && this.gameObject.name.IndexOf("Bus") == -1 && this.gameObject.name.IndexOf("Car") == -1 && !this.gameObject.name.Contains("Bridge") && !this.gameObject.name.Contains("Checkpoint") && this.gameObject.name.IndexOf("Treadmill") == -1) {
			myObstacle.GetComponent<Renderer>().sharedMaterial = ((TerrainControl)GameObject.Find("Terrains").GetComponent(typeof(TerrainControl))).GetMaterial();
			if (!isForeverDynamic) {
				// Leaves innerBase on the last column found, which AddRotation and Resize later
				// turn and scale.
				for (i = 1; i <= innerAnchor.childCount; ++i) {
					innerBase = innerAnchor.Find("Column" + i.ToString(CultureInfo.InvariantCulture));
					innerBase.GetComponent<Renderer>().sharedMaterial.mainTexture = myObstacle.GetComponent<Renderer>().material.mainTexture;
					innerBase.Find("Column").GetComponent<Renderer>().sharedMaterial.mainTexture = myObstacle.GetComponent<Renderer>().material.mainTexture;
				}
			}
		} else if (this.gameObject.name.Contains("Bridge")) {
			// Bridges texture their columns and Base from the obstacle.
			myObstacle.GetComponent<Renderer>().sharedMaterial = ((TerrainControl)GameObject.Find("Terrains").GetComponent(typeof(TerrainControl))).GetMaterial();
			for (i = 1; i <= innerAnchor.childCount; ++i) {
				innerAnchor.Find("Column" + i.ToString(CultureInfo.InvariantCulture)).GetComponent<Renderer>().sharedMaterial.mainTexture = myObstacle.GetComponent<Renderer>().material.mainTexture;
				myTransform.Find("Base").GetComponent<Renderer>().sharedMaterial.mainTexture = myObstacle.GetComponent<Renderer>().material.mainTexture;
			}
		} else if (!isForeverDynamic) {
			for (i = 1; i <= innerAnchor.childCount; ++i) {
				innerBase = innerAnchor.Find("Column" + i.ToString(CultureInfo.InvariantCulture));
				innerBase.GetComponent<Renderer>().sharedMaterial.mainTexture = ((TerrainControl)GameObject.Find("Terrains").GetComponent(typeof(TerrainControl))).GetMaterial().mainTexture;
				innerBase.Find("Column").GetComponent<Renderer>().sharedMaterial.mainTexture = ((TerrainControl)GameObject.Find("Terrains").GetComponent(typeof(TerrainControl))).GetMaterial().mainTexture;
			}
		}
		if (myObstacle.Find("SubObstacle") != null) {
			myObstacle.Find("SubObstacle").GetComponent<Renderer>().sharedMaterial = ((TerrainControl)GameObject.Find("Terrains").GetComponent(typeof(TerrainControl))).GetMaterial();
		}
		if (!isForeverDynamic) {
			// The anchor mesh, when present, stays hidden until ChangeBehavior shows it for a
			// static piece.
			if (innerAnchor.GetComponent<Renderer>() != null) {
				innerAnchor.GetComponent<Renderer>().sharedMaterial = ((TerrainControl)GameObject.Find("Terrains").GetComponent(typeof(TerrainControl))).GetMaterial();
				innerAnchor.GetComponent<Renderer>().enabled = false;
				anchorRotations.eulerAngles = new Vector3(0, 90f, 0);
			} else {
				anchorRotations.eulerAngles = new Vector3(0, 90f, 0);
			}
		}
		// Trailer pieces are never forever static, whatever the prefab says.
		if (this.gameObject.name.Contains("Trailer")) {
			isForeverStatic = false;
		}
		// ChangeBehavior flips isDynamic, so a forever-static piece starting at the default true
		// ends static with its columns shown.
		if (isForeverStatic) {
			ChangeBehavior();
		}
		// Same rule as Resize: a prefab mass of 2 stays 2 at scale 50 and becomes 16 at scale 100.
		if (myObstacle.GetComponent<Rigidbody>()) {
			myWeight = myObstacle.GetComponent<Rigidbody>().mass;
			myObstacle.GetComponent<Rigidbody>().mass = (myTransform.localScale.x <= 90) ? myWeight : (myWeight * 8);
		}
		GUISettingss.currentTotalWeight += obstacleWeight;
		int j;
		if (isConnecting) {
			// A connecting piece without a parent owns the pair, and its end starts
			// circleDistanceMin along x. A parented piece is that end: it starts unselected and
			// transparent, with its first release already counted.
			if (myTransform.parent == null) {
				childGO = myTransform.Find("Ex-Bridge_Out").gameObject;
				Vector3 childPos = childGO.transform.position;
				childPos.x = myTransform.position.x + circleDistanceMin;
				childGO.transform.position = childPos;
			} else {
				parentGO = myTransform.parent.gameObject;
				isSelected = false;
				isFirstRelease = false;
				if (innerCube) {
					Color color = innerCube.GetComponent<Renderer>().material.color;
					color.a = 0;
					innerCube.GetComponent<Renderer>().material.color = color;
				}
			}
			// Columns are moved out from the anchor so ChangeBehavior and MoveObject, which look
			// under the anchor, skip them on connecting pieces. Counting down keeps each number
			// in reach while the anchor loses its children.
			for (j = innerAnchor.childCount; j >= 1; --j) {
				innerAnchor.Find("Column" + j.ToString(CultureInfo.InvariantCulture)).parent = myTransform;
			}
		}
	}
	
	/// <summary>
	/// Runs as a coroutine: captures the spawn pose first, then after two seconds restores state
	/// encoded in the name.
	/// </summary>
	public virtual IEnumerator Start() {
		origRot = myTransform.rotation;
		origPos = myTransform.position;
		obstacleOrigPos = myObstacle.localPosition;
		// Random z offset in [-0.01, 0.01] baked into the stored obstacle pose; every later pose
		// reset reuses it.
		obstacleOrigPos.z += UnityEngine.Random.Range(-0.01f, 0.01f);
		obstacleOrigRot = myObstacle.localRotation;
		// Applies origRot and squares the columns to anchorRotations without turning.
		AddRotation(0);
		// Registers for recording only dynamic pieces in the game, and of a connecting pair only
		// the owner.
		if ((isInGame && isDynamic) && ((isConnecting && (childGO != null)) || !isConnecting)) {
			Recorder.Instance.RegisterRecordedObject(myObstacle, GetType().ToString(), false, false);
		}
		yield return new WaitForSeconds(2);
		// Connecting names read base*x*y*z*down, where x, y, z is the far end's saved position and
		// down is 0 or 1.
		string[] getNameSplits = this.gameObject.name.Split('*');
		if (isConnecting && (getNameSplits.Length > 1)) {
			Vector3 newPos = new Vector3(UnityBuiltins.parseFloat(getNameSplits[1]), UnityBuiltins.parseFloat(getNameSplits[2]), UnityBuiltins.parseFloat(getNameSplits[3]));
			vectDist = myTransform.position - newPos;
			builder.isDown = getNameSplits[4] == "1";
			// Runs before the end moves: on the owner's first release it appends the end's current
			// position, then rebuilds the name from fields 0 to 3, so the loaded coordinates
			// survive and only the down flag is rewritten, provided isSelected is still true.
			ReleaseObject();
			childGO.transform.position = newPos;
			childGO.transform.parent = null;
			builder.ForceBuild();
		} else {
			// Mill names read base*mode; mode 0 leaves the controller as it is.
			if ((getNameSplits.Length > 1) && this.gameObject.name.StartsWith("Mill")) {
				behaviorMode = UnityBuiltins.parseInt(getNameSplits[1]);
				if (behaviorMode != 0) {
					((MillController)this.gameObject.GetComponentInChildren(typeof(MillController))).SetMode(behaviorMode);
				}
			}
		}
	}
	
	public virtual void Update() {
		// Editing re-enables kinematic at the end of every Update, so this test hands the
		// rigidbody to physics only from the frame after play starts.
		if (myObstacle.GetComponent<Rigidbody>() && myObstacle.GetComponent<Rigidbody>().isKinematic && isDynamic) {
			myObstacle.GetComponent<Rigidbody>().isKinematic = false;
			myObstacle.GetComponent<Rigidbody>().useGravity = true;
		}
		if (GUISettingss.isOnReplay) {
			return;
		}
		if (GUISettingss.isPlayStarted) {
			// In the game level the first play frame destroys the highlight, the anchor of dynamic
			// pieces and the piece's own collider; nulling innerCube stops this from repeating.
			if (innerCube && isInGame) {
				UnityEngine.Object.Destroy(innerCube.gameObject);
				if (isDynamic && !isForeverDynamic) {
					UnityEngine.Object.Destroy(innerAnchor.gameObject);
				}
				UnityEngine.Object.Destroy(GetComponent(typeof(Collider)));
				innerCube = null;
			}
			// Outside the game level the highlight survives play but is made fully transparent.
			if (innerCube) {
				Color color = innerCube.GetComponent<Renderer>().material.color;
				color.a = 0;
				innerCube.GetComponent<Renderer>().material.color = color;
			}
		} else {
			// An idle unparented piece, or any non-connecting piece in a single-player game, is
			// pinned back to its committed pose each frame, undoing physics drift; a parented
			// piece instead commits wherever its parent carries it.
			if (((!isMoving && (myTransform.parent == null)) || (isInGame && !GUISettingss.multiplayer)) && !isConnecting) {
				myTransform.rotation = origRot;
				myTransform.position = origPos;
				myObstacle.localPosition = obstacleOrigPos;
				myObstacle.localRotation = obstacleOrigRot;
			} else if ((myTransform.parent != null) && !isConnecting) {
				origPos = myTransform.position;
			}
			if (!isInGame && !GUISettingss.isPlayStarted) {
				// The mover publishes its offset; each follower captures its own anchor once and
				// moves by that offset in MoveObject. Example: a mover anchored at x 100 and now
				// at 137 gives movex 37, so a follower anchored at 20 targets 57 before clamping
				// and snapping.
				if (moving) {
					if (mover) {
						movex = (int)(transform.position.x - anchx);
						movey = (int)(transform.position.y - anchy);
					} else {
						if (isSelected) {
							if (!passed) {
								anchx = (int)transform.position.x;
								anchy = (int)transform.position.y;
							}
							MoveObject();
							passed = true;
						}
					}
				} else {
					passed = false;
				}
				// A new piece follows the pointer while the button stays down (GUIMouse.click
				// under PS3 settings, left mouse otherwise) and is committed on the first frame it
				// is up.
				if (isCreated) {
					if (GUISettingss.ps3) {
						if (GUIMouse.click) {
							MoveObject();
						} else {
							ReleaseObject();
							isCreated = false;
						}
					} else {
						if (Input.GetKey(KeyCode.Mouse0)) {
							MoveObject();
						} else {
							ReleaseObject();
							isCreated = false;
						}
					}
				} else {
					isInList = false;
					// A piece still marked selected but absent from EditHelper.selectedObjects,
					// matched by name, was deselected elsewhere, so it drops its highlight and
					// parent.
					if (isSelected) {
						IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(EditHelper.selectedObjects);
						while (enumerator.MoveNext()) {
							iterGameOb = (GameObject)enumerator.Current;
							if (((iterGameOb != null) && (iterGameOb.name == this.gameObject.name))) {
								isInList = true;
								break;
							}
						}
						if (!isInList) {
							isSelected = false;
							myTransform.parent = null;
							if (innerCube != null) {
								Color color = innerCube.GetComponent<Renderer>().material.color;
								color.a = 0;
								innerCube.GetComponent<Renderer>().material.color = color;
							}
						}
					}
				}
			}
			// Editing keeps the rigidbody kinematic and gravity-free so only this script moves the
			// piece.
			if (myObstacle.GetComponent<Rigidbody>()) {
				myObstacle.GetComponent<Rigidbody>().isKinematic = true;
				myObstacle.GetComponent<Rigidbody>().useGravity = false;
			}
		}
	}
	
	public virtual void AddRotation(float deltaAngle) {
		// With only45, refuses a turn past 45° or past 315° when already within 5° of that limit;
		// a negative delta raises z because the lines below subtract it.
		if (only45 && ((deltaAngle < 0 && myTransform.rotation.eulerAngles.z < 180 && Mathf.Abs(myTransform.rotation.eulerAngles.z - 45) < 5) || (deltaAngle > 0 && myTransform.rotation.eulerAngles.z > 180 && Mathf.Abs(myTransform.rotation.eulerAngles.z - 315) < 5))) return;
		// canRotate is false while MoveObject has the piece resting on the track, where the slope
		// sets its angle.
		if (canRotatePiece && canRotate) {
			// Turns the committed rotation so Update's pose reset keeps it, e.g. z 30 with delta
			// 15 becomes 15; the column is set back to anchorRotations to keep its world
			// orientation.
			Vector3 euler = origRot.eulerAngles;
			euler.z = origRot.eulerAngles.z - deltaAngle;
			origRot.eulerAngles = euler;
			myTransform.rotation = origRot;
			if (!isForeverDynamic) {
				innerBase.rotation = anchorRotations;
			}
		}
	}
	
	/// <summary>
	/// Toggles scale between 100 and 50: 90 or more becomes 50, anything smaller becomes 100.
	/// innerBase scales the opposite way so its world size holds, and mass goes to myWeight or
	/// eight times it, as in Awake, except on forever-static pieces.
	/// </summary>
	public virtual void Resize() {
		if (myTransform.localScale.x >= 90) {
			myTransform.localScale = Vector3.one * 50;
			if (!isForeverDynamic) {
				innerBase.localScale = innerBase.localScale * 2;
				// Shifts innerBase one local unit in x, out on shrinking and back on growing, so
				// two toggles cancel.
				if (needsReadjust) {
					Vector3 basePos = innerBase.localPosition;
					basePos.x = innerBase.localPosition.x + 1.0F;
					innerBase.localPosition = basePos;
				}
			}
			if (!isForeverStatic && myObstacle.GetComponent<Rigidbody>()) {
				myObstacle.GetComponent<Rigidbody>().mass = myWeight;
			}
		} else {
			myTransform.localScale = Vector3.one * 100;
			if (!isForeverDynamic) {
				innerBase.localScale = innerBase.localScale * 0.5F;
				if (needsReadjust) {
					Vector3 basePos = innerBase.localPosition;
					basePos.x = innerBase.localPosition.x - 1.0F;
					innerBase.localPosition = basePos;
				}
			}
			if (!isForeverStatic && myObstacle.GetComponent<Rigidbody>()) {
				myObstacle.GetComponent<Rigidbody>().mass = myWeight * 8;
			}
		}
	}
	
	/// <summary>
	/// Only mills respond: advances the controller and behaviorMode through 0, 1, -1 and back, and
	/// stores the mode in a single field after '*', replacing any earlier one, for Start to
	/// restore; for example Mill*1 becomes Mill*-1.
	/// </summary>
	public virtual void ChangeObstacleBehavior() {
		if (this.gameObject.name.StartsWith("Mill")) {
			((MillController)this.gameObject.GetComponentInChildren(typeof(MillController))).ChangeMode();
			++behaviorMode;
			if (behaviorMode > 1) {
				behaviorMode = -1;
			}
			if (this.gameObject.name.Contains("*")) {
				this.gameObject.name = this.gameObject.name.Split('*')[0] + "*" + behaviorMode.ToString();
			} else {
				this.gameObject.name = this.gameObject.name + "*" + behaviorMode.ToString(CultureInfo.InvariantCulture);
			}
		}
	}
	
	/// <summary>
	/// Flips isDynamic and sizes the supports to match: a static piece shows anchor and columns and
	/// stretches their y scale to 200, a dynamic one hides them and collapses y to 0.1. Bridges
	/// scale each column directly; other pieces square the column to anchorRotations and scale its
	/// inner Column child.
	/// </summary>
	public virtual void ChangeBehavior() {
		if (innerAnchor) {
			isDynamic = !isDynamic;
			Transform column = null;
			if (innerAnchor.GetComponent<Renderer>() != null) {
				innerAnchor.GetComponent<Renderer>().enabled = !isDynamic;
			}
			for (int i = 1; i <= innerAnchor.childCount; ++i) {
				column = innerAnchor.Find("Column" + i.ToString(CultureInfo.InvariantCulture));
				column.GetComponent<Renderer>().enabled = !isDynamic;
				Vector3 scale;
				if (this.gameObject.name.Contains("Bridge")) {
					scale = column.localScale;
					if (isDynamic) {
						scale.y = 0.1F;
					} else {
						scale.y = 200;
					}
					column.localScale = scale;
				} else {
					column.Find("Column").GetComponent<Renderer>().enabled = !isDynamic;
					column.rotation = anchorRotations;
					scale = column.Find("Column").localScale;
					if (isDynamic) {
						scale.y = 0.1F;
					} else {
						scale.y = 200;
					}
					column.Find("Column").localScale = scale;
				}
			}
		}
	}
	
	/// <summary>
	/// Lets the on-screen pointer drive the mouse handlers: a ray from GUIMouse.pos, along +z from
	/// z -1000 in VR or through the main camera otherwise, must hit this piece within 10000 units.
	/// </summary>
	public virtual void LateUpdate() {
		if (GUIMouse.show) {
			Ray ray = new Ray();
			if (GUISettingss.vr) {
				ray = new Ray(new Vector3(GUIMouse.pos.x, GUIMouse.pos.y, -1000), Vector3.forward);
			} else {
				ray = Camera.main.ScreenPointToRay(GUIMouse.pos);
			}
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(ray, out hit, 10000) && (hit.transform == transform)) {
				// Brake or A starts a grab, while B alone only selects, since OnMouseDown treats B
				// held as the multi-select modifier; release is checked against A, so a Brake grab
				// without A held ends with OnMouseUp in the same frame.
				if (Input.GetButtonDown("Brake") || InputManager.GetButtonDown("A", 1)) {
					OnMouseDown();
					isGrabbing = true;
				}
				if (InputManager.GetButtonDown("B", 1)) {
					OnMouseDown();
				}
			}
			// Drag and release no longer need the ray to hit, so a grabbed piece keeps following
			// after the pointer leaves it.
			if (isGrabbing && InputManager.GetButton("A", 1)) {
				OnMouseDrag();
			}
			if (!(InputManager.GetButton("A", 1)) && isGrabbing) {
				OnMouseUp();
				isGrabbing = false;
			}
		}
	}
	
	public virtual void OnMouseDown() {
		if (isInGame) {
			return;
		}
		Vector2 pos = Input.mousePosition;
		if (GUISettingss.ps3) {
			pos = GUIMouse.pos;
		}
		if (GUISettingss.isCameraReady) {
			return;
		}
		// An unselected piece becomes selected, replacing the selection unless Shift or B is held;
		// a selected piece with Shift or B leaves the selection; a selected piece without them
		// starts a group move as the mover, anchored at its integer position.
		Color color;
		if (!isSelected) {
			if (GUISettingss.vr) {
				// In VR the pointer's coordinates serve directly as world x and y.
				offsetVect = new Vector3(pos.x, pos.y, 0) - myTransform.position;
			} else {
				screenSpace = Camera.main.WorldToScreenPoint(myTransform.position);
				offsetVect = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, screenSpace.z)) - myTransform.position;
			}
			isSelected = true;
			color = innerCube.GetComponent<Renderer>().material.color;
			color.a = 0.7f;
			innerCube.GetComponent<Renderer>().material.color = color;
			if (!Input.GetKey(KeyCode.RightShift) && !Input.GetKey(KeyCode.LeftShift) && !InputManager.GetButton("B", 1)) {
				EditHelper.selectedObjects.Clear();
			}
			EditHelper.selectedObjects.Add(this.gameObject);
		} else if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift) || InputManager.GetButton("B", 1)) {
			if (EditHelper.selectedObjects.Contains(this.gameObject)) {
				isSelected = false;
				color = innerCube.GetComponent<Renderer>().material.color;
				color.a = 0;
				innerCube.GetComponent<Renderer>().material.color = color;
				EditHelper.selectedObjects.Remove(this.gameObject);
			}
		} else {
			if (GUISettingss.vr) {
				offsetVect = new Vector3(pos.x, pos.y, 0) - myTransform.position;
			} else {
				screenSpace = Camera.main.WorldToScreenPoint(myTransform.position);
				offsetVect = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, screenSpace.z)) - myTransform.position;
			}
			mover = true;
			moving = true;
			movex = 0;
			movey = 0;
			anchx = (int)transform.position.x;
			anchy = (int)transform.position.y;
		}
	}
	
	public virtual void OnMouseDrag() {
		if (isInGame) {
			return;
		}
		if (GUISettingss.isCameraReady) {
			return;
		}
		MoveObject();
	}
	
	public virtual void OnMouseUp() {
		if (isInGame) {
			return;
		}
		if (GUISettingss.isCameraReady) {
			return;
		}
		// Commits the pose; clearing the static moving flag ends the group move for every piece.
		ReleaseObject();
		mover = false;
		TrackElementControl.moving = false;
	}
	
	public virtual void MoveObject() {
		Vector2 pos = Input.mousePosition;
		if (GUISettingss.ps3) {
			pos = GUIMouse.pos;
		}
		float slopeAngle;
		if (isSelected) {
			isMoving = true;
			slopeAngle = 0;
			float slope = 0;
			Vector3 position;
			Vector3 euler;
			Quaternion rotation;
			Transform column = null;
			// Followers take their anchor plus the mover's offset; the mover and lone drags follow
			// the pointer minus the grab offset.
			if (TrackElementControl.moving && !mover) {
				pointVect = new Vector2(movex, movey) + new Vector2(anchx, anchy);
			} else {
				if (GUISettingss.vr) {
					pointVect = new Vector3(pos.x, pos.y, 0) - offsetVect;
				} else {
					screenSpace = Camera.main.WorldToScreenPoint(myTransform.position);
					pointVect = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, screenSpace.z)) - offsetVect;
				}
			}
			pointVect.z = 0;
			// Clamps y to ±maxCubeHeight and clamps pointVect too, so the track test below
			// compares against the limit; with maxCubeHeight 100 a target y of 130 gives 100.
			if (((pointVect.y <= GUISettingss.maxCubeHeight) && (pointVect.y >= 0)) || ((pointVect.y >= -GUISettingss.maxCubeHeight) && (pointVect.y < 0))) {
				position = myTransform.position;
				position.y = pointVect.y;
				myTransform.position = position;
			} else {
				if ((pointVect.y > GUISettingss.maxCubeHeight) && (pointVect.y >= 0)) {
					position = myTransform.position;
					position.y = GUISettingss.maxCubeHeight;
					myTransform.position = position;
					pointVect.y = GUISettingss.maxCubeHeight;
				} else {
					if ((pointVect.y < -GUISettingss.maxCubeHeight) && (pointVect.y < 0)) {
						position = myTransform.position;
						position.y = -GUISettingss.maxCubeHeight;
						myTransform.position = position;
						pointVect.y = -GUISettingss.maxCubeHeight;
					}
				}
			}
			// x is clamped one unit inside ±limCamPosX.
			if (((pointVect.x <= GUISettingss.limCamPosX - 1) && (pointVect.x >= 0)) || ((pointVect.x >= -GUISettingss.limCamPosX + 1) && (pointVect.x < 0))) {
				position = myTransform.position;
				position.x = pointVect.x;
				myTransform.position = position;
			} else {
				if ((pointVect.x > GUISettingss.limCamPosX - 1) && (pointVect.x >= 0)) {
					position = myTransform.position;
					position.x = GUISettingss.limCamPosX - 1;
					myTransform.position = position;
					pointVect.x = GUISettingss.limCamPosX - 1;
				} else {
					if ((pointVect.x < -GUISettingss.limCamPosX + 1) && (pointVect.x < 0)) {
						position = myTransform.position;
						position.x = -GUISettingss.limCamPosX + 1;
						myTransform.position = position;
						pointVect.x = -GUISettingss.limCamPosX + 1;
					}
				}
			}
			isOnAir = false;
			// Outside VR, snapping is skipped while the pointer is within 90 units of the bottom,
			// near the strip where ReleaseObject deletes.
			if (pos.y > 90 || GUISettingss.vr) {
				// Skips the first and last track points so j-1 and j+1 exist; the first point
				// within deltaObjectPos in x wins and the piece jumps onto it.
				for (int j = 1; j < GUISettingss.currentTrackPoints.Length - 1; ++j) {
					if (Mathf.Abs(myTransform.position.x - GUISettingss.currentTrackPoints[j].x) <= GUISettingss.deltaObjectPos) {
						myTransform.position = GUISettingss.currentTrackPoints[j];
						// A track point below the pointer leaves the piece in the air at the
						// pointer with its own rotation; a point at or above it keeps the piece on
						// the track.
						if (!(myTransform.position.y >= pointVect.y)) {
							position = myTransform.position;
							position.y = pointVect.y;
							myTransform.position = position;
							position = myTransform.position;
							position.x = pointVect.x;
							myTransform.position = position;
							myTransform.rotation = origRot;
							isOnAir = true;
							break;
						}
						if (!isConnecting) {
							myTransform.parent = null;
							// Tilt follows the chord through the neighbours, and 57.29578 converts
							// radians to degrees: a rise of 10 over 20 gives slope 0.5 and z ≈
							// 26.6°.
							slope = (GUISettingss.currentTrackPoints[j + 1].y - GUISettingss.currentTrackPoints[j - 1].y) / ( GUISettingss.currentTrackPoints[j + 1].x - GUISettingss.currentTrackPoints[j - 1].x);
							slopeAngle = 57.29578F * Mathf.Atan(-slope);
							euler = myTransform.eulerAngles;
							euler.z = -slopeAngle;
							myTransform.eulerAngles = euler;
							canRotate = false;
						}
						if (!isConnecting && !isForeverDynamic) {
							innerBase.rotation = anchorRotations;
						}
						break;
					}
				}
				// Caster 0 hit with caster 1 clear clears builder.isDown, caster 0 clear sets it,
				// and both hit rejects the move, restoring prevPos after the first release and
				// returning before the obstacle reset.
				if (isConnecting) {
					if (vectDist.magnitude > 0) {
						if (Physics.Raycast(casters[0].position, casters[0].right, vectDist.magnitude, layerMask)) {
							if (!(Physics.Raycast(casters[1].position, casters[1].right, vectDist.magnitude, layerMask))) {
								builder.isDown = false;
							} else {
								if (!isFirstRelease) {
									myTransform.position = prevPos;
								}
								return;
							}
						} else {
							builder.isDown = true;
						}
					}
					// The owner measures from its detached end, the parented end from its owner.
					if (childGO) {
						vectDist = myTransform.position - childGO.transform.position;
						if (vectDist.magnitude < circleDistanceMin) {
							myTransform.position = childGO.transform.position + vectDist.normalized * circleDistanceMin;
						} else {
							if (vectDist.magnitude > circleDistanceMax) {
								myTransform.position = childGO.transform.position + vectDist.normalized * circleDistanceMax;
							}
						}
						vectDist = myTransform.position - childGO.transform.position;
						// After clamping, the span becomes 26.6 plus whole steps of 52, rounding
						// up unless the excess is at most 0.5: 120 gives one step with 41.4 left,
						// so two steps and 130.6; 79 gives one step with 0.4 left, so 78.6.
						steps = Mathf.Floor((vectDist.magnitude - 26.6F) / step);
						if ((vectDist.magnitude - 26.6f - steps * step) <= 0.5F) {
							myTransform.position = childGO.transform.position + vectDist.normalized * steps * step + vectDist.normalized * 26.6F;
						} else {
							myTransform.position = childGO.transform.position + vectDist.normalized * (steps + 1) * step + vectDist.normalized * 26.6F;
						}
					} else {
						vectDist = myTransform.position - parentGO.transform.position;
						if (vectDist.magnitude < circleDistanceMin) {
							myTransform.position = parentGO.transform.position + vectDist.normalized * circleDistanceMin;
						} else {
							if (vectDist.magnitude > circleDistanceMax) {
								myTransform.position = parentGO.transform.position + vectDist.normalized * circleDistanceMax;
							}
						}
						vectDist = myTransform.position - parentGO.transform.position;
						steps = Mathf.Floor((vectDist.magnitude - 26.6F) / step);
						if ((vectDist.magnitude - 26.6f - steps * step) <= 0.5F) {
							myTransform.position = parentGO.transform.position + vectDist.normalized * steps * step + vectDist.normalized * 26.6F;
						} else {
							myTransform.position = parentGO.transform.position + vectDist.normalized * (steps + 1) * step + vectDist.normalized * 26.6F;
						}
					}
					prevPos = myTransform.position;
				} else {
					if (isOnAir) {
						canRotate = true;
						// only45 pulls an airborne tilt back to 45° or 315° once it is more than
						// 1° past.
						if (only45) {
							if (myTransform.rotation.eulerAngles.z <= 180) {
								if (myTransform.rotation.eulerAngles.z > 46) {
									rotation = myTransform.rotation;
									euler = rotation.eulerAngles;
									euler.z = 45;
									rotation.eulerAngles = euler;
									myTransform.rotation = rotation;
									innerBase.rotation = anchorRotations;
								}
							} else {
								if (myTransform.rotation.eulerAngles.z < 314) {
									rotation = myTransform.rotation;
									euler = rotation.eulerAngles;
									euler.z = 315;
									rotation.eulerAngles = euler;
									myTransform.rotation = rotation;
									innerBase.rotation = anchorRotations;
								}
							}
						}
						// Nearest neighbour within 40 units: the first candidate must be another
						// unselected piece with this component, later ones only another name and
						// closer. Ctrl or Cmd on the mover parents to it, no candidate unparents,
						// and no colliders at all leaves the parent unchanged.
						nearColliders = Physics.OverlapSphere(myTransform.position, 40, layerMask2);
						firstChosen = false;
						if (nearColliders.Length > 0) {
							nearestTransform = null;
							for (int i = 0; i < nearColliders.Length; ++i) {
								if (!firstChosen) {
									TrackElementControl nearElement = (TrackElementControl)nearColliders[i].GetComponent("TrackElementControl");
									if ((nearColliders[i].gameObject.name != this.gameObject.name) && nearElement && !nearElement.isSelected) {
										nearestTransform = nearColliders[i].transform;
										firstChosen = true;
									}
								} else {
									if ((nearColliders[i].gameObject.name != this.gameObject.name) && !(Vector3.Distance(nearestTransform.position, myTransform.position) <= Vector3.Distance(nearColliders[i].transform.position, myTransform.position))) {
										nearestTransform = nearColliders[i].transform;
									}
								}
							}
							if ((nearestTransform != null) && mover && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey("left cmd") || Input.GetKey("right cmd"))) {
								myTransform.parent = nearestTransform;
							} else {
								if (nearestTransform == null) {
									myTransform.parent = null;
								}
							}
						}
						if (myTransform.parent == null) {
							// An unparented piece rounds its committed angle to a multiple of
							// 22.5°, down when less than 11° past: 30 goes to 22.5, 35 to 45.
							float modulo = origRot.eulerAngles.z % 22.5f;
							if (modulo > 0) {
								euler = origRot.eulerAngles;
								if (!(modulo >= 11)) {
									euler.z = origRot.eulerAngles.z - modulo;
								} else {
									euler.z = origRot.eulerAngles.z + (22.5F - modulo);
								}
								origRot.eulerAngles = euler;
								myTransform.rotation = origRot;
							}
							RotateAndFixIntoGrid();
						} else {
							// A parented piece snaps to whole units in its parent's space while
							// Ctrl or Cmd is held.
							if (!isConnecting) {
								if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey("left cmd") || Input.GetKey("right cmd")) {
									FixObjectIntoGrid(1);
								}
							}
						}
						if (!isForeverDynamic) {
							for (int j = 1; j <= innerAnchor.childCount; ++j) {
								column = innerAnchor.Find("Column" + j.ToString(CultureInfo.InvariantCulture));
								column.rotation = anchorRotations;
							}
						}
					}
				}
			}
			// Puts the obstacle back on its stored local pose so physics drift never carries into
			// editing.
			myObstacle.localPosition = obstacleOrigPos;
			myObstacle.localRotation = obstacleOrigRot;
		}
	}
	
	public virtual void ReleaseObject() {
		Vector2 pos = Input.mousePosition;
		if (GUISettingss.ps3) {
			pos = GUIMouse.pos;
		}
		if (isSelected) {
			// On the owner's first release the piece takes its end's box collider shape in the
			// editor (the highlight too, and the builder is enabled only when the highlight
			// exists), detaches the end and appends the end's x, y, z to its name.
			if (((isConnecting && (childGO != null)) && isFirstRelease)) {
				isFirstRelease = false;
				if (!isInGame) {
					((BoxCollider)GetComponent(typeof(BoxCollider))).center = ((BoxCollider)childGO.GetComponent(typeof(BoxCollider))).center;
					((BoxCollider)GetComponent(typeof(BoxCollider))).size = ((BoxCollider)childGO.GetComponent(typeof(BoxCollider))).size;
					if (innerCube) {
						innerCube.localPosition = ((BoxCollider)childGO.GetComponent(typeof(BoxCollider))).center;
						innerCube.localScale = ((BoxCollider)childGO.GetComponent(typeof(BoxCollider))).size;
						builder.enabled = true;
					}
				}
				childGO.transform.parent = null;
				this.gameObject.name = this.gameObject.name + "*" + childGO.transform.position.x.ToString(CultureInfo.InvariantCulture) + "*" + childGO.transform.position.y.ToString(CultureInfo.InvariantCulture) + "*" + childGO.transform.position.z;
			}
			if (isConnecting) {
				if (parentGO) {
					// The parented end writes its own position and the down flag into the owner's
					// name over the cached base, keeping base*x*y*z*down; the owner keeps its
					// first four fields and refreshes only the flag, relying on the first release
					// having appended them.
					if (String.IsNullOrEmpty(parentOrigName)) {
						strArr = parentGO.name.Split('*');
						parentOrigName = strArr[0];
						parentGO.name = parentOrigName + "*" + myTransform.position.x + "*" + myTransform.position.y + "*" + myTransform.position.z + "*" + (builder.isDown == false ? "0" : "1");
					} else {
						parentGO.name = parentOrigName + "*" + myTransform.position.x + "*" + myTransform.position.y + "*" + myTransform.position.z + "*" + (builder.isDown == false ? "0" : "1");
					}
				} else {
					strArr = this.gameObject.name.Split('*');
					this.gameObject.name = strArr[0] + "*" + strArr[1] + "*" + strArr[2] + "*" + strArr[3] + "*" + (builder.isDown == false ? "0" : "1");
				}
			}
			// Releasing over the bottom strip, below 84 with PS3 settings or 100 otherwise,
			// deletes the whole selection.
			if (!isInGame && GUISettingss.ps3 && !GUISettingss.vr && pos.y < 84) {
				DestroyMe();
			}
			if (!isInGame && !GUISettingss.ps3 && !GUISettingss.vr && pos.y < 100) {
				DestroyMe();
			}
			// Commits the pose so Update's per-frame reset holds it here, and clears any parent
			// grouping gave it.
			origRot = myTransform.rotation;
			GUISettingss.isObjectInstanced = false;
			origPos = myTransform.position;
			isMoving = false;
			myTransform.parent = null;
		}
	}
	
	public virtual void DestroyMe() {
		// Destroys every object in the shared selection, not only this one, then empties the list.
		for (int i = EditHelper.selectedObjects.Count - 1; i >= 0; --i) {
			UnityEngine.Object.Destroy(EditHelper.selectedObjects[i]);
		}
		EditHelper.selectedObjects.Clear();
	}
	
	public virtual void OnDestroy() {
		// Deleting either end of a connecting pair deletes its partner too.
		if ((isConnecting && (parentGO != null))) {
			UnityEngine.Object.Destroy(parentGO);
		}
		if ((isConnecting && (childGO != null))) {
			UnityEngine.Object.Destroy(childGO);
		}
	}
	
	/// <summary>
	/// Snaps to a 25-unit grid aligned with the piece's own angle: rotates the position into that
	/// frame, snaps while Ctrl or Cmd is held, and rotates back; it runs only on unparented pieces,
	/// whose local and world positions are equal.
	/// </summary>
	public virtual void RotateAndFixIntoGrid() {
		myTransform.localPosition = RotateVector(myTransform.localPosition, origRot.eulerAngles.z);
		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey("left cmd") || Input.GetKey("right cmd")) {
			FixObjectIntoGrid(25);
		}
		myTransform.localPosition = RotateVector(myTransform.localPosition, -origRot.eulerAngles.z);
	}
	
	/// <summary>
	/// Rounds local x and y to the nearest multiple of scale, halves away from zero; C# % keeps the
	/// sign of x, hence the separate negative case. With scale 25: 37 gives 25, 40 gives 50, -40
	/// gives -50.
	/// </summary>
	public virtual void FixObjectIntoGrid(int scale) {
		float modX = (myTransform.localPosition.x % scale);
		float modY = (myTransform.localPosition.y % scale);
		Vector3 localPos;
		if (modX != 0) {
			localPos = myTransform.localPosition;
			if (!(Mathf.Abs(modX) >= scale * 0.5F)) {
				localPos.x = myTransform.localPosition.x - modX;
			} else {
				if (myTransform.localPosition.x >= 0) {
					localPos.x = myTransform.localPosition.x + (scale - modX);
				} else {
					localPos.x = myTransform.localPosition.x - (scale + modX);
				}
			}
			myTransform.localPosition = localPos;
		}
		if (modY != 0) {
			localPos = myTransform.localPosition;
			if (!(Mathf.Abs(modY) >= scale * 0.5F)) {
				localPos.y = myTransform.localPosition.y - modY;
			} else {
				if (myTransform.localPosition.y >= 0) {
					localPos.y = myTransform.localPosition.y + (scale - modY);
				} else {
					localPos.y = myTransform.localPosition.y - (scale + modY);
				}
			}
			myTransform.localPosition = localPos;
		}
	}
	
	public virtual Vector3 RotateVector(Vector3 vect, float angle) {
		// The angle is in degrees. Positive angles turn the vector
		// clockwise, so calling it with -angle undoes it.
		return new Vector3(vect.x * Mathf.Cos(Mathf.Deg2Rad * angle) + vect.y * Mathf.Sin(Mathf.Deg2Rad * angle), -vect.x * Mathf.Sin(Mathf.Deg2Rad * angle) + vect.y * Mathf.Cos(Mathf.Deg2Rad * angle), 0);
	}
	
	public virtual void Main() {
	}
}
