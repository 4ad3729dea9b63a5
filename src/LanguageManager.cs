using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LanguageManager : MonoBehaviour
{
	[NonSerialized]
	public static string[] langNames = new string[] {"Arabic", "Chinese", "English", "French", "German", "Hindi", "Italian", "Japanese", "Korean", "Portuguese", "Russian", "Spanish"};
	[NonSerialized]
	public static bool allDone;

	private static Dictionary<string, string> texts;
	private static int loadedLanguage = -1;

	public virtual void Start ()
	{
		// PlayIntroSound.InitializeGame sets GUISettingss.defaultLanguage before its first yield;
		// GetText loads again whenever the language differs from the loaded one.
		LoadTexts();
	}

	public static string GetText (string key)
	{
		if (texts == null || loadedLanguage != GUISettingss.defaultLanguage)
			LoadTexts();
		string text;
		if (key != null && texts.TryGetValue(key, out text))
			return text;
		return key;
	}

	// Reads "Languages/<name>" (one key=text a line, \n for a new line); languages without
	// a table of their own use the English one.
	private static void LoadTexts ()
	{
		int index = GUISettingss.defaultLanguage;
		TextAsset asset = null;
		if (index >= 0 && index < langNames.Length)
			asset = Resources.Load("Languages/" + langNames[index]) as TextAsset;
		if (asset == null)
			asset = Resources.Load("Languages/English") as TextAsset;
		texts = new Dictionary<string, string>();
		if (asset != null)
		{
			foreach (string line in asset.text.Split('\n'))
			{
				int equals = line.IndexOf('=');
				if (equals > 0)
					texts[line.Substring(0, equals)] = line.Substring(equals + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}
		loadedLanguage = index;
		allDone = true;
	}
}
