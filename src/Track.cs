using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

// A track: the drawn line, the terrain, the best time and the pieces, kept as plain text
// (invariant culture), one item a line:
//   1|terrainIndex|bestTime                       (format version 1)
//   x,y,z;x,y,z;...                               (the line, start to end)
//   name|px,py,pz|rx,ry,rz|scale|isDynamic(0/1)   (one line a piece)
// Files are named after the track with '_' for spaces: built-in ones "<name>.txt" in
// persistentDataPath/Tracks (Splash copies them there), the others "<name>.trk" in their folders.
[Serializable]
public class Track
{
	public string trackName = string.Empty;
	public int trackType;
	public Vector3[] trackLine = new Vector3[0];
	public int terrainIndex;
	public float bestTime = 6000f;

	private byte[] data;
	private List<TrackObstacle> obstacles = new List<TrackObstacle>();

	public Track ()
	{
	}

	public Track (string name, int trackType)
	{
		trackName = name;
		this.trackType = trackType;
	}

	// A downloaded (or shipped) track's bytes, read by LoadOnlineTrack.
	public Track (string name, byte[] data) : this(name, data, false)
	{
	}

	public Track (string name, byte[] data, bool isPS3)
	{
		trackName = name;
		this.data = data;
		trackType = isPS3 ? 3 : 1;
	}

	// What two peers compare: the track without the local best time.
	public string HashCode
	{
		get { return Md5.Md5Sum(Write(0f)); }
	}

	public TrackObstacle[] GetObstaclesArray ()
	{
		return obstacles.ToArray();
	}

	// The editor adds the scene's pieces one by one before saving.
	public void AddObstacle (TrackObstacle obstacle)
	{
		obstacles.Add(obstacle);
	}

	// Reads the bytes given to the constructor; a downloaded track is then kept for offline use.
	public bool LoadOnlineTrack ()
	{
		if (!LoadTrackStream(data))
			return false;
		if (trackType == 1)
			SaveOnlineTrack();
		else if (trackType == 3)
			SavePS3Track();
		return true;
	}

	public bool LoadTrack ()
	{
		return LoadFile(Folder("Tracks") + "/" + FileName() + ".txt");
	}

	public bool LoadOfflineTrack ()
	{
		return LoadFile(GetOfflineDirectoryPath() + "/" + FileName() + ".trk");
	}

	public bool LoadPS3Track ()
	{
		return LoadFile(GetPS3DirectoryPath() + "/" + FileName() + ".trk");
	}

	public bool LoadCustomTrack ()
	{
		return LoadFile(GetCustomDirectoryPath() + "/" + FileName() + ".trk");
	}

	public bool LoadTrackInt ()
	{
		if (trackType == 0)
			return LoadTrack();
		if (trackType == 1)
			return LoadOfflineTrack();
		if (trackType == 3)
			return LoadPS3Track();
		return LoadCustomTrack();
	}

	// Parses a whole track; a broken one leaves this track as it was and answers false.
	public bool LoadTrackStream (byte[] stream)
	{
		try
		{
			string[] lines = Encoding.UTF8.GetString(stream).Replace("\r", string.Empty).Split('\n');
			string[] header = lines[0].Split('|');
			if (header.Length != 3 || header[0] != "1")
				return false;
			int terrain = int.Parse(header[1], CultureInfo.InvariantCulture);
			float time = ParseFloat(header[2]);
			string[] points = lines[1].Split(';');
			if (points.Length < 2)
				return false;
			Vector3[] line = new Vector3[points.Length];
			for (int i = 0; i < points.Length; i++)
				line[i] = ParseVector(points[i]);
			List<TrackObstacle> pieces = new List<TrackObstacle>();
			for (int i = 2; i < lines.Length; i++)
			{
				if (lines[i].Trim().Length == 0)
					continue;
				string[] fields = lines[i].Split('|');
				if (fields.Length != 5 || fields[0].Split('*')[0].Split('-').Length < 2)
					return false;
				pieces.Add(new TrackObstacle(fields[0], ParseVector(fields[1]), ParseVector(fields[2]), ParseFloat(fields[3]), fields[4] == "1"));
			}
			terrainIndex = terrain;
			bestTime = time;
			trackLine = line;
			obstacles = pieces;
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	public byte[] PrepareTrackStream ()
	{
		return Encoding.UTF8.GetBytes(Write(bestTime));
	}

	public void SaveTrack ()
	{
		Save(Folder("Tracks") + "/" + FileName() + ".txt");
	}

	public void SaveOnlineTrack ()
	{
		Save(GetOfflineDirectoryPath() + "/" + FileName() + ".trk");
	}

	public void SavePS3Track ()
	{
		Save(GetPS3DirectoryPath() + "/" + FileName() + ".trk");
	}

	public void SaveCustomTrack ()
	{
		Save(GetCustomDirectoryPath() + "/" + FileName() + ".trk");
	}

	// Downloaded online tracks and the online list (tracks.txt).
	public string GetOfflineDirectoryPath ()
	{
		return Folder("OnlineTracks");
	}

	public string GetPS3DirectoryPath ()
	{
		return Folder("PS3Tracks");
	}

	// The player's own tracks, saved from the editor.
	public string GetCustomDirectoryPath ()
	{
		return Folder("CustomTracks");
	}

	private string Folder (string name)
	{
		string path = Application.persistentDataPath + "/" + name;
		Directory.CreateDirectory(path);
		return path;
	}

	private string FileName ()
	{
		return trackName.Replace(' ', '_');
	}

	private bool LoadFile (string path)
	{
		try
		{
			return File.Exists(path) && LoadTrackStream(File.ReadAllBytes(path));
		}
		catch (Exception)
		{
			return false;
		}
	}

	private void Save (string path)
	{
		try
		{
			File.WriteAllBytes(path, PrepareTrackStream());
		}
		catch (Exception e)
		{
			Debug.Log("Track not saved: " + path + " " + e.Message);
		}
	}

	private string Write (float time)
	{
		StringBuilder text = new StringBuilder();
		text.Append("1|").Append(terrainIndex.ToString(CultureInfo.InvariantCulture)).Append('|').Append(time.ToString(CultureInfo.InvariantCulture)).Append('\n');
		for (int i = 0; i < trackLine.Length; i++)
		{
			if (i > 0)
				text.Append(';');
			text.Append(WriteVector(trackLine[i]));
		}
		text.Append('\n');
		foreach (TrackObstacle o in obstacles)
			text.Append(o.name).Append('|').Append(WriteVector(o.position)).Append('|').Append(WriteVector(o.rotation)).Append('|').Append(o.scale.ToString(CultureInfo.InvariantCulture)).Append('|').Append(o.isDynamic ? "1" : "0").Append('\n');
		return text.ToString();
	}

	private static string WriteVector (Vector3 v)
	{
		return v.x.ToString(CultureInfo.InvariantCulture) + "," + v.y.ToString(CultureInfo.InvariantCulture) + "," + v.z.ToString(CultureInfo.InvariantCulture);
	}

	private static Vector3 ParseVector (string text)
	{
		string[] parts = text.Split(',');
		if (parts.Length != 3)
			throw new FormatException(text);
		return new Vector3(ParseFloat(parts[0]), ParseFloat(parts[1]), ParseFloat(parts[2]));
	}

	private static float ParseFloat (string text)
	{
		return float.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
	}
}
