// The Settings scene's builder: the settings screen with the navigation bar, the lobby (kept into the Game it starts) and the track downloader.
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
	}
}
