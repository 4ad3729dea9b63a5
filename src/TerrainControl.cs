/*
 * Builds the scene around one of four terrains: its sky, ground, wind, night light posts, start
 * and end goals, and birds, plus a sound when a wheel hits terrain. TerrainControl.ActivateTerrain
 * first hides every terrain and the sky and ground, then shows one index across parallel arrays
 * (terrains, winds, birds, materials, sounds) and keeps it in currentIndex. ReloadTerrain and the
 * getters read that index later. SkyGroundControl keeps its own copy of the index, which
 * ActivateSkyGround sets in the same call. Most extras run only when the loaded level is "Game",
 * and static GUISettingss flags pick night or faster-render variants.
 */
using UnityEngine;
using System;
using UnityScript;
using UnityScript.Lang;
using System.Collections.Generic;

[System.Serializable]public class SkyGroundControl : MonoBehaviour {
    public  GameObject skyCone ;
    public  Material[] skyboxes ;
    public  Material[] clouds ;
    public  GameObject[] grounds ;
    /// <summary>
    /// Set only by ActivateSkyGround, so ReloadSkyGround redraws the same ground and sky.
    /// </summary>
    private  int currentIndex  =  0;
    /// <summary>
    /// Hides the cloud cone and every ground but leaves RenderSettings.skybox as it was.
    /// </summary>
    public  virtual  void  DectivateSkyGround (){
        this.skyCone.SetActive(false);
        for(var i = 0; (i < grounds.Length); i++){
            grounds[i].SetActive(false);
        }
    }
    public  virtual  void  ActivateSkyGround (int index ){
        // Night variants sit four places after the day ones in skyboxes and clouds, so in night
        // mode index 2 uses element 6; both arrays need at least index + 5 entries then.
        var nightInc = 0;
        if (((Application.loadedLevelName == "Game") && GUISettingss.nightMode)) {
            nightInc = 4;
        }
        // The cloud cone is shown only in the Game scene; elsewhere it stays as DectivateSkyGround
        // left it.
        if ((Application.loadedLevelName == "Game")) {
            this.skyCone.SetActive(true);
            this.skyCone.GetComponent<Renderer>().material = clouds[(index + nightInc)];
        }
        RenderSettings.skybox = skyboxes[(index + nightInc)];
        // Hiding all grounds first leaves exactly one visible; index must also be valid for
        // grounds.
        for(var i = 0; (i < grounds.Length); i++){
            grounds[i].SetActive(false);
        }
        this.grounds[index].SetActive(true);
        this.currentIndex = index;
    }
    /// <summary>
    /// Shows the sky and ground of the last activated terrain again, with the night variants as
    /// ActivateSkyGround picks them.
    /// </summary>
    public  virtual  void  ReloadSkyGround (){
        var nightInc = (((Application.loadedLevelName == "Game") && GUISettingss.nightMode)) ? 4 : 0;
        if ((Application.loadedLevelName == "Game")) {
            this.skyCone.SetActive(true);
            this.skyCone.GetComponent<Renderer>().material = clouds[(currentIndex + nightInc)];
        }
        RenderSettings.skybox = skyboxes[(currentIndex + nightInc)];
        for(var i = 0; (i < grounds.Length); i++){
            grounds[i].SetActive(false);
        }
        this.grounds[currentIndex].SetActive(true);
    }
    public virtual void Main (){
    }
}
[System.Serializable]public class TerrainControl : MonoBehaviour {
    public  GameObject starterPoint ;
    public  GameObject enderPoint ;
    public  GameObject[] terrains ;
    public  Transform lightPost ;
    public  float postHeight ;
    public  int numOfPosts ;
    public  AudioClip[] obstacleSounds ;
    public  Texture2D[] imagesTerrain ;
    public  GameObject[] obstaclesTerrain ;
    public  Material[] obstaclesMaterials ;
    public  Material[] postMaterials ;
    public  GameObject[] birds ;
    public  GameObject[] winds ;
    public  SkyGroundControl skyGroundCtrl ;
    private  int currentIndex  =  0;
    private  string startPointName  =  "StartGoal";
    private  string endPointName  =  "EndGoal";
    [System.NonSerialized]public static List<Vector3> trace;
    /// <summary>
    /// Stays null until a wind is enabled, so Update does nothing in other scenes or with faster
    /// render on.
    /// </summary>
    private  GameObject theWind;
    public  virtual  void  Update (){
        if (theWind) {
            // Hides the active wind while the recorder is paused, stopping or finished and shows
            // it otherwise; the state is checked first so it is written only when it changes.
            if ((((Recorder.Instance.IsPause || Recorder.Instance.IsPlaybackEnded) || Recorder.Instance.isStopping))) {
                if (theWind.active) {
                    theWind.active = false;
                }
            }
            else {
                if ((!theWind.active)) {
                    theWind.active = true;
                }
            }
        }
    }
    public  virtual  void  ActivateTerrain (int index ){
        // All four terrain components are turned off whatever the index, so terrains needs those
        // four entries in this order.
        terrains[0].GetComponent<MountainChain>().DeactivateTerrain();
        terrains[1].GetComponent<DesertDunes>().DeactivateTerrain();
        terrains[2].GetComponent<MountainPath>().DeactivateTerrain();
        terrains[3].GetComponent<WoodTrack>().DeactivateTerrain();
        this.skyGroundCtrl.DectivateSkyGround();
        // On the first call in the Game scene, the saved selection replaces the index argument if
        // it is in range.
        if ((((Application.loadedLevelName == "Game") && GUISettingss.firstTime) && (GUISettingss.selectedTerrain < terrains.Length))) {
            index = GUISettingss.selectedTerrain;
        }
        // An out-of-range index leaves the scene empty, yet firstTime is still cleared below.
        if ((index < terrains.Length)) {
            this.skyGroundCtrl.ActivateSkyGround(index);
            // Trees from the previous terrain are removed before the new terrain is activated.
            var trees = GameObject.FindGameObjectsWithTag("Tree");
            for(var t = 0; (t < trees.Length); t++){
                Destroy(trees[t]);
            }
            // Index 3, and any higher valid index, falls through to WoodTrack.
            if ((index == 0)) {
                terrains[index].GetComponent<MountainChain>().ActivateTerrain();
            }
            else {
                if ((index == 1)) {
                    terrains[index].GetComponent<DesertDunes>().ActivateTerrain();
                }
                else {
                    if ((index == 2)) {
                        terrains[index].GetComponent<MountainPath>().ActivateTerrain();
                    }
                    else {
                        terrains[index].GetComponent<WoodTrack>().ActivateTerrain();
                    }
                }
            }
            if ((!GUISettingss.fasterRender && (Application.loadedLevelName == "Game"))) {
                // All four winds go off and only the chosen one stays on; theWind keeps it for
                // Update.
                winds[0].active = false;
                winds[1].active = false;
                winds[2].active = false;
                winds[3].active = false;
                winds[index].active = true;
                theWind = winds[index];
            }
            if ((((Application.loadedLevelName == "Game") && GUISettingss.nightMode) && (Application.platform != RuntimePlatform.IPhonePlayer))) {
                Transform post = null;
                // The track's x span is split into numOfPosts + 1 gaps; with x from 0 to 1000 and
                // 4 posts the interval is 200, placing posts at x 200, 400, 600 and 800, at z 150.
                var interval = ((GUISettingss.currentTrackPoints[GUISettingss.currentTrackPoints.Length - 1].x - GUISettingss.currentTrackPoints[0].x)) / (numOfPosts + 1);
                var postPos = new Vector3(interval + GUISettingss.currentTrackPoints[0].x, 0, 150);
                // Integer division: 50 track points and 4 posts give a step of 10, so heights come
                // from points 10, 20, 30 and 40 plus postHeight, taken by position in the array
                // rather than by matching x.
                var pointStep = ((GUISettingss.currentTrackPoints.Length) / ((numOfPosts + 1)));
                var pointIndex = pointStep;
                for(var i = 0; (i < numOfPosts); i++){
                    postPos.y = GUISettingss.currentTrackPoints[pointIndex].y + this.postHeight;
                    post = Instantiate(lightPost, postPos, Quaternion.identity);
                    // Lamp and column materials follow the terrain index, so both material arrays
                    // are indexed in parallel with terrains.
                    post.Find("Farol").gameObject.GetComponent<Renderer>().material = this.obstaclesMaterials[index];
                    post.Find("Column").gameObject.GetComponent<Renderer>().material = this.postMaterials[index];
                    if (GUISettingss.fasterRender) {
                        post.Find("Farol").Find("Spotlight").gameObject.GetComponent<Light>().shadows = LightShadows.None;
                    }
                    postPos.x = (postPos.x + interval);
                    pointIndex += pointStep;
                }
            }
            this.currentIndex = index;
            // The StartPoint and EndPoint markers give the positions for the new goal objects.
            var startPoint = GameObject.Find("StartPoint");
            var endPoint = GameObject.Find("EndPoint");
            var startFlag = GameObject.Find("StartPoint/StartFlag");
            var endFlag = GameObject.Find("EndPoint/EndFlag");
            // Earlier goals are found by the names given below, so repeated calls replace them
            // instead of stacking copies.
            Destroy(GameObject.Find(startPointName));
            Destroy(GameObject.Find(endPointName));
            var point = Instantiate(starterPoint, startPoint.transform.position, Quaternion.identity);
            point.name = startPointName;
            // In the Editor scene the marker flags are hidden.
            if ((Application.loadedLevelName == "Editor")) {
                startFlag.GetComponent<Renderer>().enabled = false;
            }
            // The start goal is moved 100 units left of its marker and the end goal 100 units
            // right of its marker.
            var newPos = point.transform.position;
            newPos.x = (point.transform.position.x - 100);
            point.transform.position = newPos;
            point = Instantiate(enderPoint, endPoint.transform.position, Quaternion.identity);
            point.name = endPointName;
            var pos = point.transform.position;
            pos.x = (point.transform.position.x + 100);
            point.transform.position = pos;
            if ((Application.loadedLevelName == "Editor")) {
                endFlag.GetComponent<Renderer>().enabled = false;
            }
            var birdObjectsOnScene = GameObject.FindGameObjectsWithTag("Bird");
            for(var b = 0; (b < birdObjectsOnScene.Length); b++){
                Destroy(birdObjectsOnScene[b]);
            }
            if ((!GUISettingss.fasterRender && (Application.loadedLevelName == "Game"))) {
                // The integer Range excludes its upper bound, so 5 to 9 birds are spawned inside a
                // box scaled from the bird limits.
                var randomAmount = UnityEngine.Random.Range(5, 10);
                for(var i = 0; (i < randomAmount); i++){
                    var bird = Instantiate(birds[index], new Vector3(UnityEngine.Random.Range((-GUISettingss.birdLimitX * 0.8f), (GUISettingss.birdLimitX * 0.8f)), (GUISettingss.birdLimitY * 1.5f), UnityEngine.Random.Range((-GUISettingss.birdLimitZ * 0.7f), (GUISettingss.birdLimitZ * 3f))), Quaternion.identity);
                    // Only the first bird keeps its AudioSource, so one bird sound plays however
                    // many birds spawn.
                    if ((i > 0)) {
                        var audio = bird.GetComponentInChildren<AudioSource>();
                        Destroy(audio);
                    }
                }
            }
        }
        // Cleared on every call, so the saved selection is applied only once.
        GUISettingss.firstTime = false;
    }
    /// <summary>
    /// Rebuilds only the sky, ground and terrain mesh for currentIndex; wind, posts, goals and
    /// birds stay as they are.
    /// </summary>
    public  virtual  void  ReloadTerrain (){
        this.skyGroundCtrl.ReloadSkyGround();
        if ((currentIndex == 0)) {
            terrains[currentIndex].GetComponent<MountainChain>().DeactivateTerrain();
            terrains[currentIndex].GetComponent<MountainChain>().ActivateTerrain();
        }
        else {
            if ((currentIndex == 1)) {
                terrains[currentIndex].GetComponent<DesertDunes>().DeactivateTerrain();
                terrains[currentIndex].GetComponent<DesertDunes>().ActivateTerrain();
            }
            else {
                if ((currentIndex == 2)) {
                    terrains[currentIndex].GetComponent<MountainPath>().DeactivateTerrain();
                    terrains[currentIndex].GetComponent<MountainPath>().ActivateTerrain();
                }
                else {
                    terrains[currentIndex].GetComponent<WoodTrack>().DeactivateTerrain();
                    terrains[currentIndex].GetComponent<WoodTrack>().ActivateTerrain();
                }
            }
        }
    }
    public  virtual  Texture2D[] GetTerrainImages (){
        return imagesTerrain;
    }
    public  virtual  GameObject[] GetTerrainObjects (){
        return obstaclesTerrain;
    }
    /// <summary>
    /// Both this and GetObstacleSound index their arrays by the active terrain, so each array needs
    /// an entry per terrain.
    /// </summary>
    public  virtual  Material GetMaterial (){
        return obstaclesMaterials[currentIndex];
    }
    public  virtual  int GetTerrainIndex (){
        return currentIndex;
    }
    public  virtual  AudioClip GetObstacleSound (){
        return obstacleSounds[currentIndex];
    }
    public virtual void Main (){
    }
}
[System.Serializable]
public class TerrainSound : MonoBehaviour {
    public  AudioClip terrainSound ;
    /// <summary>
    /// Any collider whose name contains "Wheel" triggers the clip at a random pitch of 0.7 to 0.85
    /// and FX volume; PlayOneShot lets quick repeated hits overlap.
    /// </summary>
    public  virtual  void  OnCollisionEnter (Collision collision ){
        if ((collision.gameObject.name.IndexOf("Wheel") != -1)) {
            GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.7f, 0.85f);
            GetComponent<AudioSource>().PlayOneShot(terrainSound, GUISettingss.volumeFX);
        }
    }
    public virtual void Main (){
    }
}
