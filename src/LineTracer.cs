using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent (typeof(MeshFilter))]
public class LineTracer : MonoBehaviour
{
	public GameObject startingPoint;
	public GameObject endPoint;
	public float minDistance;
	public float minSmoothDistance;
	public float height;
	public Color lineColor;
	public float minAngle;
	public int movAvgLength;
	private float prevminSmoothDistance;
	private float prevMovAvgLength;
	private float vectAngle;
	private bool isUpPeack;
	private float angleStep;
	private Vector3 screenSpace;
	private UnityScript.Lang.Array points;
	private UnityScript.Lang.Array tempPoints;
	private LineSection tempPoint;
	private Mesh mesh;
	private Vector3[] vertices;
	private Color[] colors;
	private Vector2[] uv;
	private Vector3 tempVect;
	private Vector3 deltaV3;
	private Vector3 deltaV3a;
	private Vector3 deltaV3b;
	private Vector3 vector1;
	private Vector3 vector2;
	private float distCounter;
	private int i = 0, j = 0, k = 0;
	private bool crossUp = false;

	public void Start() {
		//Calculates screen space.
		screenSpace = Camera.main.WorldToScreenPoint(new Vector3(0, 0, 0));
		
		//Gets the mesh object.
		mesh = GetComponent<MeshFilter>().mesh;
		
		//Tries to avoid crazy line problems.
		ResetValues();
		
		// Begin the routine to run over the path.
		StartCoroutine(SmoothCurve());
	}


	//Set all lists to 0.
	public void ResetValues() {
		crossUp = false;
		prevminSmoothDistance = 0;
		prevMovAvgLength = 0;
		points = new UnityScript.Lang.Array();
		tempPoints = new UnityScript.Lang.Array();
		mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear ();
		tempPoint = new LineSection();
		tempPoint.point = startingPoint.transform.position;
		tempPoint.upDir = Vector3.up;
		tempPoints.Push(tempPoint.point);
		points.Push(tempPoint);		
	}


