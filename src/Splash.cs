/*
 * Copies each file under Resources/Tracks next to the application, subfolders included, to the
 * same relative path under the user's Tracks folder, then sets copyDone, also when no source
 * folder exists.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class Splash : MonoBehaviour
{
	[NonSerialized]
	public static bool copyDone;

	// Puts the shipped tracks into the user data folder, leaving files already there alone.
	public virtual void Start ()
	{
		string source = AppDomain.CurrentDomain.BaseDirectory + "Resources/Tracks";
		string target = Application.persistentDataPath + "/Tracks/";
		if (Directory.Exists(source))
		{
			foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
			{
				string destination = Path.Combine(target, Path.GetRelativePath(source, file));
				if (!File.Exists(destination))
				{
					// File.Copy needs the destination folder to exist, so nested folders are made
					// first.
					Directory.CreateDirectory(Path.GetDirectoryName(destination));
					File.Copy(file, destination);
				}
			}
		}
		copyDone = true;
	}
}
