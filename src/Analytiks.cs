/*
 * Writes a per-day, tab-separated event log to a per-platform folder. Static fields hold its
 * state, so every instance shares the folder, counters, date and time zone. Start resolves the
 * folder, reads the run count, and then logs a "Start Game" event and a device description through
 * LogEvent.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Analytiks : MonoBehaviour
{
	/// <summary>
	/// Stays fixed at 1 here and is written into every log line.
	/// </summary>
	[NonSerialized]
	public static int session = 1;

	[NonSerialized]
	public static string gameName = "Motorbike";

	[NonSerialized]
	public static int totalsessions;

	[NonSerialized]
	public static int runs;

	[NonSerialized]
	public static string logDate;

	[NonSerialized]
	public static string timeZone;

	[NonSerialized]
	public static bool uploadOk;

	[NonSerialized]
	public static string logspath;

	[NonSerialized]
	public static string separator;

	public virtual void Start()
	{
		separator = "/";
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/" + gameName + "/Logs";
			if (!Directory.Exists(logspath))
			{
				Directory.CreateDirectory(logspath);
			}
		}
		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/" + gameName + "/Logs";
			if (!Directory.Exists(logspath))
			{
				Directory.CreateDirectory(logspath);
			}
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			logspath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Library/Caches") + "/" + gameName + "/Logs";
			if (!Directory.Exists(logspath))
			{
				Directory.CreateDirectory(logspath);
			}
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			logspath = Application.persistentDataPath + "/Logs";
			if (!Directory.Exists(logspath))
			{
				Directory.CreateDirectory(logspath);
			}
		}
		if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			// The Windows player converts the path to backslashes and switches the separator to
			// match. CreateDirectory does nothing when the folder already exists.
			string str = Application.dataPath;
			str = str.Replace("/", "\\");
			logspath = str + "\\Logs";
			separator = "\\";
			Directory.CreateDirectory(logspath);
		}
		if (Application.platform == RuntimePlatform.LinuxPlayer)
		{
			logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/" + gameName + "/Logs";
			if (!Directory.Exists(logspath))
			{
				Directory.CreateDirectory(logspath);
			}
		}
		// Read from the "Runs" key (default 0) and only logged here, never changed.
		runs = PlayerPrefs.GetInt("Runs", 0);
		// LogEvent runs up to its first yield inside StartCoroutine, so the "Start Game" line is
		// written before reportDevice increments totalsessions and carries the old count.
		StartCoroutine(LogEvent("Start Game"));
		StartCoroutine(reportDevice());
	}

	public virtual void Main()
	{
	}

	public virtual IEnumerator LogEvent(string eventName)
	{
		if (logDate == null)
		{
			// Computed once per process, so a session that crosses midnight keeps writing to the
			// file of its starting day. BaseUtcOffset ignores daylight saving, e.g. a +1 hour zone
			// is written as "01:00:00".
			logDate = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			timeZone = TimeZoneInfo.Local.BaseUtcOffset.ToString();
		}
		// An example line is "14:03:22 01:00:00\t1\t1\t5\tStart Game": time and zone, total
		// sessions, session, runs, then the event.
		File.AppendAllText(logspath + separator + logDate + ".log", DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + " " + timeZone + "\t" + totalsessions + "\t" + session + "\t" + runs + "\t" + eventName + "\n");
		yield return null;
	}

	public virtual IEnumerator reportDevice()
	{
		// Starting from 0, the first call makes it 1 and saves it under "TotalSessions".
		totalsessions++;
		PlayerPrefs.SetInt("TotalSessions", totalsessions);
		yield return StartCoroutine(LogEvent("Device " + SystemInfo.deviceUniqueIdentifier + " " + Application.platform + " " + Application.systemLanguage + " " + Screen.width + "x" + Screen.height));
	}
}
