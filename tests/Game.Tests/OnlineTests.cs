using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// Playing a friend online: the lobby on the web servers' stand-in, an invitation and its answer, the peer connection,
// the track sent by RPC, logging out. The other party is a plain HTTP client of the lobby or a second host process.
public class OnlineTests
{
	// Another lobby client, posting to the room as a game does.
	class Friend
	{
		static HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		string room, id, last = "0";
		public string name;

		public Friend (string servers, string name)
		{
			this.name = name;
			room = servers + "/game.example/MotorbikeRoom/";
			string page = http.GetStringAsync(room + "blab.php?blab_name=available%23" + name).Result;
			id = page.Split('\n')[7].Replace("ajx_user=parseInt('", string.Empty).Replace("');", string.Empty);
		}

		// Posts a line (or none) and answers the room: "last line^lines since the last post^who is in".
		public string Post (string line)
		{
			Dictionary<string, string> form = new Dictionary<string, string> {
				{ "ajx_user", id }, { "ajx_name", "available#" + name }, { "ajx_last", last }, { "ajx_line", line ?? string.Empty } };
			string answer = http.PostAsync(room + "aroom.php", new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
			last = answer.Substring(0, answer.IndexOf('^'));
			return answer;
		}

		public bool Sees (string user)
		{
			foreach (string who in Post(null).Split('^')[2].Split('|'))
				if (who.StartsWith("available#" + user + "*") || who.StartsWith("playing#" + user + "*"))
					return true;
			return false;
		}
	}

	static string Serve ()
	{
		string folder = Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA"), "served");
		Directory.CreateDirectory(folder);
		string servers = Servers.GameServers.Start(folder, 0);
		Environment.SetEnvironmentVariable("GAME_SERVERS", servers);
		return servers;
	}

	// The Settings screen, logged in to the lobby under a trial name (the game is locked).
	static void LogIn ()
	{
		Play.Start("Settings");
		Engine.Frame();
		GUI.Click("Login");
		Assert.True(Play.Until(() => GUIQuabetix.loggedin, 600));
		Assert.StartsWith("Trial", GUIQuabetix.username);
	}

	// Logged in, with another lobby client in the room: each sees the other in its list (this game right after a poll).
	static Friend LogInBesideAFriend (string servers)
	{
		LogIn();
		Friend friend = new Friend(servers, "Friend");
		friend.Post(null);
		Assert.True(Play.Until(() => Listed("Friend"), 300));
		Assert.True(friend.Sees(GUIQuabetix.username));
		return friend;
	}

	// Frames until the condition holds, while another process answers in its own time; false after that many seconds of
	// frames (1/60 s each), however slow the machine.
	static bool Within (Func<bool> done, int seconds)
	{
		for (int frames = seconds * 60; !done(); frames--)
		{
			if (frames == 0) return false;
			Program.Frame();
		}
		return true;
	}

	// What the other process printed, but the controls it drew.
	static string Said (List<string> printed)
	{
		lock (printed) return string.Join("\n", printed.FindAll(line => !line.StartsWith("gui:")));
	}

	static bool Listed (string name) { return Array.IndexOf(GUIQuabetix.friendslist, name) >= 0; }

	// Leaves no connection, no login and no paused network queue to the next test.
	static void Cleanup ()
	{
		Network.Disconnect();
		for (int i = 0; i < 5; i++) Engine.Frame();
		Network.isMessageQueueRunning = true;
		Network.SetSendingEnabled(0, true);
		GUIQuabetix.loggedin = false;
		GUIQuabetix.hidesome = false;
		GUIQuabetix.invited = string.Empty;
		GUIQuabetix.invitedby = string.Empty;
		GUIQuabetix.opponent = string.Empty;
		GUISettingss.disabled = false;
		Servers.GameServers.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVERS", null);
	}

	[Fact]
	public void AnInvitationArrivesAndItsAcceptanceStartsThePeerConnection ()
	{
		Play.Fresh();
		string servers = Serve();
		// The friend's game serves the peer game on the port the lobby's games use.
		TcpListener friendsGame = new TcpListener(IPAddress.Loopback, 25002);
		friendsGame.Start();
		try
		{
			Friend friend = LogInBesideAFriend(servers);

			// An invitation to the first built-in track from a game on this machine.
			friend.Post("005 0 0 invitation to " + GUIQuabetix.username + " withpublicip 127.0.0.1 andlocalip 127.0.0.1 natstatus D");
			Assert.True(Play.Until(() => Play.Shown("Accept"), 300));
			Assert.Equal("Friend", GUIQuabetix.invitedby);
			Assert.False(GUIQuabetix.connectedtoserver);

			GUI.Click("Accept");
			Engine.Frame();
			Engine.Frame();
			Assert.Contains("005 Invitation accepted from " + GUIQuabetix.username + " to Friend", friend.Post(null));
			Assert.Equal("Friend", GUIQuabetix.opponent);
			Assert.Equal("Friend", GUISettingss.player1);

			// The inviter's game is up: the one invited connects to it.
			friend.Post("7001 Server ready from Friend to " + GUIQuabetix.username);
			Assert.True(Play.Until(() => GUIQuabetix.connectedtoserver, 300));
			Assert.True(friendsGame.Pending());
		}
		finally
		{
			friendsGame.Stop();
			Cleanup();
		}
	}

