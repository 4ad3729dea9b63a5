/*
 * Shows a randomly chosen ad image as the texture of this object's second material, and opens the
 * ad's link when the object is clicked. Start picks a per-platform ads folder and then runs
 * LoadAd. LoadAd fetches a text file holding a base URL, downloads and caches the ad list from
 * that base, and picks one random "image|link" line. It shows the image from the folder cache, or
 * downloads and caches it first. A failed step falls back to LoadLocalImage, which shows a random
 * cached .jpg instead.
 */
using System;
using System.Collections;
using System.IO;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AdLoader : MonoBehaviour
{
	private string adurl;
	private string adDirectory;
	private string separator;
	private Texture2D offTexture;

	public virtual void Start()
	{
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			// In the editor, dataPath ends in "/Assets" (7 characters), so "/Proj/Assets" becomes
			// "/Proj/Ads", a folder beside Assets.
			adDirectory = Application.dataPath.Substring(0, Application.dataPath.Length - 7) + "/Ads";
			if (!Directory.Exists(adDirectory))
			{
				Directory.CreateDirectory(adDirectory);
			}
		}
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			adDirectory = Application.dataPath + "/Ads";
			if (!Directory.Exists(adDirectory))
			{
				Directory.CreateDirectory(adDirectory);
			}
		}
		separator = "/";
		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			adDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Ads";
			if (!Directory.Exists(adDirectory))
			{
				Directory.CreateDirectory(adDirectory);
			}
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			adDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Documents") + "/Motorbike/Ads";
			if (!Directory.Exists(adDirectory))
			{
				Directory.CreateDirectory(adDirectory);
			}
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			adDirectory = Application.persistentDataPath + "/Ads";
			if (!Directory.Exists(adDirectory))
			{
				Directory.CreateDirectory(adDirectory);
			}
		}
		if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			adDirectory = Application.dataPath + "/Ads";
			if (!Directory.Exists(adDirectory))
			{
				Directory.CreateDirectory(adDirectory);
				// The folder is marked hidden only when it is first created.
				File.SetAttributes(adDirectory, File.GetAttributes(adDirectory) | FileAttributes.Hidden);
			}
		}
		if (Application.platform == RuntimePlatform.LinuxPlayer)
		{
			adDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Ads";
			if (!Directory.Exists(adDirectory))
			{
				Directory.CreateDirectory(adDirectory);
			}
		}
		StartCoroutine(LoadAd());
	}

	public virtual IEnumerator LoadAd()
	{
		WWW request = new WWW("http://www.norleno.example/Motorbike/Ads/adsurl.txt");
		yield return request;
		// A response containing "</" is treated as an HTML page rather than the expected plain
		// text, so it fails like a network error.
		if (!string.IsNullOrEmpty(request.error) || request.text.Contains("</"))
		{
			StartCoroutine(LoadLocalImage());
			yield break;
		}
		// The response is used directly as a prefix, so it must end with "/" for "ads.txt" to join
		// into a valid URL.
		string baseUrl = request.text;
		request = new WWW(baseUrl + "ads.txt");
		yield return request;
		if (!string.IsNullOrEmpty(request.error) || request.text.Contains("</"))
		{
			StartCoroutine(LoadLocalImage());
			yield break;
		}
		if (Application.platform != RuntimePlatform.OSXDashboardPlayer)
		{
			File.WriteAllBytes(adDirectory + separator + "ads.txt", request.bytes);
		}
		string adList = request.text;
		// Dropping empty entries removes blank lines, such as the one after a trailing newline, so
		// only real ad lines can be picked.
		string[] lines = adList.Split(new char[1]
		{
			'\n'
		}, StringSplitOptions.RemoveEmptyEntries);
		// The integer overload excludes its upper bound, so any index from 0 to Length-1 can be
		// chosen.
		string line = lines[UnityEngine.Random.Range(0, lines.Length)];
		string[] parts = line.Split(new char[1]
		{
			'|'
		});
		string imageName = parts[0];
		// Each line must contain at least one '|'; anything after a second '|' is ignored.
		adurl = parts[1];
		// A name that is not a bare file name would point outside the ads folder or change the
		// remote path, so the cached images are used instead.
		if (!IsPlainFileName(imageName))
		{
			StartCoroutine(LoadLocalImage());
			yield break;
		}
		// The cache is keyed only by file name, so an image already on disk is never downloaded
		// again.
		if (File.Exists(adDirectory + separator + imageName))
		{
			WWW localImage = new WWW("file://" + adDirectory + separator + imageName);
			yield return localImage;
			if (string.IsNullOrEmpty(localImage.error))
			{
				this.GetComponent<Renderer>().materials[1].mainTexture = localImage.texture;
			}
		}
		else
		{
			WWW remoteImage = new WWW("http://www.norleno.example/Motorbike/Ads/" + imageName);
			yield return remoteImage;
			// An HTML head tag means the server returned a page instead of an image.
			if (!string.IsNullOrEmpty(remoteImage.error) || remoteImage.text.Contains("<HEAD>") || remoteImage.text.Contains("<head>"))
			{
				StartCoroutine(LoadLocalImage());
				yield break;
			}
			// The image is saved before it is shown, so the next run finds it at the File.Exists
			// check.
			File.WriteAllBytes(adDirectory + separator + imageName, remoteImage.bytes);
			this.GetComponent<Renderer>().materials[1].mainTexture = remoteImage.texture;
		}
	}

	/// <summary>
	/// Accepts only a single path segment: "ad1.jpg" passes, while "../x.jpg" (slash), "C:x.jpg"
	/// (colon) and "." fail. The GetFileName comparison rejects anything the platform still treats
	/// as having a directory part.
	/// </summary>
	private static bool IsPlainFileName(string name)
	{
		return !string.IsNullOrEmpty(name)
			&& name != "." && name != ".."
			&& name.IndexOfAny(new char[] { '/', '\\', ':' }) < 0
			&& name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
			&& name == Path.GetFileName(name);
	}

	/// <summary>
	/// Considers only .jpg files. With none, the material keeps its current texture.
	/// </summary>
	public virtual IEnumerator LoadLocalImage()
	{
		string[] files = Directory.GetFiles(adDirectory, "*.jpg");
		if (files.Length < 1)
		{
			yield break;
		}
		for (int i = 0; i < files.Length; i++)
		{
			// Backslashes become slashes first so that cutting at the last "/" strips the
			// directory on every platform, e.g. "C:\g\Ads\a.jpg" gives "a.jpg".
			files[i] = files[i].Replace("\\", "/");
			files[i] = files[i].Substring(files[i].LastIndexOf("/") + 1);
		}
		string fileName = files[UnityEngine.Random.Range(0, files.Length)];
		if (File.Exists(adDirectory + separator + fileName))
		{
			WWW image = new WWW("file://" + adDirectory + separator + fileName);
			yield return image;
			if (string.IsNullOrEmpty(image.error))
			{
				this.GetComponent<Renderer>().materials[1].mainTexture = image.texture;
			}
		}
	}

	/// <summary>
	/// The link in adurl is set only once an ad list line has been parsed in LoadAd.
	/// </summary>
	public virtual void OnMouseDown()
	{
		if ((!GUISettingss.multiplayer) && (!GUIAbout.unlocked))
		{
			if (Application.platform == RuntimePlatform.LinuxPlayer)
			{
				// On the Linux player the link is passed to the xdg-open command.
				Builtins.shell("xdg-open", adurl);
			}
			else
			{
				Application.OpenURL(adurl);
			}
		}
	}

	public virtual void Main()
	{
	}
}
