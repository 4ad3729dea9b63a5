/*
 * Loads the track chosen through the shared static GUISettingss state, rebuilds its obstacles on
 * the matching terrain, and runs restarts and best-time saving for that level. Start resets the
 * shared flags, finds the track's list index, gets the terrain controller and starts LoadTrack.
 * LoadTrack picks a data source by track type and, on success, calls RecreateScene. RecreateScene
 * starts SetPoints to place the start, end and spawners, and in the "Game" scene calls MergeMeshes
 * to combine static meshes. Any load failure returns to the "Settings" scene, and Update watches
 * restart input each frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LevelControl : MonoBehaviour
{
	public GUIStyle loadingStyle;
	
	public Transform startingPoint;
	public Transform endPoint;
	/// <summary>
	/// Spawners are split between players by index parity: even indices serve player 1 and odd
	/// indices player 2. SetPoints begins them in array order.
	/// </summary>
	public Spawner[] spawners;
	
	/// <summary>
	/// Non-dynamic obstacles are parented here so MergeMeshes can combine their meshes; the merge
	/// also moves staticPosts under it.
	/// </summary>
	public Transform staticObjCollector;
	/// <summary>
	/// Holds the combined meshes of filters named "Column", drawn with a copy of the terrain
	/// material.
	/// </summary>
	public Transform staticPosts;
	public Transform dynamicObjCollector;
	public GameObject mainLight;
	public GameObject secondaryLight;
	public GameObject mainCamera;
	/// <summary>
	/// Embedded track data, used for track type 0 when the list index is below 10 and ps3 is off.
	/// </summary>
	public TextAsset[] trialTracks;
	
	private TerrainControl terrControl;
	/// <summary>
	/// Prefabs of the active terrain, indexed by the number after the first dash in an obstacle's
	/// name.
	/// </summary>
	private GameObject[] objectsIntances;
	private bool isReadyToPlay = false;
	
	//datos de la pista, para ahorrar tiempo en la carga y cuando se termine de editar volver a guardar
	private Track track;
	
	/// <summary>
	/// Shared restart request that Update consumes: it restarts player 2 in multiplayer, otherwise
	/// player 1, and is then cleared.
	/// </summary>
	[System.NonSerialized]
	public static bool restart;
	
	// Use this for initialization
	public virtual void Start ()
	{
		// GUISettingss fields are static and keep their values across scene loads, so every flag
		// the level reads is put back to its starting value here.
		restart = false;
		Cursor.visible = true;
		if(EditHelper.selectedObjects!=null)EditHelper.selectedObjects.Clear();
		GUISettingss.isOnReplay = false;
		GUISettingss.isEndReached = false;
		GUISettingss.isLineEdit = true;
		GUISettingss.retrace = false;
		GUISettingss.lineEnded = false;
		GUISettingss.isObjectInstanced = false;
		GUISettingss.isSaving = false;
		GUISettingss.isLoading = false;
		GUISettingss.isLoadingFiles = false;
		GUISettingss.isTerrainLoaded = false;
		GUISettingss.isGhostByke = false;
		GUISettingss.currentTotalWeight = 0;
		GUISettingss.isPlayStarted = false;
		GUISettingss.isCameraReady = false;
		GUISettingss.isPlayStarted2 = false;
		GUISettingss.isCameraReady2 = false;
		GUISettingss.isPilotCrashed = false;
		GUISettingss.isPilot2Crashed = false;
		GUISettingss.checkpoints = new UnityScript.Lang.Array();
		GUISettingss.checkpoints2 = new UnityScript.Lang.Array();
		// The faster-render option turns off the secondary light and the main light's shadows.
		if(GUISettingss.fasterRender){
			secondaryLight.GetComponent<Light>().enabled = false;
			mainLight.GetComponent<Light>().shadows = LightShadows.None;
		}
		
		// Night mode is applied only in the "Game" scene.
		if(Application.loadedLevelName == "Game" && GUISettingss.nightMode){
			mainLight.GetComponent<Light>().shadows = LightShadows.None;
			mainLight.GetComponent<Light>().intensity = 0.1f;
			secondaryLight.GetComponent<Light>().enabled = false;
		}
		// Has to run before LoadTrack, which reads GUISettingss.listIndex to choose the embedded
		// trial track.
		GetIndexFromName();
		//activa el terrainactual para construir la pista con ese terreno
		terrControl = (TerrainControl)GameObject.Find("Terrains").GetComponent(typeof(TerrainControl));
		StartCoroutine(LoadTrack());
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// Once the end is reached, recording and restart input are both ignored.
		if(GUISettingss.isEndReached)
			return;
		// Recording starts in the first frame the camera is ready, and starts again in any later
		// frame where it has stopped.
		if(GUISettingss.isCameraReady){
			if(!Recorder.Instance.IsRecording)
				Recorder.Instance.StartRecording();
		}
		
		// Player 1 restarts on its own Restart button, on controller 1's X1, or on the shared flag
		// outside multiplayer. No restart is taken while paused.
		if( (Input.GetButtonDown("Restart") || (restart && !GUISettingss.multiplayer) || InputManager.GetButton("X1", 1) ) && !GUINavegation.paused) {
			RestartLevel(1);
			restart = false;
		}
		// Same as above for player 2, with controller 2 and the shared flag in multiplayer.
		if( (Input.GetButtonDown("Restart 2") || (restart && GUISettingss.multiplayer) || InputManager.GetButton("X1", 2) ) && !GUINavegation.paused) {
			RestartLevel(2);
			restart = false;
		}
		
		
	}
	
	
	/// <summary>
	/// Clears the player's crash flag and starts InstanceBike on that player's spawners. For
	/// example, with four spawners player 1 uses indices 0 and 2, and player 2 uses 1 and 3.
	/// </summary>
	public virtual void RestartLevel(int player) {
		int i = 0;
		if(player == 1){
			GUISettingss.isPilotCrashed = false;
			for(i=0; i<spawners.Length; i++){
				if( i%2 == 0 )
					StartCoroutine( spawners[i].InstanceBike());
			}
		}else{
			GUISettingss.isPilot2Crashed = false;
			for(i=0; i<spawners.Length; i++){
				if( i%2 == 1 )
					StartCoroutine( spawners[i].InstanceBike());
			}
		}
	}
	
	
	
	/// <summary>
	/// Full restart. It resets the recorder and both checkpoint lists, puts the respawn point back
	/// at the start, respawns both players, then holds canPlay false until play may begin.
	/// </summary>
	public virtual IEnumerator RestartLevel() {
		
		
		Recorder.Instance.SetRestart();
		GUISettingss.isOnReplay = false;
		GUISettingss.checkpoints2.Clear();
		GUISettingss.checkpoints.Clear();
		// The checkpoint sits 100 units left of and 2 above the start, with z forced to 0. For
		// example, a start at (250, 10, 3) gives (150, 12, 0).
		GUISettingss.checkpoint = new Vector3(startingPoint.position.x-100, startingPoint.position.y+2,0);
		GUISettingss.checkpointR = Quaternion.identity;
		if(GUISettingss.gameMode == 2){
			GUISettingss.checkpoint2 = new Vector3(startingPoint.position.x-100, startingPoint.position.y+2,0);
			GUISettingss.checkpointR2 = Quaternion.identity;
		}
		
		RestartLevel(1);
		// Player 2 respawns one frame after player 1.
		yield return null;
		RestartLevel(2);
		
		// Game mode 2 waits until both cameras are ready, and mode 1 waits one second. Other modes
		// leave canPlay untouched.
		if(GUISettingss.gameMode == 2){
			GUISettingss.canPlay = false;
			while(!GUISettingss.isCameraReady || !GUISettingss.isCameraReady2)
				yield return null;
			GUISettingss.canPlay = true;
		}else if(GUISettingss.gameMode == 1){
			GUISettingss.canPlay = false;
			yield return new WaitForSeconds(1f);
			GUISettingss.canPlay = true;
		}
		GUISettingss.isEndReached = false;
	}
	
	/// <summary>
	/// Sets the layer on the object and, depth-first, on every descendant.
	/// </summary>
	public virtual void SetLayerRecursively(GameObject obj, int newLayer){          
        obj.layer = newLayer;
        
		foreach (Transform child in obj.transform)
		{
			SetLayerRecursively(child.gameObject,newLayer);
		}
	}	
	
	/// <summary>
	/// Removes the static bike and its named parts at once if they exist. After one second it
	/// removes the object named with a trailing "2" and looks up the part names again.
	/// </summary>
	public virtual IEnumerator PrepareForReplay(){
		//revive to the bike in case it does it after pressing Retry Track
		if(GameObject.Find("Moto_Static(Clone)") != null){
			Destroy(GameObject.Find("Moto_Static(Clone)"));
			Destroy(GameObject.Find("S_FrontWheel"));
			Destroy(GameObject.Find("S_Manubrio"));
			Destroy(GameObject.Find("S_RearWheel"));
			Destroy(GameObject.Find("S_Pinchazo Trasero"));
			Destroy(GameObject.Find("S_Pinchazo Delantero"));
		}
		yield return new WaitForSeconds(1f);
		Destroy(GameObject.Find("Moto_Static(Clone)2"));
		Destroy(GameObject.Find("S_FrontWheel"));
		Destroy(GameObject.Find("S_Manubrio"));
		Destroy(GameObject.Find("S_RearWheel"));
		Destroy(GameObject.Find("S_Pinchazo Trasero"));
		Destroy(GameObject.Find("S_Pinchazo Delantero"));
	}
	
	
	/// <summary>
	/// The order matters here. The track line goes to GUISettingss and SetPoints starts, then the
	/// terrain is activated so its prefab list is available before any obstacle is built.
	/// </summary>
	public virtual void RecreateScene(){
		
		Quaternion rotation = new Quaternion();
		GUISettingss.currentTrackPoints = track.trackLine;
		StartCoroutine( SetPoints() );
		
		terrControl.ActivateTerrain( track.terrainIndex );
		objectsIntances = terrControl.GetTerrainObjects();
		
		TrackObstacle[] obstacles = track.GetObstaclesArray();
		GameObject obs;
		string[] nameArray;
		foreach( TrackObstacle o in obstacles  ){
			// Only the text before '*' is used, split on '-', and the second piece is taken as the
			// prefab index. For example, a name "Rock-3*7" gives index 3.
			nameArray = o.name.Split('*')[0].Split('-');
			// An index at or past the prefab count stops the rebuild. The version flag is set and
			// Reset clears the scene, so the remaining obstacles are not built, although SetPoints
			// is already running.
			if( objectsIntances.Length <= UnityScript.Lang.UnityBuiltins.parseInt(nameArray[1]) ){//comprueba si esta en una pista de una version antigua con elementos inexestentes
				GUISettingss.isTrackOfNewVersion = true;
				Reset();
				return;
			}
			rotation.eulerAngles = new Vector3( o.rotation[0], o.rotation[1], o.rotation[2] );
			// Each obstacle gets a random z offset between -0.5 and 0.5 around its saved depth.
			obs = Instantiate<GameObject>(objectsIntances[ UnityScript.Lang.UnityBuiltins.parseInt( nameArray[1] ) ], new Vector3( o.position[0], o.position[1], o.position[2] + Random.Range(-0.5f, 0.5f)), rotation);
			// The saved name is kept so that the prefab index can be read back from it.
			obs.name = o.name;
			( obs.GetComponent(typeof( TrackElementControl )) as TrackElementControl).isCreated = false;
			obs.transform.localScale = Vector3.one * o.scale;
			// The "CubeSelect" child is destroyed in the "Game" scene. Elsewhere it stays but is
			// made fully transparent, with alpha 0 and its colour unchanged.
			Transform t = obs.transform.Find( "CubeSelect" );
			if(t){
				if(Application.loadedLevelName == "Game")
					Destroy( t.gameObject);
				else{
					t.GetComponent<Renderer>().material.color = new Color(t.GetComponent<Renderer>().material.color.r,
																		t.GetComponent<Renderer>().material.color.g,
																		t.GetComponent<Renderer>().material.color.b,
																		0);
				}
			}
			
			// Non-dynamic obstacles that are not isForeverStatic get ChangeBehavior and go under
			// the static collector to be merged. All others, including forever-static ones, go
			// under the dynamic collector.
			if(!o.isDynamic && !( obs.GetComponent(typeof( TrackElementControl )) as TrackElementControl ).isForeverStatic){
				( obs.GetComponent(typeof( TrackElementControl )) as TrackElementControl ).ChangeBehavior();
				obs.transform.parent = staticObjCollector;
			}else
				obs.transform.parent = dynamicObjCollector;
		}
		// These flags are set only after every obstacle has been created.
		GUISettingss.isLoading = false;
		GUISettingss.isTerrainLoaded = true;
		isReadyToPlay = true;
		GUISettingss.blockSize = 160;
		// Meshes are merged only in the "Game" scene.
		if(Application.loadedLevelName == "Game")
			MergeMeshes();
	}

	/// <summary>
	/// A logged-in session uses the track already held in GUISettingss. Otherwise trackType 0 loads
	/// embedded or stored data, 1 a local copy or a download, and 3 a local copy or
	/// DownloadPS3Track. Any other type loads a custom track.
	/// </summary>
	public virtual IEnumerator LoadTrack( ) {
		GUISettingss.isTrackOfNewVersion = false;
		
		// Spaces become underscores here, while GetIndexFromName matches the unmodified name.
		string trackname = GUISettingss.trackName.Replace(' ', '_');
		
		if(GUIQuabetix.loggedin){
			track = GUISettingss.track;
			
			RecreateScene();
		}else{
			track = new Track(trackname, GUISettingss.trackType);
			
			if(GUISettingss.trackType == 0){
				bool trackLoaded = false;
				// The first ten list entries come from trialTracks unless ps3 is set. For example,
				// listIndex 4 loads trialTracks[4], and listIndex 12 uses track.LoadTrack.
				if(GUISettingss.listIndex < 10 && !GUISettingss.ps3){
					track = new Track(trackname, trialTracks[GUISettingss.listIndex].bytes);
					track.trackType = GUISettingss.trackType;
					trackLoaded = track.LoadOnlineTrack();
				}else
					trackLoaded = track.LoadTrack();
					
				if(trackLoaded){
					track.trackName = trackname;
					RecreateScene();
				}else{
					// On failure, a logged-in session is logged out and the game returns to
					// "Settings".
					if(GUIQuabetix.loggedin)
						StartCoroutine(GUIQuabetix.instance.Logout());
					Application.LoadLevel("Settings");
				} 
					
			}else if(GUISettingss.trackType == 1){//online
				if(track.LoadOfflineTrack()){
					RecreateScene();
				}else{
					// The track's address comes with the online list: wait for it, as the Settings screen does.
					while(!TrackDownloader.GetInstance().isListLoaded)
						yield return null;
					// The loop checks the error flag before each yield, so it ends either on
					// success or on the first frame an error is reported.
					StartCoroutine(TrackDownloader.GetInstance().DownloadTrack( trackname ));
					while(!TrackDownloader.GetInstance().isTrackLoaded){
						if(TrackDownloader.GetInstance().errorLoading){
							break;
						}
						yield return null;
					}
					if(!TrackDownloader.GetInstance().errorLoading){
						track = new Track(trackname, TrackDownloader.GetInstance().trackData);
						if(track.LoadOnlineTrack()){
							trackname = trackname.Replace('_',' ');
							RecreateScene();
						}else{
							if(GUIQuabetix.loggedin)
								StartCoroutine(GUIQuabetix.instance.Logout());
							Application.LoadLevel("Settings");
						}
					}else{
						if(GUIQuabetix.loggedin)
							StartCoroutine(GUIQuabetix.instance.Logout());
						Application.LoadLevel("Settings");
					} 
				}
			}else if(GUISettingss.trackType == 3){//ps3
				if(track.LoadPS3Track()){
					RecreateScene();
				}else{
					StartCoroutine(TrackDownloader.GetInstance().DownloadPS3Track( trackname ));
					// This is the same wait as the online download, but using errorLoadingPS3.
					while(!TrackDownloader.GetInstance().isTrackLoaded){
						if(TrackDownloader.GetInstance().errorLoadingPS3){
							break;
						}
						yield return null;
					}
					if(!TrackDownloader.GetInstance().errorLoadingPS3){
						track = new Track(trackname, TrackDownloader.GetInstance().trackData, true);
						if(track.LoadOnlineTrack()){
							trackname = trackname.Replace('_',' ');
							RecreateScene();
						}else{
							if(GUIQuabetix.loggedin)
								StartCoroutine(GUIQuabetix.instance.Logout());
							Application.LoadLevel("Settings");
						}
					}else{
						if(GUIQuabetix.loggedin)
							StartCoroutine(GUIQuabetix.instance.Logout());
						Application.LoadLevel("Settings");
					} 
				}
			}else{
				// Custom tracks have no download fallback.
				if(track.LoadCustomTrack())
					RecreateScene();
				else{
					if(GUIQuabetix.loggedin)
						StartCoroutine(GUIQuabetix.instance.Logout());
					Application.LoadLevel("Settings");
				}
			}
		}

	}
	
	/// <summary>
	/// Clears the current level. It moves the camera back, destroys tagged objects and the bikes
	/// and riders by name, removes the skybox and resets the shared flags. isTrackOfNewVersion is
	/// left as it is.
	/// </summary>
	public virtual void Reset(){
		Camera.main.transform.position = new Vector3(0,0, GUISettingss.maxCamPosZ);
		//Destroy de previous level
		GameObject[] objs = GameObject.FindGameObjectsWithTag("TrackObject");
		foreach(GameObject go in objs)
			Destroy(go);
		objs = GameObject.FindGameObjectsWithTag("Bird");
		foreach(GameObject go in objs)
			Destroy(go);
		objs = GameObject.FindGameObjectsWithTag("Tree");
		foreach(GameObject go in objs)
			Destroy(go);
		RenderSettings.skybox = null;
		objs = GameObject.FindGameObjectsWithTag("StartEnd");
		foreach(GameObject go in objs)
			Destroy(go);
		
		terrControl.ActivateTerrain(1000);
		
		// This resets a subset of the flags cleared in Start, plus isTakingImage.
		GUISettingss.currentTotalWeight = 0;
		GUISettingss.isLineEdit = true;
		GUISettingss.lineEnded = false;
		GUISettingss.isObjectInstanced = false;
		GUISettingss.isSaving = false;
		GUISettingss.isLoading = false;
		GUISettingss.isLoadingFiles = false;
		GUISettingss.isTerrainLoaded = false;
		GUISettingss.isGhostByke = false;
		GUISettingss.currentTotalWeight = 0;
		GUISettingss.isPlayStarted = false;
		GUISettingss.isCameraReady = false;
		GUISettingss.isPilotCrashed = false;
		GUISettingss.isPilot2Crashed = false;
		GUISettingss.isTakingImage = false;
		GUISettingss.isEndReached = false;
		GUISettingss.isCameraReady2 = false;

		if(GameObject.Find("Moto(Clone)") != null)
			Destroy(GameObject.Find("Moto(Clone)"));
		if(GameObject.Find("Moto_Static(Clone)") != null){
			Destroy(GameObject.Find("Moto_Static(Clone)"));
			Destroy(GameObject.Find("S_FrontWheel"));
			Destroy(GameObject.Find("S_Manubrio"));
			Destroy(GameObject.Find("S_RearWheel"));
			Destroy(GameObject.Find("S_Pinchazo Trasero"));
			Destroy(GameObject.Find("S_Pinchazo Delantero"));
		}
		
		if(GameObject.Find("Rider") != null)
			Destroy(GameObject.Find("Rider"));
		if(GameObject.Find("Rider2") != null)
			Destroy(GameObject.Find("Rider2"));
	}
	
	/// <summary>
	/// Start and end take the first and last track points, so the track line needs at least one
	/// point. With a single point, both land in the same place.
	/// </summary>
	public virtual IEnumerator SetPoints() {
		GUISettingss.canPlay = true;
		startingPoint.position = GUISettingss.currentTrackPoints[0];
		
		GUISettingss.checkpoint = new Vector3(startingPoint.position.x-100, startingPoint.position.y+2,0);
		GUISettingss.checkpointR = Quaternion.identity;
		if(GUISettingss.gameMode == 2){
			GUISettingss.checkpoint2 = new Vector3(startingPoint.position.x-100, startingPoint.position.y+2,0);
			GUISettingss.checkpointR2 = Quaternion.identity;
		}
		
		endPoint.position = GUISettingss.currentTrackPoints[GUISettingss.currentTrackPoints.Length-1];
		
		// Layer collision settings are global to the physics engine, so the else branch turns
		// these pairs back on after a two-player game.
		if(GUISettingss.gameMode == 2){
			Physics.IgnoreLayerCollision(9, 18);
			Physics.IgnoreLayerCollision(9, 19);
			Physics.IgnoreLayerCollision(14, 18);
			Physics.IgnoreLayerCollision(14, 19);
		}else{
			Physics.IgnoreLayerCollision(9, 18, false);
			Physics.IgnoreLayerCollision(9, 19, false);
			Physics.IgnoreLayerCollision(14, 18, false);
			Physics.IgnoreLayerCollision(14, 19, false);
		}
		
		// Spawners begin 0.15 seconds apart, so four spawners take 0.6 seconds.
		for(int i =0; i< spawners.Length; i++){
			spawners[i].Begin();
			yield return new WaitForSeconds(0.15f);
		}
		
		mainCamera.transform.position = new Vector3(0,0, GUISettingss.maxCamPosZ);
		
		// After a further 0.2 seconds play starts. isPlayStarted is set only in "Game", and
		// isPlayStarted2 is set whenever multiplayer is on.
		yield return new WaitForSeconds(0.2f);
		if (Application.loadedLevelName == "Game") GUISettingss.isPlayStarted = true;
		if(GUISettingss.multiplayer)
			GUISettingss.isPlayStarted2 = true;
	}
	
	/// <summary>
	/// Splits the static MeshFilters into four index ranges of Length/4+1 each, with the last range
	/// clamped. For example, 10 filters give the ranges 0–3, 3–6, 6–9 and 9–10. Each range builds
	/// one part mesh and one post mesh.
	/// </summary>
	public virtual void MergeMeshes(){
		Component[] filters  = staticObjCollector.gameObject.GetComponentsInChildren(typeof(MeshFilter));
		// With no filters there is nothing to combine, and only unused assets are unloaded.
		if(filters == null || filters.Length == 0)
		{
			Resources.UnloadUnusedAssets();
			return;
		}
		int amount = filters.Length / 4 + 1;
		int actual = 0;
		int next = amount;
		int i = 0;
		GameObject part;
		GameObject post;
		UnityScript.Lang.Array combineInstances = new UnityScript.Lang.Array();
		UnityScript.Lang.Array combineInstances2 = new UnityScript.Lang.Array();
		UnityScript.Lang.Array combinedObjects = new UnityScript.Lang.Array();
		CombineInstance combine = new CombineInstance();
		Material theMaterial = ((GameObject.Find("Terrains").GetComponent(typeof(TerrainControl))as TerrainControl).GetMaterial());
		// Posts use a copy of the terrain material with its main and bump textures scaled by 1 by
		// 220.
		Material postMaterial = new Material(theMaterial);
		postMaterial.mainTextureScale = new Vector2(1,220);
		postMaterial.SetTextureScale("_BumpMap", new Vector2(1,220));
		CombineInstance[] partInstances =null;
		CombineInstance[] postInstances =null;
		for(int a =0; a<4; a++)
		{
			part = new GameObject("Part_" + a);//crea 4 partes mas o menos iguales que seran combinadas
			part.transform.parent = staticObjCollector;
			part.transform.localPosition = Vector3.zero;
			part.AddComponent(typeof(MeshFilter));
			part.AddComponent(typeof(MeshRenderer));
			part.GetComponent<Renderer>().sharedMaterial = theMaterial;
			post = new GameObject("Part_" + a);//crea 4 partes mas o menos iguales que seran combinadas
			post.transform.parent = staticPosts;
			post.transform.localPosition = Vector3.zero;
			post.AddComponent(typeof(MeshFilter));
			post.AddComponent(typeof(MeshRenderer));
			post.GetComponent<Renderer>().sharedMaterial = postMaterial;
			for(i=actual; i<next; i++)
			{
				// Obstacles whose parent name contains Mine, Explosive, Bus, Car, Rock or Tire
				// keep their own renderers and are not combined.
				if(filters[i].name == "Obstacle" && 
					(filters[i].transform.parent.name.Contains("Mine") ||
					filters[i].transform.parent.name.Contains("Explosive") ||
					filters[i].transform.parent.name.IndexOf("Bus") != -1 ||
					filters[i].transform.parent.name.IndexOf("Car") != -1 ||
					filters[i].transform.parent.name.IndexOf("Rock") != -1 ||
					filters[i].transform.parent.name.IndexOf("Tire") != -1 ))
					continue;
				// "Column1" is never combined. A "Column" three levels under a Mine or Explosive
				// is skipped, and so is an "Anchor" directly under one.
				if(filters[i].name == "Column1" ||
					(filters[i].name == "Column" && 
					(filters[i].transform.parent.parent.parent.name.Contains("Mine") ||
					filters[i].transform.parent.parent.parent.name.Contains("Explosive"))) ||
					filters[i].name == "Anchor" && 
					(filters[i].transform.parent.name.Contains("Mine") ||
					filters[i].transform.parent.name.Contains("Explosive")))
					continue;
				combine = new CombineInstance();
				combine.mesh = ((MeshFilter)filters[i]).sharedMesh;
				combine.transform = filters[i].transform.localToWorldMatrix;
				// Columns feed the post mesh, and every other filter except "CubeSelect" feeds the
				// part mesh. A "CubeSelect" keeps its renderer and is left alone.
				if(filters[i].name == "Column"){
					combineInstances2.Push(combine);
					// The renderer goes now so the original isn't drawn on top of the combined
					// mesh. The filter itself is destroyed only after all combining is done.
					Destroy(filters[i].GetComponent<Renderer>());
					combinedObjects.Add(filters[i]);
				}else if(filters[i].name != "CubeSelect"){
					combineInstances.Push(combine);
					Destroy(filters[i].GetComponent<Renderer>());
					combinedObjects.Add(filters[i]);
				}
			}
			
			// Each part and post gets a fresh mesh built from the instances collected for that
			// range.
			partInstances = (CombineInstance[])combineInstances.ToBuiltin(typeof(CombineInstance));
			(part.GetComponent(typeof(MeshFilter))as MeshFilter).mesh = new Mesh();
			(part.GetComponent(typeof(MeshFilter))as MeshFilter).mesh.CombineMeshes(partInstances);
			postInstances = (CombineInstance[])combineInstances2.ToBuiltin(typeof(CombineInstance));
			(post.GetComponent(typeof(MeshFilter))as MeshFilter).mesh = new Mesh();
			(post.GetComponent(typeof(MeshFilter))as MeshFilter).mesh.CombineMeshes(postInstances);
			// Moves to the next range, clamped so the last one stops at the filter count.
			actual = next;
			next += amount;
			if(next > filters.Length) next = filters.Length;
			combineInstances2.Clear();
			combineInstances.Clear();
		}
		// Posts end up under the static collector along with the parts.
		staticPosts.parent = staticObjCollector;
		combineInstances2.Clear();
		combineInstances2 = null;
		combineInstances.Clear();
		combineInstances = null;
		filters = null;
		postInstances = null;
		partInstances = null;
		// The collected filters are destroyed only now, after their shared meshes have been
		// combined.
		for(i=0; i<combinedObjects.length;i++)
		{
			Destroy((combinedObjects[i]as MeshFilter));
		}
		combinedObjects.Clear();
		combinedObjects = null;
		Resources.UnloadUnusedAssets();
	}
	
	
	
	/// <summary>
	/// The comparison is strict, so a time equal to the best does not count as beaten.
	/// </summary>
	public virtual bool IsTimeBeaten( float trackTime ) {
		return trackTime < track.bestTime;
	}
	public virtual float GetBestTime(){
		return track.bestTime;
	}
	/// <summary>
	/// Stores the new best time and saves with the method that matches trackType, following the
	/// same mapping LoadTrack uses.
	/// </summary>
	public virtual void UpdateTime( float trackTime ) {
		track.bestTime = trackTime;
		if(GUISettingss.trackType == 0)
			track.SaveTrack();
		else if(GUISettingss.trackType == 1)
			track.SaveOnlineTrack();
		else if(GUISettingss.trackType == 3)
			track.SavePS3Track();
		else
			track.SaveCustomTrack();
	}
	
	/// <summary>
	/// Finds the first exact match for trackName in the list for the current track type. If nothing
	/// matches the index stays 0, which looks the same as matching the first entry.
	/// </summary>
	public virtual void GetIndexFromName() {
		
		string[] nameList = null;
		if(GUISettingss.trackType ==0)
			nameList = GUISettingss.trackList;
		else if(GUISettingss.trackType ==1)
			nameList = GUISettingss.onlineTrackList;
		else if(GUISettingss.trackType ==3)
			nameList = GUISettingss.ps3TrackList;
		else
			nameList = GUISettingss.customTrackList;
		GUISettingss.listIndex = 0;
		for(int i = 0; i<nameList.Length; i++){
			if(nameList[i].Equals(GUISettingss.trackName)){
				GUISettingss.listIndex = i;
				break;
			}
		}
	}
}
