/*
 * One instance is made on first use of Instance. ProcessTrackList and ProcessTrackListPs3 clean a
 * received list, hold it and write it out, and the Get methods read that file back. Each
 * completion flag is false during processing and turns true only once the write returns, so a
 * failing write leaves it false.
 */
using System.Collections.Generic;
using System.IO;

// The online and PS3 track name lists: cleaned, kept, and cached as tracks.txt in each offline folder.
public class TrackRepository
{
	private static TrackRepository instance;

	public static TrackRepository Instance
	{
		get
		{
			if (instance == null)
				instance = new TrackRepository();
			return instance;
		}
	}

	public string[] TrackList { get; private set; }
	public string[] TrackListPs3 { get; private set; }
	public bool IsTaskComplete { get; private set; }
	public bool IsTaskPs3Complete { get; private set; }

	// The cached lists, or null when none was kept yet.
	public string[] GetOnlineTrackList ()
	{
		return Read(new Track().GetOfflineDirectoryPath() + "/tracks.txt");
	}

	public string[] GetPS3TrackList ()
	{
		return Read(new Track().GetPS3DirectoryPath() + "/tracks.txt");
	}

	public void ProcessTrackList (string[] list)
	{
		IsTaskComplete = false;
		TrackList = Clean(list);
		Write(new Track().GetOfflineDirectoryPath() + "/tracks.txt", TrackList);
		IsTaskComplete = true;
	}

	public void ProcessTrackListPs3 (string[] list)
	{
		IsTaskPs3Complete = false;
		TrackListPs3 = Clean(list);
		Write(new Track().GetPS3DirectoryPath() + "/tracks.txt", TrackListPs3);
		IsTaskPs3Complete = true;
	}

	private static string[] Clean (string[] list)
	{
		List<string> names = new List<string>();
		if (list != null)
		{
			foreach (string entry in list)
			{
				// For example, " Hill Climb\r " becomes "Hill Climb", and a null or blank entry is
				// dropped.
				string name = entry == null ? string.Empty : entry.Replace("\r", string.Empty).Trim();
				if (name.Length > 0)
					names.Add(name);
			}
		}
		return names.ToArray();
	}

	private static string[] Read (string path)
	{
		// Splitting on '\n' gives back the names as written, because Write joins cleaned names
		// that hold no '\r' and adds no trailing newline.
		return File.Exists(path) ? File.ReadAllText(path).Split('\n') : null;
	}

	private static void Write (string path, string[] names)
	{
		// An empty list leaves the older cache in place, so the Get methods still return the
		// previous names.
		if (names.Length > 0)
			File.WriteAllText(path, string.Join("\n", names));
	}
}
