using System;
using UnityEngine;

[Serializable]
public class GUIAbout : MonoBehaviour
{
	[NonSerialized]
	public static bool unlocked;
	[NonSerialized]
	public static bool unibill;
	[NonSerialized]
	public static bool coincharged;
	[NonSerialized]
	public static AppStore appStore;
	[NonSerialized]
	public static string expiration = string.Empty;
	[NonSerialized]
	public static int koins;
	[NonSerialized]
	public static string thesaddress = "http://licence.example/Subscription.php";
	[NonSerialized]
	public static string thepaddress = "http://licence.example/PayPerPlay.php";
	[NonSerialized]
	public static string themaddress = "http://licence.example/Check.php";

	private string email = string.Empty;
	private string keyCode = string.Empty;

	public virtual void Start ()
	{
		email = PlayerPrefs.GetString("Email", string.Empty);
		keyCode = PlayerPrefs.GetString("KeyCode", string.Empty);
	}

	// The licence state; while locked, the email and key fields, registering (the intro checks them again) and where to buy.
	public virtual void OnGUI ()
	{
		var scale = 1f * Screen.width / GUISettingss.widthLimit;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale, scale, 1));
		var left = GUISettingss.widthLimit / 2 - 200;
		GUI.Label(new Rect(left, 100, 400, 30), LanguageManager.GetText(unlocked ? "AboutUnlocked" : "AboutLocked"));
		if (expiration != string.Empty)
			GUI.Label(new Rect(left, 130, 400, 30), LanguageManager.GetText("AboutExpires") + " " + expiration);
		if (unlocked || unibill)
			return;
		GUI.Label(new Rect(left, 170, 120, 30), LanguageManager.GetText("Email"));
		email = GUI.TextField(new Rect(left + 120, 170, 280, 30), email);
		GUI.Label(new Rect(left, 210, 120, 30), LanguageManager.GetText("Key Code"));
		keyCode = GUI.TextField(new Rect(left + 120, 210, 280, 30), keyCode);
		if (GUI.Button(new Rect(left, 260, 190, 50), LanguageManager.GetText("Register")))
		{
			PlayerPrefs.SetString("Email", email.Trim());
			PlayerPrefs.SetString("KeyCode", keyCode.Trim());
			Application.LoadLevel("Intro");
		}
		if (GUI.Button(new Rect(left + 210, 260, 190, 50), LanguageManager.GetText("Buy")))
			Application.OpenURL("http://www.downloads.example/" + PlayIntroSound.gameNameURL + "/");
	}

	// Stand-in for the maker's key algorithm, which is not in this code: it gives no code a user can
	// type, so no entered key code matches and the licence check stays in force.
	public static string generatePassword (string email, string product)
	{
		return null;
	}
}