	//Draws the path and line, prevents crazy lines.
	public void Update()
	{
		if(GUISettingss.ps3 && !Input.GetButton("Brake") && !InputManager.GetButton("A")) crossUp = true;

		//If a line retrace has been ordered, reset and load back default track.
		if(GUISettingss.retrace)
		{
			ResetValues();
			GUISettingss.retrace = false;
			GameObject.Find("Terrains").GetComponent<TerrainControl>().ActivateTerrain(1000);
		}
		
		//Enables the Line Renderer if no terrian is loaded.
		GetComponent<MeshRenderer>().enabled = !GUISettingss.isTerrainLoaded;
		
		if(GUISettingss.isSaving || GUISettingss.isLoading || GUISettingss.isHelping || GUISettingss.isTrackOfNewVersion) return;
		
		//If the line is being edited, get new values, check if valid, and add to the vector as needed.
		if(GUISettingss.isLineEdit && !GUISettingss.lineEnded)
		{
			//Slope of the line.
			var slope = 0.0f;
			
			//Vector of one section.
			var vectorA = new Vector3(0,0,0);
			
			//Checks if the mouse was massively nudged or a controller was used.
			// Also if player controller rig has finished moving. Oh boy this is a complicated if stattement.
			if(!GUISettingss.ps3 && Input.GetKey(KeyCode.Mouse0) || 
			GUISettingss.ps3 && PencilControl.navRef == 1 && !GUINavegation.paused && crossUp && 
			(Input.GetButton("Brake") || InputManager.GetButton("A")))
			{
				// On PS3 mode navRef is set to 1, that means the navigation object is currently
				// hover the draw tool. If the DPR or DPL buttons are pressed we will no loger
				//be using the input sticks and the line will stop being drawn.
								
				//Gets new vector for a point.
				if(GUISettingss.ps3) tempVect = PencilControl.newLoc;
				else tempVect = Camera.main.ScreenToWorldPoint(
					 new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
				
				if(IsValidPoint(tempVect))
				{
					//Calculate the smooth slope and vector (one section).
					deltaV3 = tempVect - (Vector3)tempPoints[tempPoints.length - 1];										
					// Slope is rise over run in X. A vertical step (deltaV3.x of zero) gives an
					// infinite or NaN slope, so this path relies on IsValidPoint having rejected
					// points at or behind the last X.
					slope = deltaV3.y / deltaV3.x;					
					// Each fill step advances exactly minSmoothDistance in X and follows the slope
					// in Y, so the points sit at even X spacing. For example, with a step of 10
					// and a slope of 0.5, each added point is (10, 5) past the previous one.
					vectorA = new Vector3(minSmoothDistance, minSmoothDistance * slope);
					
					//Calculate the number of points needed.
					distCounter = 0;
					if (deltaV3.x > minSmoothDistance)
					{
						// This is a fractional count, and the loop runs ceil(distCounter) times. A
						// deltaV3.x of 25 with a step of 10 adds 3 points, so the fill can pass
						// the target X by up to one step.
						distCounter = deltaV3.x / minSmoothDistance;
						for (i = 0; i < distCounter; i++)
						{
							tempPoint = new LineSection();
							// The new point is built from the last entry of tempPoints, not of
							// points. The two lists must stay the same length and in step, because
							// SmoothCurve indexes both with the same j.
							tempPoint.point = (Vector3)tempPoints[tempPoints.length - 1] + vectorA;
							tempPoint.upDir = Vector3.up;
							// Adding Vector3.zero leaves the value unchanged, so tempPoints keeps
							// the unsmoothed Y values and is not changed when smoothing writes
							// into points.
							tempPoints.Push(tempPoint.point + Vector3.zero);
							points.Push(tempPoint);
						}
					}					
				}
			}
			else
			{
				//Code for when point is released.
				if(points.length > 1)
				{
					GUISettingss.lineEnded = true;
					GUIEditor.focus = GUIEditor.objLen + 3;
					PencilControl.navRef = 4;

					// This is the angle from straight up to the segment that reaches the end pin.
					// Below minAngle the segment is too steep upward, and above 180 minus minAngle
					// it is too steep downward.
					var lineAngle = Vector3.Angle(endPoint.transform.position - ((LineSection)points[points.length - 1]).point, Vector3.up);
					var tempEndPoint = endPoint.transform.position;
					// When the angle is out of range, the end pin's Y is moved so the final
					// segment sits exactly at minAngle from vertical. The rise equals the run
					// divided by tan(minAngle). For example, at 60 degrees a run of 100 gives a
					// rise of about 57.7.
					if(lineAngle < minAngle)
						tempEndPoint.y = ((LineSection)points[points.length - 1]).point.y + (tempEndPoint.x - ((LineSection)points[points.length - 1]).point.x) / Mathf.Tan(minAngle * Mathf.Deg2Rad);
					else if (lineAngle > 180 - minAngle)
						tempEndPoint.y = ((LineSection)points[points.length - 1]).point.y - (tempEndPoint.x - ((LineSection)points[points.length - 1]).point.x) / Mathf.Tan(minAngle * Mathf.Deg2Rad);
					
					// The end pin is moved before the fill below, so the closing segment aims at
					// the clamped height.
					endPoint.transform.position = tempEndPoint;
					
					//Calculate the smooth slope and vector (one section).
					deltaV3 = endPoint.transform.position - (Vector3)tempPoints[tempPoints.length - 1];										
					slope = deltaV3.y / deltaV3.x;					
					vectorA = new Vector3(minSmoothDistance, minSmoothDistance * slope);
					
					//Calculate the number of points needed.
					distCounter = 0;
					if (deltaV3.x > minSmoothDistance)
					{
						distCounter = deltaV3.x / minSmoothDistance;
						for (i = 0; i < distCounter; i++)
						{
							tempPoint = new LineSection();
							tempPoint.point = (Vector3)tempPoints[tempPoints.length - 1] + vectorA;
							tempPoint.upDir = Vector3.up;
							tempPoints.Push(tempPoint.point + Vector3.zero);
							points.Push(tempPoint);
						}						
					}
					
					// blockSize is derived from the fill step: a step of 10 gives a block size of
					// 40.
					GUISettingss.blockSize = minSmoothDistance * 4;
				}
			}
			
		}
		
		//Clears the mesh in either new line draw or smoothing.
		mesh.Clear();
		
		//Can't draw a line if there aren't enough points.
		if (points.length < 2) return;
		
		// Add a temp point with the current position of the mouse.
		if(!GUISettingss.lineEnded)
		{
			tempPoint = new LineSection();
			if(GUISettingss.ps3) tempPoint.point = PencilControl.newLoc;
			else tempPoint.point = Camera.main.ScreenToWorldPoint(
				new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
			tempPoint.upDir = Vector3.up;
			// A preview point at the cursor is pushed here only to build this frame's mesh. It is
			// popped again before this method returns, so it is never stored.
			points.Push(tempPoint);
		}
		
		//Sets arrays for the mesh.
		vertices = new Vector3[points.length * 2];
		colors = new Color[points.length * 2];
		uv = new Vector2[points.length * 2];
 
		LineSection p = (LineSection)points[0];
		LineSection n = (LineSection)points[0];
		Matrix4x4 worldToLocal = transform.worldToLocalMatrix;
		
		//Set points for the vector array.
		((LineSection)points[0]).point = startingPoint.transform.position;
		if(GUISettingss.lineEnded) ((LineSection)points[points.length - 1]).point = endPoint.transform.position;
		for (i = 0; i < points.length; i ++) {
			p = n;
			n = (LineSection)points[i];
 
			// Calculate height direction for this point
			Vector3 upDir = n.upDir;
 
			// Calculate vertex positions
			vertices[i * 2 + 0] = worldToLocal.MultiplyPoint(n.point);
			// Each point adds a bottom vertex and a top vertex, raised height units along upDir,
			// forming a vertical ribbon.
			vertices[i * 2 + 1] = worldToLocal.MultiplyPoint(n.point + upDir * height);
			
			//Calculates the texture size based on y thickness.
			uv[i * 2 + 0] = new Vector2(vertices[i * 2 + 0].x, 0);
			// U comes from local X, so the texture repeats along the track in world units instead
			// of stretching with the point count. V runs 0 at the bottom to 1 at the top.
			uv[i * 2 + 1] = new Vector2(vertices[i * 2 + 1].x, 1);

			// Color for line alpha and thickness for precision.
			colors[i * 2 + 0] = lineColor;
			colors[i * 2 + 1] = lineColor;
		}
 
		// Assign the vertices to two triangles per point including the UV map
		int[] triangles = new int[(points.length - 1) * 2 * 3];
		for (i = 0; i < triangles.Length / 6; i ++) {
			// Each quad between point i and point i+1 uses vertices 2i to 2i+3 in two triangles
			// that share the 2i+1 to 2i+2 edge. N points give N-1 quads, so this loop needs at
			// least two points.
			triangles[i * 6 + 0] = i * 2;
			triangles[i * 6 + 1] = i * 2 + 1;
			triangles[i * 6 + 2] = i * 2 + 2;
			triangles[i * 6 + 3] = i * 2 + 2;
			triangles[i * 6 + 4] = i * 2 + 1;
			triangles[i * 6 + 5] = i * 2 + 3;
		}
			
		//Removes the temp point after line changes done.
		if(!GUISettingss.lineEnded) points.Pop();
		
		//Assigns arays to the mesh.
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.uv = uv;
		mesh.triangles = triangles;
	}
	
	//Routine to allow Y steps to be averaged so line doesn't buck up and down.
	public IEnumerator SmoothCurve()
	{
		while(true)
		{
			// Smoothing runs only after the line has ended, and only when movAvgLength has changed
			// since the last pass. SetPoints copies the current length into prevMovAvgLength, so a
			// loaded track is not smoothed again.
			if(GUISettingss.lineEnded && prevMovAvgLength != movAvgLength)
			{
				// A length of zero or less is raised to 1, so the window never has zero width.
				if(movAvgLength <= 0) movAvgLength = 1;
				float sma = 0f;
				//Set the global array handler.
				GUISettingss.currentTrackPoints = new Vector3[points.length];
			
				//Gets prefers length for an average.
				for (j = 0; j < tempPoints.length; j++)
				{
					// Points within movAvgLength of either end keep their own Y because the
					// centred window would run past the list. This also keeps the ends matching
					// the pins.
					if(j < movAvgLength || j >= tempPoints.length - movAvgLength) sma = ((LineSection)points[j]).point.y;
					else
					{
						sma = 0;
						// The window is centred on j and covers 2*movAvgLength + 1 samples. For
						// example, a length of 2 averages five raw Y values from j-2 to j+2.
						for(k = j - movAvgLength; k <= j + movAvgLength; k++)
						{
							// The average reads the raw Y values from tempPoints, so running the
							// pass again with a new length starts from the drawn shape instead of
							// averaging an already smoothed line.
							sma += ((Vector3)tempPoints[k]).y;
						}
						sma /= movAvgLength * 2 + 1;
					}
			
					((LineSection)points[j]).point.y = sma;
					GUISettingss.currentTrackPoints[j] = ((LineSection)points[j]).point;			
				}
				prevMovAvgLength = movAvgLength;
			}

			// Yielding null resumes the loop once per frame, so the loop never blocks the frame.
			yield return null;
		}
	}
	
	//Determines if a point is valid, or creates too fast for your car.
	public bool IsValidPoint(Vector3 newPoint)
	{
		//Puts a temp starting Vector3 in place of the origin point.
		if(tempPoints.length == 1)
		{
			// On the first valid point the seed is refreshed from the start pin, because the pin
			// may have been dragged since ResetValues.
			tempPoints[0] = startingPoint.transform.position;
			((LineSection)points[0]).point = startingPoint.transform.position;
		}
		
		//Returns true or false depending on logic.
		if(newPoint.y > GUISettingss.maxLineHeight || newPoint.y < -GUISettingss.maxLineHeight) return false;
		// A point must not lie behind the last point in X, so the track only moves forward. This
		// is what keeps deltaV3.x at zero or above in the slope math.
		if(newPoint.x < ((LineSection)points[points.length - 1]).point.x) return false;
		// New points are kept 400 units clear of both pins, so the closing segment to the end pin
		// always has room.
		if(newPoint.x > endPoint.transform.position.x - 400) return false;
		if(newPoint.x < startingPoint.transform.position.x + 400) return false;
		
		//Calculate the angle between the last point and X axist (UP).
		deltaV3 = newPoint - ((LineSection)points[points.length - 1]).point;
		vectAngle = Vector3.Angle(deltaV3, Vector3.up);
		
		// This rejects points too close to the last one, which limits density and keeps tiny noisy
		// segments out.
		if(deltaV3.magnitude < minDistance) return false;
		// The angle from vertical must lie between minAngle and 180 minus minAngle, which limits
		// how steep any drawn segment can be.
		if(vectAngle < minAngle) return false;
		if(vectAngle > 180 - minAngle) return false;
		return true;
	}
	
	//Sets the points of the TraceLine for edit.
	public void SetPoints()
	{
		GUISettingss.lineEnded = true;
		points = new UnityScript.Lang.Array();
		tempPoints = new UnityScript.Lang.Array();
		prevMovAvgLength = movAvgLength;
		
		// Both pins are repositioned from the loaded array, so currentTrackPoints must hold at
		// least one point.
		for (int i = 0; i < GUISettingss.currentTrackPoints.Length; i++)
		{
			tempPoint = new LineSection();
			tempPoint.point = GUISettingss.currentTrackPoints[i];
			tempPoint.upDir = Vector3.up;
			// The loaded points are the raw ones a later smoothing pass averages.
			tempPoints.Push(tempPoint.point + Vector3.zero);
			points.Push(tempPoint);
		}
		
		//Sets end points to match.
		startingPoint.transform.position = GUISettingss.currentTrackPoints[0];
		endPoint.transform.position = GUISettingss.currentTrackPoints[GUISettingss.currentTrackPoints.Length - 1];
	}
}
