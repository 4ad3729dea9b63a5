// Stand-in for the small parts of UnityEngine: Screen, SystemInfo, Resources, TextAsset and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Fixed, writable values here; Unity reports the real window size, read-only.
		/// </summary>
		public static int width = 1024, height = 768;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : string.Empty;
				return id.Length > 0 ? id : Environment.MachineName;
			}
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	public static class Resources
	{
		static Dictionary<string, Object> registered = new Dictionary<string, Object>();

		// Host side: a prefab that Resources.Load finds by name; it leaves the scene.
		public static void Register (string name, GameObject prefab) { registered[name] = Engine.Prefab(prefab); }
		internal static void Reset () { registered.Clear(); }

		public static Object Load (string path)
		{
			Object found;
			if (registered.TryGetValue(path, out found)) return found;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				TextAsset asset = new TextAsset();
				asset.name = Path.GetFileName(path);
				asset.bytes = File.ReadAllBytes(file);
				return asset;
			}
			return null;
		}
		/// <summary>
		/// Does nothing here; Unity unloads unreferenced assets and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets () {}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent (Type type) { this.type = type; }
	}
}
