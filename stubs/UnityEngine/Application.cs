// Stand-in for UnityEngine's Application: a Linux player whose data lives under $GAME_DATA; levels load through the host.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXDashboardPlayer, WindowsEditor, IPhonePlayer, PS3, Android, LinuxPlayer }
	public enum SystemLanguage { Arabic, Chinese, English, French, German, Hindi, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Unknown }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string loadedLevelName = string.Empty;

		static string Root
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("GAME_DATA");
				return Path.GetFullPath(string.IsNullOrEmpty(root) ? "gamedata" : root);
			}
		}
		static string Folder (string name)
		{
			string path = Path.Combine(Root, name);
			Directory.CreateDirectory(path);
			return path;
		}
		public static string dataPath { get { return Folder("Data"); } }
		public static string persistentDataPath { get { return Folder("Persistent"); } }

		// The user's home is under the persistent data too, with its Documents folder (Environment's Personal, under which
		// the Linux player keeps its logs and ads).
		internal static void SetHome ()
		{
			Environment.SetEnvironmentVariable("HOME", persistentDataPath);
			Directory.CreateDirectory(Path.Combine(persistentDataPath, "Documents"));
		}

		public static void LoadLevel (string name) { Engine.RequestLoad(name); }
		public static void OpenURL (string url) { Console.WriteLine("OpenURL: " + url); }
	}
}
