/*
 * Runs the online lobby and match setup for a networked two-player race. It logs in through a web
 * chat room, then polls that room every two seconds for the player list and the text messages,
 * reading some messages as invitations, replies and control commands. Before login it tests the
 * machine's connectivity to choose between direct, NAT punchthrough and proxy connections. Once an
 * invitation is accepted, the inviter hosts a Unity network server and announces it through the
 * room, and the invitee connects. Both sides then swap track hashes over RPC, sending the full
 * track when the hashes differ, before loading the game scene. Most state is static so other
 * scripts and later scenes can read it, and the live component is reachable through instance.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class GUIQuabetix : MonoBehaviour
{
	/// <summary>
	/// Gives the instance fields starting values; Start sets serverPort again to the same 25002.
	/// </summary>
	public GUIQuabetix() {
		templist = string.Empty;
		temptrack = string.Empty;
		senderpubip = string.Empty;
		senderlocip = string.Empty;
		serverPort = 25002;
		connectionError = string.Empty;
		servermsg = string.Empty;
	}

	/// <summary>
	/// Set by Login on success and cleared by Logout or any failed poll; Beacon keeps polling the
	/// room only while this is true.
	/// </summary>
	[NonSerialized]
	public static bool loggedin;
	[NonSerialized]
	public static string username = "Username";
	[NonSerialized]
	public static string password = "Password";
	[NonSerialized]
	public static Vector2 scrollViewVector = Vector2.zero;
	[NonSerialized]
	public static string errorstring = string.Empty;
	[NonSerialized]
	public static string msgstring = string.Empty;
	[NonSerialized]
	public static string userid = string.Empty;
	/// <summary>
	/// Sent as ajx_last on every room request and replaced with the first field of each poll reply.
	/// </summary>
	[NonSerialized]
	public static string lastID = "0";

	/// <summary>
	/// Parallel to statuslist: entry i is a player's name and statuslist[i] is that player's
	/// status; the own entry's status is "me".
	/// </summary>
	[NonSerialized]
	public static string[] friendslist;
	[NonSerialized]
	public static string[] statuslist;
	[NonSerialized]
	public static string servername = "http://game.example/MotorbikeRoom/";

	/// <summary>
	/// Prefixed to every invitation and reply; an incoming invitation whose text does not start
	/// with it gets a "Different protocols" reply.
	/// </summary>
	[NonSerialized]
	public static string protocol = "005";
	/// <summary>
	/// Index into friendslist and statuslist used by Invite; it must be inside both arrays.
	/// </summary>
	[NonSerialized]
	public static int selectfriend;
	[NonSerialized]
	public static int prevSelectfriend;

	/// <summary>
	/// invitedby names who invited us, invited names whom we invited, and opponent is set once an
	/// invitation is accepted; an empty string means none.
	/// </summary>
	[NonSerialized]
	public static string invitedby = string.Empty;
	[NonSerialized]
	public static string invited = string.Empty;
	/// <summary>
	/// Prefixed to the username to form the room name, e.g. "available#" + name; it switches to
	/// "playing#" in Gotoplay.
	/// </summary>
	[NonSerialized]
	public static string status = string.Empty;
	[NonSerialized]
	public static string opponent = string.Empty;
	[NonSerialized]
	public static string gameID = string.Empty;

	/// <summary>
	/// True on the side that hosts the Unity server; GoToNextGame picks its role from this.
	/// </summary>
	[NonSerialized]
	public static bool server = true;
	/// <summary>
	/// Each game load RPC passes this value plus one.
	/// </summary>
	[NonSerialized]
	public static int lastLevelPrefix = 1;

	private string templist;
	private string temptrack;
	/// <summary>
	/// List and track indices taken from the last valid incoming invitation; templist and temptrack
	/// hold the matching names for the prompt text.
	/// </summary>
	[NonSerialized]
	public static int templistNumber;
	[NonSerialized]
	public static int temptrackNumber;
	private bool connected;

	[NonSerialized]
	public static float leaveTime;

	/// <summary>
	/// Counts consecutive polls in which the invited player or opponent was missing from the room;
	/// more than 3 drops them.
	/// </summary>
	private int disconncounter;

	/// <summary>
	/// Taken from an incoming invitation and used by the invitee to pick how to connect to the
	/// host.
	/// </summary>
	private string senderpubip;
	private string senderlocip;
	private bool sendernat;

	private string myPubIP;
	private string myLocIP;
	private int serverPort;

	private string connectionError;

	/// <summary>
	/// doneTesting is raised by MyNetworkTest or PublicIPTest and awaited by TestAndLogin; allTests
	/// records whether those tests passed.
	/// </summary>
	[NonSerialized]
	public static bool doneTesting;
	[NonSerialized]
	public static bool allTests;
	[NonSerialized]
	public static bool hidesome;
	/// <summary>
	/// serverready becomes true when the host's "Server ready" message arrives; serverinitialized
	/// when OnServerInitialized fires; connectedtoserver is awaited before the hash exchange.
	/// </summary>
	private bool serverready;

	[NonSerialized]
	public static bool connectedtoserver;
	private bool serverinitialized;
	[NonSerialized]
	public static bool restartGame;

	/// <summary>
	/// Chosen by the connection tests: useNAT selects NAT punchthrough when hosting or inviting,
	/// and usePRX allows the relay proxy.
	/// </summary>
	private bool useNAT;
	private bool usePRX;

	/// <summary>
	/// serverGUID holds the first word of the host's "Server ready" message, either a player guid
	/// or "ip:port" behind a proxy; servermsg is the host's proxy address.
	/// </summary>
	private string serverGUID;
	private string servermsg;

	[NonSerialized]
	public static GUIQuabetix instance;

	/// <summary>
	/// Exposes the running component through the static instance.
	/// </summary>
	public virtual void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Fetches the networking endpoints in the background, then resets the connection flags and
	/// empties the player lists so the lobby starts clean.
	/// </summary>
	public virtual void Start()
	{
		serverPort = 25002;
		useNAT = true;
		usePRX = false;
		StartCoroutine(UpdateServers());
		connectedtoserver = false;
		serverready = false;
		serverinitialized = false;

		leaveTime = 0;

		GUISettingss.disabled = false;

		restartGame = false;

		invited = string.Empty;
		invitedby = string.Empty;

		serverGUID = string.Empty;

		friendslist = new string[0];
		statuslist = new string[0];
	}

	/// <summary>
	/// Reads the master server, NAT facilitator, proxy and connection tester endpoints from a
	/// downloaded text file, and falls back to fixed values when the download reports an error.
	/// </summary>
	public virtual IEnumerator UpdateServers()
	{
		WWW getserver = new WWW("http://game.example/Motorbike/gameservers.txt");
		yield return getserver;
		if (string.IsNullOrEmpty(getserver.error))
		{
			// The file must hold at least eight newline-separated lines in this order: master
			// address, port, facilitator address, port, proxy address, port, tester address, port;
			// each port must parse with int.Parse.
			string[] lines = getserver.text.Split('\n');
			MasterServer.ipAddress = lines[0];
			MasterServer.port = int.Parse(lines[1]);
			Network.natFacilitatorIP = lines[2];
			Network.natFacilitatorPort = int.Parse(lines[3]);
			Network.proxyIP = lines[4];
			Network.proxyPort = int.Parse(lines[5]);
			Network.connectionTesterIP = lines[6];
			Network.connectionTesterPort = int.Parse(lines[7]);
		}
		else
		{
			MasterServer.ipAddress = "203.0.113.10";
			MasterServer.port = 7778; 
			Network.natFacilitatorIP = "203.0.113.10"; 
			Network.natFacilitatorPort = 7779; 
			Network.proxyIP = "203.0.113.10";
			Network.proxyPort = 7780; 
			Network.connectionTesterIP = "203.0.113.10";
			Network.connectionTesterPort = 7781;
		}
	}

	public virtual void Update()
	{
		// Leaving for the About or Editor scene ends any room login and Unity network session.
		if (Application.loadedLevelName == "About" || Application.loadedLevelName == "Editor")
			if (loggedin)
			{
				StartCoroutine(Logout());
				Network.Disconnect();
			}

		// The flag is consumed at once, so one request sends one LoadGame RPC; AllBuffered also
		// runs it locally and keeps it for peers that connect later.
		if (restartGame == true)
		{
			restartGame = false;
			GetComponent<NetworkView>().RPC("LoadGame", RPCMode.AllBuffered, GUIQuabetix.lastLevelPrefix + 1);
		}
	}

	/// <summary>
	/// Runs before login: gets the public IP from a web page, reads the LAN IP, starts
	/// MyNetworkTest and waits for doneTesting, then starts Login only if connectionError is still
	/// empty. The settings UI stays disabled meanwhile and is enabled again on each of the three
	/// exits.
	/// </summary>
	public virtual IEnumerator TestAndLogin()
	{
		GUISettingss.disabled = true;

		errorstring = LanguageManager.GetText("GUIQuabetixCheckingNetwork");

		doneTesting = false;
		allTests = false;

		WWW myPubIPWWW = new WWW("http://game.example/MotorbikeRoom/MyIP.php");
		yield return myPubIPWWW;

		if (!string.IsNullOrEmpty(myPubIPWWW.error))
		{
			doneTesting = false;
        	errorstring = LanguageManager.GetText("Error") + ": " + myPubIPWWW.error + " " + LanguageManager.GetText("GUIQuabetixCheckNetwork");
			yield return new WaitForSeconds(3 * Time.timeScale);
			errorstring = string.Empty;
			GUISettingss.disabled = false;
			yield break;
		}
		myPubIP = myPubIPWWW.text;
		// Spaces are removed because Gotoplay compares this value directly with the public IP a
		// sender puts in an invitation.
		myPubIP = myPubIP.Replace(" ", string.Empty);
		myLocIP = Network.player.ipAddress;

		connectionError = string.Empty;

		StartCoroutine(MyNetworkTest());

		// Spins one frame at a time; for blocked public ports the flag comes from PublicIPTest,
		// not MyNetworkTest.
		while (doneTesting == false)
			yield return null;
		
		if (connectionError != string.Empty)
		{
			doneTesting = false;
			errorstring = LanguageManager.GetText("Error") + ": " + connectionError;
			yield return new WaitForSeconds(3 * Time.timeScale);
			errorstring = string.Empty;
			GUISettingss.disabled = false;
			allTests = false;
		}
		else
		{
			yield return new WaitForSeconds(2 * Time.timeScale);
			GUISettingss.disabled = false;

			StartCoroutine(Login());

			allTests = true;
		}
	}

	/// <summary>
	/// Abandons a stalled match setup: clears the connection flags and all invitation state,
	/// returns the room status to available, and shows a timeout message for 3 seconds.
	/// </summary>
	public virtual IEnumerator BackToList()
	{
		connectedtoserver=false;
		serverready=false;

		status = "available#";
		opponent = string.Empty;
		msgstring = string.Empty;
		hidesome = false;
		invited = string.Empty;
		invitedby = string.Empty;
		errorstring = LanguageManager.GetText("GUIQuabetixTimeout");
		yield return new WaitForSeconds(3 * Time.timeScale);
		errorstring = string.Empty;
	}
	
	/// <summary>
	/// Unity calls this once InitializeServer finishes, which releases the host's wait in Gotoplay.
	/// With the proxy on, the relay address is kept as "ip:port" and later sent as the first word
	/// of the "Server ready" message.
	/// </summary>
	public virtual void OnServerInitialized(NetworkPlayer player)
	{
		serverinitialized=true;
		if (Network.useProxy) 
		{
			Debug.Log("Successfully started server with PROXY support. We are connectable through " + player.ipAddress + ":" + player.port);
			servermsg = player.ipAddress + ":" + player.port;
		}
	}

	/// <summary>
	/// turn 1 means this side sent the accepted invitation and hosts; any other value joins as
	/// client. Each side fixes its role, player order and room status, sets up the connection,
	/// swaps track hashes, and waits until the "Settings" scene is left. Any timeout hands over to
	/// BackToList.
	/// </summary>
	public virtual IEnumerator Gotoplay(int turn)
	{
		GUIQuabetix.wins1 = 0;
		GUIQuabetix.wins2 = 0;
		trackReceived = false;
		receivedHash = string.Empty;

		// Each wait is measured from one start time, reset once on the host after its server comes
		// up, so the limits are running budgets: the client's 20, 25, 30, 35 and 40 second limits
		// all count from here.
		float initTime = Time.time;

		GUINavegation.gamestate = "RESTARTONLINE";

		status = "playing#";

		if (turn == 1)
		{
			server = true;
			endController = true;
			GUISettingss.player1 = username;
			GUISettingss.player2 = opponent;

			// The proxy is used only when the connection tests allowed it and the player's setting
			// enables it. The server takes 4 connections on serverPort and uses NAT only when no
			// proxy is used.
			Network.useProxy = (usePRX && GUISettingss.proxyUse);
			if (Network.useProxy)
				Network.InitializeServer(4, serverPort, false);
			else
				Network.InitializeServer(4, serverPort, useNAT);
		
			while (serverinitialized == false)
			{
				yield return null;
				if (Time.time - initTime > 20 * Time.timeScale)
				{
					StartCoroutine(BackToList());
					yield break;
				}
			}

			// The first word of the message becomes the invitee's serverGUID: the proxy "ip:port"
			// here, or otherwise this player's guid for NAT punchthrough.
			if (Network.useProxy) 
			{
				Debug.Log(servermsg);
				StartCoroutine(SendMsg(servermsg + " Server ready from " + username + " to " + invited));
			}
			else
				StartCoroutine(SendMsg(Network.player.guid + " Server ready from " + username + " to " + invited));

			initTime = Time.time;
			while (connectedtoserver == false)
			{
				yield return null;
				if (Time.time - initTime > 25 * Time.timeScale)
				{
					StartCoroutine(BackToList());
					yield break;
				}
			}

			// OthersBuffered sends the hash only to the peer and keeps it for later connections.
			GetComponent<NetworkView>().RPC("SendHash", RPCMode.OthersBuffered, GUISettingss.track.HashCode);

			while (receivedHash == string.Empty)
			{
				yield return null;
				if (Time.time - initTime > 20 * Time.timeScale)
				{
					StartCoroutine(BackToList());
					yield break;
				}
			}

			// When the hashes match, nothing more is sent and the client triggers the level load.
			// Otherwise the serialized track goes to the client, which waits for it before
			// loading.
			if (receivedHash == GUISettingss.track.HashCode)
				msgstring = LanguageManager.GetText("GUIQuabetixSameTrack");
			else
			{
				msgstring = LanguageManager.GetText("GUIQuabetixDifferentTrack");
				GetComponent<NetworkView>().RPC("SendTrack", RPCMode.OthersBuffered, GUISettingss.track.PrepareTrackStream());
			}

			// The host's part ends once the scene changes away from "Settings", which the client's
			// LoadLevel RPC causes.
			while (Application.loadedLevelName == "Settings")
			{
				yield return null;
				if (Time.time - initTime > 40 * Time.timeScale)
				{
					StartCoroutine(BackToList());
					yield break;
				}
			}

		}
		else
		{
			server = false;
			endController = false;
			GUISettingss.player2 = username;
			GUISettingss.player1 = opponent;

			// Waits for Beam to see "Server ready from <invitedby> to <username>", which also
			// fills serverGUID.
			while (serverready == false)
			{
				yield return null;
				if (Time.time - initTime > 20 * Time.timeScale)
				{
					StartCoroutine(BackToList());
					yield break;
				}
			}
		
			string[] hostip = null;

			// Connection choice. The same public IP as the host means the same network, so it
			// connects directly to the local and public address. A host using NAT is reached
			// through the proxy when serverGUID looks like "ip:port", otherwise through its guid.
			// Any other host is reached directly on its public IP.
			if (senderpubip == myPubIP)
			{
				useNAT = false;
				hostip = new string[2]{senderlocip , senderpubip};
				Debug.Log("Local network direct conection");
				Network.Connect(hostip, serverPort);
			}
			else if (sendernat)
				if (serverGUID.IndexOf(":") > 0)
				{
					// lines[1] must parse as an integer port.
					string[] lines = serverGUID.Split(':');
					string ipadd = lines[0];
					int ipport = int.Parse(lines[1]);
					Debug.Log("Proxy connection");
					Network.Connect(ipadd, ipport);
				}
				else
				{
					Debug.Log("NAT Punchthrough connection");
					Network.Connect(serverGUID);
				}
			else
			{
				hostip = new string[1]{senderpubip};
				Debug.Log("Remote direct conection");
				Network.Connect(hostip, serverPort);
			}

			while (connectedtoserver == false)
			{
				yield return null;
				if (Time.time - initTime > 25 * Time.timeScale)
				{
					StartCoroutine(BackToList());
					yield break;
				}
			}

			GetComponent<NetworkView>().RPC("SendHash", RPCMode.OthersBuffered, GUISettingss.track.HashCode);
		
			while (receivedHash == string.Empty)
			{
				yield return null;
				if (Time.time - initTime > 30 * Time.timeScale)
				{
					StartCoroutine(BackToList());
					yield break;
				}
			}

			// The client triggers the level load for both sides, through AllBuffered, once both
			// sides hold the same track.
			if (receivedHash == GUISettingss.track.HashCode)
			{
				msgstring = LanguageManager.GetText("GUIQuabetixSameTrack");
				GetComponent<NetworkView>().RPC("LoadLevel", RPCMode.AllBuffered, "Game", 1);
			}
			else
			{
				msgstring = LanguageManager.GetText("GUIQuabetixDifferentTrack");

				while (trackReceived == false)
				{
					yield return null;
					if (Time.time - initTime > 35 * Time.timeScale)
					{
						StartCoroutine(BackToList());
						yield break;
					}
				}

				msgstring = LanguageManager.GetText("GUIQuabetixSynced");
				GetComponent<NetworkView>().RPC("LoadLevel", RPCMode.AllBuffered, "Game", 1);
			}

			while (Application.loadedLevelName == "Settings")
			{
				yield return null;
				if (Time.time - initTime > 40 * Time.timeScale)
				{
					StartCoroutine(BackToList());
					yield break;
				}
			}
		}
	}

	/// <summary>
	/// Logs into the room. Registered players are checked against the forum login; trial players
	/// get a random name. Either way the current room list is fetched first so a name already in
	/// use is refused. Then it joins through blab.php, reads the user id, and starts Beacon.
	/// </summary>
	public virtual IEnumerator Login()
	{
		servermsg = string.Empty;
		serverGUID = string.Empty;
		connectedtoserver = false;
		serverready = false;
		serverinitialized = false;

		status = "available#";

		WWWForm form;
		WWW request;
		string[] replyLines;
		string namestest;
		
		GUISettingss.disabled = true;

		if (GUIAbout.unlocked)
		{
			form = new WWWForm();
			form.AddField("req_username",username);
			form.AddField("req_password",password);
			request = new WWW("https://game.example/forum/GameLogin.php",form);

			errorstring = LanguageManager.GetText("Connecting");

			yield return request;

			if (!string.IsNullOrEmpty(request.error))
			{
				errorstring = LanguageManager.GetText("Error") + ": " + request.error;
				GUISettingss.disabled = false;
				loggedin = false;
				StartCoroutine(FadeMessage());
				yield break;
			}
			// The forum signals bad credentials only through this text in the reply; a network
			// error is handled above.
			if (request.text.IndexOf("NOT AUTHORIZED") > -1)
			{
				errorstring = LanguageManager.GetText("PleaseFill");
				GUISettingss.disabled = false;
				loggedin = false;
				StartCoroutine(FadeMessage());
				yield break;
			}
			// Reads the room with a fixed probe name rather than the player's own, then requests
			// logout.php for the id 00001 before going on.
			form = new WWWForm();
			form.AddField("ajx_user","1");
			form.AddField("ajx_name","checking#quabeTix");
			form.AddField("ajx_last",0);
			form.AddField("ajx_zone",0);
			form.AddField("rnd",36843315);
			request = new WWW(servername + "aroom.php", form);
			yield return request;

			connected = false;

			if (!string.IsNullOrEmpty(request.error))
			{
				errorstring = LanguageManager.GetText("Error") + ": " + request.error;
				GUISettingss.disabled = false;
				loggedin = false;
				StartCoroutine(FadeMessage());
				yield break;
			}

			// The reply is lastID^messages^names. Two "^" fields are skipped and "|" appended. For
			// "9^m^available#Bob*x|playing#Ann*y" the loop collects "available#Bob" and
			// "playing#Ann". It stops once only an empty string or a lone "|" remains.
			namestest = request.text;
			namestest = namestest.Substring(namestest.IndexOf("^")+1);
			namestest = namestest.Substring(namestest.IndexOf("^")+1) + "|";
			UnityScript.Lang.Array namelist = new UnityScript.Lang.Array(typeof(System.String));
			while (namestest.Length > 1) { 
				namelist.Push(namestest.Substring(0,namestest.IndexOf("*")));
				namestest = namestest.Substring(namestest.IndexOf("|") + 1);
			}
			
			if (namelist.length > 0)
				for(int i=1;i<namelist.length;i++)
				{
					string name = (string) namelist[i];
					// This is a substring match, so username "Bob" also matches an entry
					// "available#Bobby".
					if (name.IndexOf(username) > -1)
						connected = true;
				}

			request = new WWW(servername + "logout.php?name=00001");
			yield return request;
		}
		else
		{
			connected = true;

			// Picks names from Trial100 to Trial999 and keeps drawing until the room list contains
			// none that match.
			while (connected)
			{
				username = "Trial" + UnityEngine.Random.Range(100,1000);

				form = new WWWForm();
				form.AddField("ajx_user","1");
				form.AddField("ajx_name","checking#quabeTix");
				form.AddField("ajx_last",0);
				form.AddField("ajx_zone",0);
				form.AddField("rnd",36843315);
				request = new WWW(servername + "aroom.php", form);
				yield return request;

				connected = false;

				if (!string.IsNullOrEmpty(request.error))
				{
					errorstring = LanguageManager.GetText("Error") + ": " + request.error;
					GUISettingss.disabled = false;
					loggedin = false;
					StartCoroutine(FadeMessage());
					yield break;
				}

				namestest = request.text;
				namestest = namestest.Substring(namestest.IndexOf("^")+1);
				namestest = namestest.Substring(namestest.IndexOf("^")+1) + "|";
				UnityScript.Lang.Array namelist = new UnityScript.Lang.Array();
				while (namestest.Length > 1) { 
					namelist.Push(namestest.Substring(0,namestest.IndexOf("*")));
					namestest = namestest.Substring(namestest.IndexOf("|") + 1);
				}
				
				if (namelist.length > 0)
					for(int i=0;i<namelist.length;i++)
					{
						string name = (string) namelist[i];
						if (name.Contains(username))
							connected = true;
					}

				request = new WWW(servername + "logout.php?name=00001");
				yield return request;
			}
		}

		// Here connected means the name is already present in the room, so login is refused.
		if (connected)
		{
			errorstring = LanguageManager.GetText("UserConnected");
			GUISettingss.disabled = false;
			loggedin = false;
			StartCoroutine(FadeMessage());
			yield break;
		}

		// Joins under the room name status + username, e.g. "available#Bob".
		WWW blabRequest = new WWW(servername + "blab.php?blab_name=" + GUIQuabetix.status + username);
		yield return blabRequest;

		if (!string.IsNullOrEmpty(blabRequest.error))
		{
			errorstring = LanguageManager.GetText("Error") + ": " + blabRequest.error;
			GUISettingss.disabled = false;
			loggedin = false;
			StartCoroutine(FadeMessage());
			yield break;
		}

		replyLines = blabRequest.text.Split('\n');
		// Success needs more than 8 reply lines. The eighth line carries the id, e.g.
		// "ajx_user=parseInt('42');" becomes "42".
		if (replyLines.Length > 8)
		{
			userid = replyLines[7];
			userid = userid.Replace("ajx_user=parseInt('", string.Empty);
			userid = userid.Replace("');", string.Empty);
			loggedin = true;
			errorstring = string.Empty;
			StartCoroutine(Beacon());
			errorstring = LanguageManager.GetText("GUIQuabetixInstructions");
			StartCoroutine(FadeMessage());
		}
		else
		{
			errorstring = LanguageManager.GetText("UserConnected");
			GUISettingss.disabled = false;
			loggedin = false;
			StartCoroutine(FadeMessage());
		}
	}

	/// <summary>
	/// Starts a Beam poll every 2 seconds without waiting for the previous one to finish, so polls
	/// can overlap; it stops once loggedin turns false.
	/// </summary>
	public virtual IEnumerator Beacon()
	{
		while (loggedin)
		{
			StartCoroutine(Beam());
			yield return new WaitForSeconds(2 * Time.timeScale);
		}
	}

	/// <summary>
	/// One room poll. It sends the current name and lastID, rebuilds friendslist and statuslist
	/// from the reply, times out absent partners, and then acts on each new message. A request
	/// error ends the login state.
	/// </summary>
	public virtual IEnumerator Beam()
	{
		WWWForm form;
		WWW request;
		string roomText;
		string[] words;
		bool partnerInRoom;
		
		form = new WWWForm();
		form.AddField("ajx_user",userid);
		form.AddField("ajx_name",status + username);
		form.AddField("ajx_last",lastID);
		form.AddField("ajx_zone",0);
		form.AddField("rnd",36843314);

		request = new WWW(servername + "aroom.php", form);
		
		yield return request;
		
		if (!string.IsNullOrEmpty(request.error))
		{
			errorstring = LanguageManager.GetText("Error") + ": " + request.error;
			GUISettingss.disabled = false;
			loggedin = false;
			StartCoroutine(FadeMessage());
		}
		else
		{
			roomText = request.text;
			// Reply layout is lastID^messages^names; the message part and the names part each get
			// a trailing "|" so the loops below find an end marker.
			lastID = roomText.Substring(0,roomText.IndexOf("^"));
			roomText = roomText.Substring(roomText.IndexOf("^")+1);
			string messages = roomText.Substring(0,roomText.IndexOf("^")) + "|";
			roomText = roomText.Substring(roomText.IndexOf("^")+1) + "|";
			UnityScript.Lang.Array namelist = new UnityScript.Lang.Array();
			while (roomText.Length > 1) { 
				// Entries containing "quabetix" in any case are left out, which hides the probe
				// name Login uses.
				if (roomText.Substring(0,roomText.IndexOf("*")).ToLower().IndexOf("quabetix") < 0)
					namelist.Push(roomText.Substring(0,roomText.IndexOf("*")));
				roomText = roomText.Substring(roomText.IndexOf("|") + 1);
			}

			partnerInRoom = false;
			
			if (namelist.length > 0)
			{
				friendslist = new string[namelist.length];
				statuslist = new string[namelist.length];
				for(int i=0;i<namelist.length;i++)
				{
					string name = (string) namelist[i];
					// Splits "available#Bob" into status "available" and name "Bob"; the player's
					// own entry gets status "me".
					statuslist[i] = name.Substring(0, name.IndexOf("#"));
					friendslist[i] = name.Substring(name.IndexOf("#")+1);
					if (friendslist[i] == username)
						statuslist[i] = "me";
					if (invited != string.Empty && invited == friendslist[i])
						partnerInRoom = true;
					if (opponent != string.Empty && opponent == friendslist[i])
						partnerInRoom = true;
				}
			}

			// Invited player and opponent share one counter, which resets only when one of them is
			// present. At 2 seconds per poll, about four missed polls drop the invitation or log
			// out from the match.
			if (!partnerInRoom)
			{
				if (invited != string.Empty)
				{
					disconncounter = disconncounter + 1;
					if (disconncounter > 3)
					{
						errorstring = invited + " " + LanguageManager.GetText("IsNotOnline");
						invited = string.Empty;
						StartCoroutine(FadeMessage());
					}
				}

				if (opponent != string.Empty)
				{
					disconncounter = disconncounter + 1;
					if (disconncounter > 3)
					{
						errorstring = opponent + " " + LanguageManager.GetText("IsNotOnline") + " " + LanguageManager.GetText("GUIQuabetixDisconnecting");
						StartCoroutine(Logout());
						opponent = string.Empty;
						StartCoroutine(FadeMessage());
					}
				}
			}
			else
				disconncounter = 0;

			// Each message entry is "<ts>*<x>#<sender>*<text>|". For "t1*a#Bob*hi|" this yields
			// timestamp "t1", sender "Bob" and text "hi". The checks below are separate ifs, so
			// one message can match several, and earlier blocks change invited and invitedby
			// before later ones test them.
			while (messages.Length > 1) {
				string timestamp = messages.Substring(0,messages.IndexOf("*"));messages = messages.Substring(messages.IndexOf("*")+1);
				string samesender = messages.Substring(messages.IndexOf("#")+1,messages.IndexOf("*")-messages.IndexOf("#")-1);
				messages = messages.Substring(messages.IndexOf("*")+1);
				string newtext = messages.Substring(0,messages.IndexOf("|"));
				messages = messages.Substring(messages.IndexOf("|")+1);

				words = newtext.Split(' ');

				if (samesender==opponent && newtext.IndexOf("Stop Game from " + opponent + " to " + username) > -1)
				{
					errorstring = LanguageManager.GetText("GUIQuabetixTerminated") + " " + opponent;
					StartCoroutine(Logout());
					opponent = string.Empty;
					StartCoroutine(FadeMessage());
				}
				if (invited==samesender && newtext.IndexOf(GUIQuabetix.protocol + " Invitation denied from " + invited + " to " + username) > -1)
				{
					errorstring = invited + " " + LanguageManager.GetText("DidNotAccept");
					invited = string.Empty;
					StartCoroutine(FadeMessage());
				}
				if (invitedby==samesender && newtext.IndexOf(GUIQuabetix.protocol + " Invitation cancelled from " + invitedby + " to " + username) > -1)
				{
					errorstring = LanguageManager.GetText("InvitationCancelled") + " " + invitedby;
					invitedby = string.Empty;
					StartCoroutine(FadeMessage());
				}
				// The invitee accepted: this side becomes host via Gotoplay(1).
				if (invited==samesender && newtext.IndexOf(GUIQuabetix.protocol + " Invitation accepted from " + invited + " to " + username) > -1)
				{
					opponent = invited;
					msgstring = LanguageManager.GetText("Connecting");
					hidesome = true;
					StartCoroutine(Gotoplay(1));
				}
				// If the player we invited sends us an invitation, both this block and the one at
				// 798 match; the later one replies with a denial and drops our own invitation.
				if (invited==samesender && newtext.StartsWith(GUIQuabetix.protocol) && newtext.IndexOf("invitation to " + username) > -1)
				{
					errorstring = LanguageManager.GetText("SimultaneousInvitations");
					invitedby = string.Empty;
					StartCoroutine(FadeMessage());
				}
				// Only taken when no invitation is pending either way. Format from Invite: "005 L
				// T invitation to Bob withpublicip P andlocalip Q natstatus N". " withpublicip "
				// is 14 characters, and " andlocalip " and " natstatus N" are 12 each. So P runs
				// from the first marker's end to the second marker, and Q runs to the last 12
				// characters. A missing marker gives IndexOf -1, so iniindex is 13 and the check
				// fails.
				if (invited==string.Empty && invitedby==string.Empty && newtext.StartsWith(GUIQuabetix.protocol) && newtext.IndexOf("invitation to " + username) > -1)
				{
					int iniindex = newtext.IndexOf(" withpublicip ", 8) + 14;
					int midindex = newtext.IndexOf(" andlocalip ", 8);
					int endindex = newtext.Length - 12;
					int listNumber;
					int trackNumber;
					// words[1] and words[2] must be integers naming a track that exists, or the
					// invitation is ignored.
					if (iniindex >= 14 && midindex >= iniindex && endindex >= midindex + 12
						&& words.Length > 2 && int.TryParse(words[1], out listNumber) && int.TryParse(words[2], out trackNumber)
						&& IsValidTrack(listNumber, trackNumber))
					{
						invitedby = samesender;
						senderpubip = newtext.Substring(iniindex, midindex - iniindex);
						senderlocip = newtext.Substring(midindex + 12, endindex - (midindex + 12));
						// The last character is the sender's NAT flag: "N" means NAT, any other
						// character means direct.
						string natstatus = newtext.Substring(newtext.Length - 1, 1);
						if (natstatus == "N")
							sendernat = true;
						else
							sendernat = false;
						templistNumber = listNumber;
						temptrackNumber = trackNumber;
						templist = GUISettingss.trackTypes[templistNumber];
						if (templist == "Original")
							temptrack = GUISettingss.trackList[temptrackNumber];
						if (templist == "Online")
							temptrack = GUISettingss.onlineTrackList[temptrackNumber];
						msgstring = LanguageManager.GetText("InvitedToPlay") + " " + temptrack + " " + LanguageManager.GetText("by") + " " + samesender + " " + LanguageManager.GetText("DoYouWantAccept");
					}
				}
				if (invited==samesender && newtext.StartsWith(GUIQuabetix.protocol) && newtext.IndexOf("invitation to " + username) > -1)
				{
					errorstring = invited + " " + LanguageManager.GetText("SentInvitationDiffGame");
					StartCoroutine(SendMsg(GUIQuabetix.protocol + " Invitation denied from " + username + " to " + samesender));
					invited = string.Empty;
					StartCoroutine(FadeMessage());
				}
				// A player already busy with someone else answers any other invitation with an
				// automatic denial.
				if ((invited != samesender && invited != string.Empty) || ((invitedby != samesender) && invitedby != string.Empty))
					if (newtext.StartsWith(GUIQuabetix.protocol) && newtext.IndexOf("invitation to " + username) > -1)
						StartCoroutine(SendMsg(GUIQuabetix.protocol + " Invitation denied from " + username + " to " + samesender));
				// Replies using the sender's own first three characters as prefix; the sender
				// recognises the reply through the "Different protocols from" text at 817.
				if (!newtext.StartsWith(GUIQuabetix.protocol) && newtext.IndexOf("invitation to " + username) > -1)
				{
					StartCoroutine(SendMsg(newtext.Substring(0,3) + " Different protocols from " + username + " to " + samesender));
					if (invited == string.Empty && invitedby == string.Empty)
					{
						errorstring = samesender + " " + LanguageManager.GetText("SentInvitationDiffVersion");
						StartCoroutine(FadeMessage());
					}
				}
				if (invited == samesender && newtext.IndexOf("Different protocols from " + invited + " to " + username) > -1)
				{
					errorstring = LanguageManager.GetText("VersionIncompatible");
					invited = string.Empty;
					StartCoroutine(FadeMessage());
				}
				if (samesender == "quabeTix controller" && newtext.IndexOf("Unallowed game version " + username) > -1)
				{
					errorstring = LanguageManager.GetText("Disconnected401");
					invited = string.Empty;
					invitedby = string.Empty;
					StartCoroutine(FadeMessage());
					StartCoroutine(Logout());
					opponent = string.Empty;
				}
				// Gives the invitee the host's connection token and releases its wait in Gotoplay.
				if (invitedby==samesender && newtext.IndexOf("Server ready from " + invitedby + " to " + username) > -1)
				{
					serverGUID = words[0];
					Debug.Log("Server Ready " + serverGUID);
					serverready = true;
				}
			}
		}
	}

	/// <summary>
	/// Refuses to invite oneself or a player whose status is "playing". Otherwise it posts
	/// "&lt;protocol&gt; &lt;trackType&gt; &lt;listIndex&gt; invitation to &lt;name&gt;
	/// withpublicip &lt;ip&gt; andlocalip &lt;ip&gt; natstatus &lt;N|D&gt;", the layout Beam parses
	/// at 769.
	/// </summary>
	public virtual void Invite()
	{
		errorstring = string.Empty;

		if (friendslist[selectfriend] == username || statuslist[selectfriend] == "playing")
		{
			if (friendslist[selectfriend] == username)
				errorstring = LanguageManager.GetText("InviteAnother");
			if (statuslist[selectfriend] == "playing")
				errorstring = LanguageManager.GetText("InviteAnother");
			StartCoroutine(FadeMessage());
		}
		else
		{
			string nat = "D";

			if (useNAT)
				nat = "N";

			StartCoroutine(SendMsg(protocol + " " + GUISettingss.trackType + " " + GUISettingss.listIndex + " invitation to " + friendslist[selectfriend] + " withpublicip " + myPubIP + " andlocalip " + myLocIP + " natstatus " + nat));
			invited = friendslist[selectfriend];
			msgstring = LanguageManager.GetText("WaitingForResponse") + " " + invited + ".";
		}
	}

	/// <summary>
	/// Posts a line to the room using the same identity fields as a poll. The reply is only checked
	/// for an error; incoming messages arrive through Beam.
	/// </summary>
	public virtual IEnumerator SendMsg(string msg)
	{
		Debug.Log(msg);

		WWWForm form;
		WWW request;
		
		form = new WWWForm();
		form.AddField("ajx_user",userid);
		form.AddField("ajx_name",status + username);
		form.AddField("ajx_last",lastID);
		form.AddField("ajx_zone",0);
		form.AddField("rnd",36843314);

		form.AddField("ajx_line",msg);
		form.AddField("ajx_lbiu","000");
		form.AddField("ajx_lclr",0);
		
		request = new WWW(servername + "aroom.php", form);
		yield return request;
		
		if (!string.IsNullOrEmpty(request.error))
		{
			errorstring = LanguageManager.GetText("Error") + ": " + request.error;
			StartCoroutine(FadeMessage());
		}
	}

	/// <summary>
	/// Leaves the room and clears the login and invitation state whether or not the request failed.
	/// Inside the game scene it also ends the race, disconnects and destroys the named bike object.
	/// </summary>
	public virtual IEnumerator Logout()
	{
		WWW logoutRequest = new WWW(servername + "logout.php?name=" + userid);
		yield return logoutRequest;

		if (!string.IsNullOrEmpty(logoutRequest.error))
			Debug.Log("Error: "+logoutRequest.error);
		GUISettingss.disabled = false;
		loggedin = false;
		hidesome = false;
		invited = string.Empty;
		invitedby = string.Empty;
		opponent = string.Empty;
		if (Application.loadedLevelName == "Game")
		{
			GUINavegation.gamestate = "FINISHED";
			Network.Disconnect();
			Destroy(GameObject.Find("Moto_TRS(Clone)2"));
		}
	}

	/// <summary>
	/// Clears errorstring after 3 seconds, including any newer message set during the wait.
	/// </summary>
	public virtual IEnumerator FadeMessage()
	{
		yield return new WaitForSeconds(3 * Time.timeScale);
		errorstring = string.Empty;
	}

	/// <summary>
	/// Chooses useNAT and usePRX from Unity's connection tester and fills connectionError on
	/// failure. Restricted or symmetric NAT turns on the proxy option.
	/// </summary>
	public virtual IEnumerator MyNetworkTest()
	{
		usePRX = false;
		if (Network.HavePublicAddress()) 
		{
			useNAT = false;
			Debug.Log("This machine has a public IP address");
		}
		else
		{
			Debug.Log("This machine has a private IP address");
			useNAT = true;
		}

		// TestConnection(true) forces a new test; later calls without the flag read its progress
		// each frame until it leaves Undetermined.
		ConnectionTesterStatus natCapable = Network.TestConnection(true);
		while (natCapable == ConnectionTesterStatus.Undetermined)
		{
			natCapable = Network.TestConnection();
			yield return null;
		}

		bool hastoreturn = false;
		switch (natCapable)
		{
			case ConnectionTesterStatus.Error:
				{
					connectionError = LanguageManager.GetText("ProblemNAT");
					break;
				}
			case ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted:
				{
					errorstring = LanguageManager.GetText("InvitationsNotWork");
					usePRX = true;
					GUISettingss.activateProxyUse = true;
					useNAT = true;
					break;
				}
			case ConnectionTesterStatus.LimitedNATPunchthroughSymmetric:
				{
					errorstring = LanguageManager.GetText("EnablePort");
					usePRX = true;
					GUISettingss.activateProxyUse = true;
					useNAT = true;
					break;
				}
			case ConnectionTesterStatus.NATpunchthroughFullCone:
				{
					useNAT = true;
					break;
				}
			case ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone:
				{
					useNAT = true;
					break;
				}
			case ConnectionTesterStatus.PublicIPIsConnectable:
				{
					useNAT = false;
					break;
				}
			case ConnectionTesterStatus.PublicIPPortBlocked:
				{
					useNAT = false;
					StartCoroutine(PublicIPTest());
					hastoreturn = true;
					break;
				}
			case ConnectionTesterStatus.PublicIPNoServerStarted:
				{
					useNAT = false;
					break;
				}
		}

		Debug.Log("Conneciton test result: " + natCapable);

		// For a blocked public port PublicIPTest sets doneTesting itself, so setting it here would
		// let TestAndLogin go on before the second test ends.
		if (hastoreturn)
			yield break;
		
		doneTesting = true;
	}

	/// <summary>
	/// Second test for a public IP with a blocked port: checks whether NAT punchthrough still
	/// works. A still-blocked port or no running server is reported as an error.
	/// </summary>
	public virtual IEnumerator PublicIPTest()
	{
		Debug.Log("Testing if firewall can be circumnvented.");

		ConnectionTesterStatus natCapableB = Network.TestConnectionNAT();
		while (natCapableB == ConnectionTesterStatus.Undetermined)
		{
			natCapableB = Network.TestConnection();
			yield return null;
		}

		switch (natCapableB)
		{
			case ConnectionTesterStatus.Error:
				{
					connectionError = LanguageManager.GetText("ProblemNAT");
					break;
				}
			case ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted:
				{
					errorstring = LanguageManager.GetText("InvitationsNotWork");
					useNAT = true;
					usePRX = true;
					GUISettingss.activateProxyUse = true;
					break;
				}
			case ConnectionTesterStatus.LimitedNATPunchthroughSymmetric:
				{
					errorstring = LanguageManager.GetText("InvitationsNotWork");
					useNAT = true;
					usePRX = true;
					GUISettingss.activateProxyUse = true;
					break;
				}
			case ConnectionTesterStatus.NATpunchthroughFullCone:
				{
					useNAT = true;
					break;
				}
			case ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone:
				{
					useNAT = true;
					break;
				}
			case ConnectionTesterStatus.PublicIPIsConnectable:
				{
					useNAT = false;
					break;
				}
			case ConnectionTesterStatus.PublicIPPortBlocked:
				{
					connectionError = LanguageManager.GetText("NonConnectableIP");
					useNAT = false;
					break;
				}
			case ConnectionTesterStatus.PublicIPNoServerStarted:
				{
					connectionError = LanguageManager.GetText("ServerNotInitialized");
					useNAT = false;
					break;
				}
		}

		Debug.Log("Conneciton test result: " + natCapableB);
		
		doneTesting = true;
	}

	public virtual void OnFailedToConnectToMasterServer(NetworkConnectionError info)
	{
		Debug.Log(info);
	}

	public virtual void OnFailedToConnect(NetworkConnectionError info)
	{
		Debug.Log(info);
	}

	/// <summary>
	/// Each of these wrappers sends one parameterless RPC to the peer only, buffered for later
	/// connections.
	/// </summary>
	public virtual void SendBirth()
	{
		GetComponent<NetworkView>().RPC("OpponentBorn", RPCMode.OthersBuffered);
	}

	public virtual void SendDeath()
	{
		GetComponent<NetworkView>().RPC("OpponentDied", RPCMode.OthersBuffered);
	}

	public virtual void SendReady()
	{
		GetComponent<NetworkView>().RPC("OpponentReady", RPCMode.OthersBuffered);
	}

	/// <summary>
	/// AllBuffered also runs GoToNext locally, with the current listIndex.
	/// </summary>
	public virtual void GatewayToNext()
	{
		GetComponent<NetworkView>().RPC ("GoToNext", RPCMode.AllBuffered, GUISettingss.listIndex);
	}

	/// <summary>
	/// Re-syncs the track between races in a running session, using the role from server. The hash
	/// exchange works as in Gotoplay, but a timeout logs out rather than returning to the list: 10
	/// seconds for the hash and 20 in all for the track, both counted from the start.
	/// </summary>
	public virtual IEnumerator GoToNextGame()
	{
		GameGUI.showEndButtons = false;
		trackReceived = false;
		float initTime = Time.time;
		
		GUINavegation.gamestate = "RESTARTONLINE";

		if (server)
		{
			GetComponent<NetworkView>().RPC("SendHash", RPCMode.OthersBuffered, GUISettingss.track.HashCode);
			
			while (receivedHash == string.Empty)
			{
				yield return null;
				if (Time.time - initTime > 10 * Time.timeScale)
				{
					StartCoroutine(Logout());
					yield break;
				}
			}
			
			if (receivedHash == GUISettingss.track.HashCode)
				msgstring = LanguageManager.GetText("GUIQuabetixSameTrack");
			else
			{
				msgstring = LanguageManager.GetText("GUIQuabetixDifferentTrack");
				GetComponent<NetworkView>().RPC("SendTrack", RPCMode.OthersBuffered, GUISettingss.track.PrepareTrackStream());
			}
			
		}
		else
		{
			GetComponent<NetworkView>().RPC("SendHash", RPCMode.OthersBuffered, GUISettingss.track.HashCode);
			
			while (receivedHash == string.Empty)
			{
				yield return null;
				if (Time.time - initTime > 10 * Time.timeScale)
				{
					StartCoroutine(Logout());
					yield break;
				}
			}
			
			if (receivedHash == GUISettingss.track.HashCode)
			{
				msgstring = LanguageManager.GetText("GUIQuabetixSameTrack");
				GetComponent<NetworkView>().RPC("LoadGame", RPCMode.AllBuffered, lastLevelPrefix + 1);
			}
			else
			{
				msgstring = LanguageManager.GetText("GUIQuabetixDifferentTrack");
				
				while (trackReceived == false)
				{
					yield return null;
					if (Time.time - initTime > 20 * Time.timeScale)
					{
						StartCoroutine(Logout());
						yield break;
					}
				}
				
				msgstring = LanguageManager.GetText("GUIQuabetixSynced");
				GetComponent<NetworkView>().RPC("LoadGame", RPCMode.AllBuffered, lastLevelPrefix + 1);
			}
		}
	}
	
	/// <summary>
	/// endController is true on the host side and false on the client, as set in Gotoplay.
	/// </summary>
	[NonSerialized]
	public static bool endController;
	
	/// <summary>
	/// Gotoplay clears these at match start and then waits on them for the peer's hash and track.
	/// </summary>
	[NonSerialized]
	public static string receivedHash;
	[NonSerialized]
	public static bool trackReceived;

	/// <summary>
	/// Both reset to 0 when a match starts in Gotoplay.
	/// </summary>
	[NonSerialized]
	public static int wins1;
	[NonSerialized]
	public static int wins2;

	/// <summary>
	/// False for a null list or an index outside 0 to Count-1, so callers can index without
	/// throwing.
	/// </summary>
	private static bool InRange(System.Collections.Generic.IList<string> list, int index)
	{
		return list != null && index >= 0 && index < list.Count;
	}

	/// <summary>
	/// Checks an incoming invitation's indices. An "Original" or "Online" list needs a track index
	/// within that list; any other list type is accepted whatever the track index, and temptrack
	/// then keeps its earlier value.
	/// </summary>
	private static bool IsValidTrack(int listNumber, int trackNumber)
	{
		if (!InRange(GUISettingss.trackTypes, listNumber))
			return false;
		string list = GUISettingss.trackTypes[listNumber];
		if (list == "Original")
			return InRange(GUISettingss.trackList, trackNumber);
		if (list == "Online")
			return InRange(GUISettingss.onlineTrackList, trackNumber);
		return true;
	}

	public virtual void Main()
	{
	}
}
