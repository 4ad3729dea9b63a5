using System.IO;
using UnityEngine;
using Xunit;

public class AboutTests
{
	[Fact]
	public void AKeyThatDoesNotFitTheEmailIsSavedCheckedByTheIntroAndLeavesTheGameLocked ()
	{
		Play.Fresh();
		Play.Start("About");
		// A player reads the screen a while: the intro's own time-out counts from its own start.
		Play.Until(() => Time.time > 20f, 2000);
		GUI.Type("rider@example.com");
		GUI.Type("1111-2222-3333-4444-5555");
		GUI.Click("Register");
		Assert.True(Play.Until(() => Application.loadedLevelName == "Intro", 5));
		Assert.Equal("rider@example.com", PlayerPrefs.GetString("Email"));
		Assert.True(Play.Until(() => Play.Shown(LanguageManager.GetText("IntroEmailKeyCode")), 300));
		Assert.True(Play.Until(() => Application.loadedLevelName == "Game", 600));
		Assert.False(GUIAbout.unlocked);
	}

	// The ad comes from the web servers' stand-in; a click opens its address (through xdg-open, which a
	// stand-in program on the PATH records) only in a locked one-player game.
	[Fact]
	public void TheAdLoadsFromTheServerAndAClickOpensItsAddressOnlyInALockedOnePlayerGame ()
	{
		Play.Fresh();
		string folder = Path.Combine(System.Environment.GetEnvironmentVariable("GAME_DATA"), "served");
		Directory.CreateDirectory(Path.Combine(folder, "ads"));
		File.WriteAllText(Path.Combine(folder, "ads", "ads.txt"), "banner1.jpg|http://shop.example/bikes\n");
		File.WriteAllBytes(Path.Combine(folder, "ads", "banner1.jpg"), new byte[] { 1, 2, 3 });
		string bin = Path.Combine(folder, "bin"), opened = Path.Combine(folder, "opened.txt");
		Directory.CreateDirectory(bin);
		File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> " + opened + "\n");
		File.SetUnixFileMode(Path.Combine(bin, "xdg-open"), (UnixFileMode)0x1ED);
		string path = System.Environment.GetEnvironmentVariable("PATH");
		System.Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
		System.Environment.SetEnvironmentVariable("GAME_SERVERS", Servers.GameServers.Start(folder, 0));
		try
		{
			Play.Start("Game");
			GameObject billboard = GameObject.Find("Billboard");
			Assert.True(Play.Until(() => billboard.GetComponent<Renderer>().materials[1].mainTexture != null, 30));
			Assert.Equal("banner1.jpg", billboard.GetComponent<Renderer>().materials[1].mainTexture.name);
			// The list ends with a newline: each load, whichever line it picks, shows the ad.
			AdLoader ad = billboard.GetComponent<AdLoader>();
			for (int i = 0; i < 8; i++)
			{
				billboard.GetComponent<Renderer>().materials[1].mainTexture = null;
				ad.StartCoroutine(ad.LoadAd());
				Assert.True(Play.Until(() => billboard.GetComponent<Renderer>().materials[1].mainTexture != null, 30));
			}

			billboard.SendMessage("OnMouseDown");
			Assert.Equal("http://shop.example/bikes", File.ReadAllText(opened).Trim());
			GUISettingss.multiplayer = true;
			billboard.SendMessage("OnMouseDown");
			Assert.Single(File.ReadAllLines(opened));
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("PATH", path);
			Servers.GameServers.Stop();
		}
	}

	// VR runs only on a Windows player; here the rig switches itself off, or, with vr on, slides after the bike.
	[Fact]
	public void TheVRRigIsOffWithoutVRAndFollowsTheBikeWithIt ()
	{
		Play.Fresh();
		Play.Start("Game");
		Engine.Frame();
		Engine.Frame();
		Assert.Null(GameObject.Find("VR Camera"));
		Assert.Null(GameObject.Find("VR Follower"));

		Play.Fresh();
		GUISettingss.vr = true;
		try
		{
			int errors = Debug.errorCount;
			Play.Start("Game");
			Transform rig = GameObject.Find("VR Camera").transform;
			Assert.True(Play.Until(() => GUISettingss.isPlayStarted && GameObject.Find("Moto(Clone)/Colliders") != null, 300));
			float x = rig.position.x;
			for (int i = 0; i < 30; i++) Engine.Frame();
			Assert.True(rig.position.x < x);
			// The follower takes the rig's place of the frame before.
			Assert.InRange(GameObject.Find("VR Follower").transform.position.x, rig.position.x, x);
			// The screen draws its bar for the headset too.
			Assert.Equal(errors, Debug.errorCount);
		}
		finally { GUISettingss.vr = false; }
	}
}
