// The Settings scene's builder: the settings screen with the navigation bar, the lobby (kept into the Game it starts), the track downloader and the rider preview.
using UnityEngine;

public static class SettingsScene
{
	public static void Build ()
	{
		GameObject settings = new GameObject("Settings");
		settings.AddComponent<GUISettingss>();
		settings.AddComponent<GUINavegation>();
		GameObject lobby = new GameObject("Lobby");
		lobby.AddComponent<NetworkView>();
		lobby.AddComponent<GUIQuabetix>();
		lobby.AddComponent<NetworkLevelLoad>();
		new GameObject("TrackDownloader").AddComponent<TrackDownloader>();
		// The preview of the rider of the player whose tab is open: four riders around a turntable, one for each rider choice, in the chosen looks.
		SpinnerPilots spinner = new GameObject("Pilots").AddComponent<SpinnerPilots>();
		spinner.Pilots = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			spinner.Pilots[i] = GameScene.Looks("Pilot" + (i + 1));
			spinner.Pilots[i].transform.parent = spinner.transform;
			spinner.Pilots[i].transform.localRotation = Quaternion.Euler(0, -90 * i, 0);
		}
	}
}