	// A game that holds one invitation denies another, in the words that the inviter's game looks for.
	[Fact]
	public void ASecondInvitationIsDeniedWhileOneIsOpen ()
	{
		Play.Fresh();
		string servers = Serve();
		try
		{
			Friend friend = LogInBesideAFriend(servers), other = new Friend(servers, "Other");
			string invitation = "005 0 0 invitation to " + GUIQuabetix.username + " withpublicip 127.0.0.1 andlocalip 127.0.0.1 natstatus D";
			friend.Post(invitation);
			Assert.True(Play.Until(() => Play.Shown("Accept"), 300));
			other.Post(invitation);
			Assert.True(Play.Until(() => other.Post(null).Contains("005 Invitation denied from " + GUIQuabetix.username + " to Other"), 300));
			Assert.Equal("Friend", GUIQuabetix.invitedby);
		}
		finally { Cleanup(); }
	}

	[Fact]
	public void ATrackSentByRpcMatchesItsHashAndEachGameSeesTheOthersBikeWin ()
	{
		Play.Fresh();
		string servers = Serve();
		// The other game, in a second host process, has the built-in tracks in its user data; this one has none.
		string other = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(other, "Persistent", "Tracks"));
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Tracks")))
			File.Copy(file, Path.Combine(other, "Persistent", "Tracks", Path.GetFileName(file)));
		Process host = null;
		List<string> printed = new List<string>();
		try
		{
			LogIn();
			Assert.NotEqual(Play.Builtin("01_-_Basics_Bumps").HashCode, GUISettingss.track.HashCode);

			// It logs in, picks this game's player in its list and invites them to its track, the first built-in one;
			// in the game, once its HUD shows, its rider retires and, born again, is put past the end.
			string script = Path.Combine(other, "invite.txt");
			string[] lines = { "wait 30", "click Login", "until " + GUIQuabetix.username, "click " + GUIQuabetix.username, "wait 1", "click Invite",
				"until Wins:", "wait 900", "button Retire down", "wait 2", "button Retire up", "wait 60", "move Moto(Clone) 100000 0 0", "wait 20000", "quit" };
			File.WriteAllLines(script, lines);
			ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet");
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
			start.ArgumentList.Add("Settings");
			start.ArgumentList.Add(script);
			start.Environment["GAME_DATA"] = other;
			start.Environment["GAME_SERVERS"] = servers;
			start.Environment["GAME_SEED"] = "1";
			start.RedirectStandardOutput = true;
			start.UseShellExecute = false;
			host = Process.Start(start);
			host.OutputDataReceived += (sender, line) => { if (line.Data != null) lock (printed) printed.Add(line.Data); };
			host.BeginOutputReadLine();

			Assert.True(Within(() => Play.Shown("Accept"), 60), Said(printed));
			string inviter = GUIQuabetix.invitedby;
			Assert.True(Listed(inviter));
			GUI.Click("Accept");

			// The hashes differ, so the inviter sends its track; this game takes it and both load the Game scene on it.
			Assert.True(Within(() => GUIQuabetix.trackReceived, 30), Said(printed));
			Assert.Equal(Play.Builtin("01_-_Basics_Bumps").HashCode, GUISettingss.track.HashCode);
			// The flags are an earlier scene's until the Game scene's LevelControl has started, a frame after the load.
			Assert.True(Within(() => Application.loadedLevelName == "Game", 30));
			Engine.Frame();
			Assert.True(GUISettingss.isTerrainLoaded);
			Assert.Equal(Play.Builtin("01_-_Basics_Bumps").trackLine, GUISettingss.currentTrackPoints);
			Assert.True(Within(() => { lock (printed) return printed.Contains("scene: Game"); }, 30), Said(printed));

			// Each game's bike has a copy in the other game: this one finds the other's and hears that the other is
			// ready, that its rider died and was born again; the other's rider past the end then wins here too.
			Assert.True(Within(() => GameObject.Find("Moto_TRS(Clone)2") != null && GUISettingss.isCameraReady2, 30), Said(printed));
			Assert.True(Within(() => GUISettingss.isPilot2Crashed, 60), Said(printed));
			Assert.True(Within(() => Play.Shown(inviter + "\nWins: 1"), 60), Said(printed));
			Assert.Equal(2, EndSensor.winner);
		}
		finally
		{
			if (host != null && !host.HasExited)
			{
				host.Kill();
				host.WaitForExit();
			}
			Cleanup();
		}
	}

	[Fact]
	public void ALogoutTakesThePlayerOffTheList ()
	{
		Play.Fresh();
		string servers = Serve();
		try
		{
			// Right after a poll of the room, so that none is under way while logging out.
			Friend friend = LogInBesideAFriend(servers);
			string name = GUIQuabetix.username;

			GUI.Click("Logout");
			Assert.True(Play.Until(() => !GUIQuabetix.loggedin, 10));
			Assert.False(friend.Sees(name));
			for (int i = 0; i < 300; i++) Engine.Frame();
			Assert.False(friend.Sees(name));
			Assert.True(Play.Shown("Login"));
		}
		finally { Cleanup(); }
	}
}
