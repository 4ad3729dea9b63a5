using UnityEngine;
using System;
using System.Collections;

[Serializable][RequireComponent(typeof(NetworkView))]
public class NetworkLevelLoad : MonoBehaviour{
	private int lastLevelPrefix;

	/// <summary>
	/// Kept across scene loads so the RPC handlers below survive each LoadLevel; group 1 keeps its
	/// RPCs apart from the group 0 traffic that is paused during loads.
	/// </summary>
	public void Awake(){
		DontDestroyOnLoad(this);
		GetComponent<NetworkView>().group = 1;
	}

	/// <summary>
	/// Any connected session that reaches the Settings scene is torn down. The rename to
	/// "ConnectedGUI" marks this object only once it has been seen outside Settings, so an instance
	/// just created in Settings is left alone.
	/// </summary>
	public void Update(){
		if(Application.loadedLevelName == "Settings")
		{
			if(gameObject.name == "ConnectedGUI")
			{
				Network.Disconnect();
				MasterServer.UnregisterHost();
				Destroy(gameObject);
			}
		}
		else
			gameObject.name = "ConnectedGUI";
	}

	[RPC]
	public IEnumerator LoadLevel(string level, int levelPrefix){
		Debug.Log("Loading level " + level + " with prefix " + levelPrefix);
		lastLevelPrefix = levelPrefix;

		// There is no reason to send any more data over the network on the server
		Network.SetSendingEnabled (0, false);	

		// We need to stop receiving because first the level must be loaded first.
		// Once the level is loaded, rpc's and other state update attached to objects in the level are allowed to fire
		Network.isMessageQueueRunning = false;

		// All network views loaded from a level will get a prefix into their NetworkViewID.
		// This will prevent old updates from clients leaking into a newly created scene.
		Network.SetLevelPrefix (levelPrefix);
		// The level prefix must be set before LoadLevel so that network views created by the new
		// scene get the new prefix. Two yields give the scene time to finish loading before the
		// queue is resumed.
		Application.LoadLevel(level);
		yield return null;
		yield return null;

		// Allow receiving data again
		Network.isMessageQueueRunning = true;
		// Now the level has been loaded and we can start sending out data
		Network.SetSendingEnabled (0, true);

		// This is broadcast only after receiving and sending are back on, so OnNetworkLoadedLevel
		// handlers can send RPCs straight away.
		foreach (GameObject go in FindObjectsOfType(typeof(GameObject)))
			go.SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// This follows the same pause, load and resume order as LoadLevel, but no level prefix is set,
	/// so views in "Game" keep the prefix from the last SetLevelPrefix call.
	/// </summary>
	[RPC]
	public IEnumerator LoadGame(int levelPrefix){
		GUISettingss.isEndReached = false;
		Debug.Log("Loading Game with prefix " + levelPrefix);
		lastLevelPrefix = levelPrefix;

		Network.SetSendingEnabled (0, false);	
		Network.isMessageQueueRunning = false;

		Application.LoadLevel("Game");
		yield return null;
		yield return null;

		// setting all spawning stuff
		GUIQuabetix.endController = !GUIQuabetix.endController;

		Network.isMessageQueueRunning = true;
		Network.SetSendingEnabled (0, true);

		foreach (GameObject go in FindObjectsOfType(typeof(GameObject)))
			go.SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
	}

	[RPC]
	public void SendHash(string hash){
		GUIQuabetix.receivedHash = hash;
	}

	[RPC]
	public void SendTrack(byte[] rtrack){
		GUISettingss.track.LoadTrackStream(rtrack);
		GUIQuabetix.trackReceived = true;
	}

	/// <summary>
	/// trackType 0, 1 and 3 pick their own lists; every other value falls through to the custom
	/// list. An index that is out of range for an array or a list becomes null and logs out instead
	/// of throwing inside the RPC.
	/// </summary>
	[RPC]
	public void GoToNext(int trackindex){
		GUIQuabetix.msgstring = "Exchanging track information\nPlease wait.";
		string nextTrackName;
		try
		{
			if(GUISettingss.trackType == 0)
				nextTrackName = GUISettingss.trackList[trackindex];
			else if(GUISettingss.trackType == 1)
				nextTrackName = GUISettingss.onlineTrackList[trackindex];
			else if(GUISettingss.trackType == 3)
				nextTrackName = GUISettingss.ps3TrackList[trackindex];
			else
				nextTrackName = GUISettingss.customTrackList[trackindex];
		}
		catch(IndexOutOfRangeException)
		{
			nextTrackName = null;
		}
		catch(ArgumentOutOfRangeException)
		{
			nextTrackName = null;
		}
		if(nextTrackName == null)
		{
			StartCoroutine(GUIQuabetix.instance.Logout());
			return;
		}
		GUISettingss.listIndex = trackindex;
		GUISettingss.trackName = nextTrackName;
		
		// Spaces are turned into underscores before the track is built from the name. For example,
		// "Big Jump" becomes "Big_Jump".
		string fixTrackName = GUISettingss.trackName.Replace(" ", "_");
		GUISettingss.track = new Track(fixTrackName, GUISettingss.trackType);
		if(GUISettingss.track.LoadTrackInt())
			StartCoroutine(GUIQuabetix.instance.GoToNextGame());
		else
		{
			StartCoroutine(GUIQuabetix.instance.Logout());
		}
	}

	[RPC]
	public void OpponentDied() { GUISettingss.isPilot2Crashed = true; }

	/// <summary>
	/// The opponent counts as crashed for 12 seconds after this RPC arrives.
	/// </summary>
	[RPC]
	public IEnumerator OpponentBorn(){
		yield return new WaitForSeconds(12);
		GUISettingss.isPilot2Crashed = false;
	}

	[RPC]
	public void OpponentReady() { GUISettingss.isCameraReady2 = true; }

	/// <summary>
	/// The cleanup and the logout request run only if the game is not already FINISHED. The state
	/// is set to FINISHED before the request is made, so a second disconnect skips them.
	/// </summary>
	public IEnumerator OnDisconnectedFromServer(){
		if(GUINavegation.gamestate != "FINISHED")
		{
			GUIQuabetix.errorstring = "Disconnected from Server";
			StartCoroutine(GUIQuabetix.instance.FadeMessage());
			GUIQuabetix.hidesome = false;
			GUIQuabetix.invited = "";
			GUIQuabetix.invitedby = "";
			GUIQuabetix.opponent = "";
			Destroy(GameObject.Find("Moto_TRS(Clone)2"));
			GUISettingss.disabled = false;
			GUIQuabetix.loggedin = false;
			GUINavegation.gamestate = "FINISHED";

			WWW logoutRequest = new WWW(GUIQuabetix.servername + "logout.php?name=" + GUIQuabetix.userid);
			yield return logoutRequest;
			if(!String.IsNullOrEmpty(logoutRequest.error))
				Debug.Log("Error: " + logoutRequest.error);
		}
		GUIQuabetix.connectedtoserver = false;
	}

	public void OnConnectedToServer(){
		GUIQuabetix.connectedtoserver = true;
	}

	public void OnPlayerConnected(){
		GUIQuabetix.connectedtoserver = true;
	}
}
