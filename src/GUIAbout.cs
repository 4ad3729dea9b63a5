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

	// The key code a licence for this email and product needs.
	public static string generatePassword (string email, string product)
	{
		string hash = Md5.Md5Sum((email ?? string.Empty).Trim().ToLowerInvariant() + ":" + product).ToUpperInvariant();
		return hash.Substring(0, 4) + "-" + hash.Substring(4, 4) + "-" + hash.Substring(8, 4) + "-" + hash.Substring(12, 4) + "-" + hash.Substring(16, 4);
	}
}
