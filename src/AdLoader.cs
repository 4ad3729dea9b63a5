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
	private string addDirectory;
	private string separator;
	private Texture2D offTexture;

	public AdLoader()
	{
	}

	public virtual void Start()
	{
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			addDirectory = Application.dataPath.Substring(0, Application.dataPath.Length - 7) + "/Ads";
			if (!Directory.Exists(addDirectory))
			{
				Directory.CreateDirectory(addDirectory);
			}
		}
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			addDirectory = Application.dataPath + "/Ads";
			if (!Directory.Exists(addDirectory))
			{
				Directory.CreateDirectory(addDirectory);
			}
		}
		separator = "/";
		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			addDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Ads";
			if (!Directory.Exists(addDirectory))
			{
				Directory.CreateDirectory(addDirectory);
			}
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			addDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Documents") + "/Motorbike/Ads";
			if (!Directory.Exists(addDirectory))
			{
				Directory.CreateDirectory(addDirectory);
			}
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			addDirectory = Application.persistentDataPath + "/Ads";
			if (!Directory.Exists(addDirectory))
			{
				Directory.CreateDirectory(addDirectory);
			}
		}
		if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			addDirectory = Application.dataPath + "/Ads";
			if (!Directory.Exists(addDirectory))
			{
				Directory.CreateDirectory(addDirectory);
				File.SetAttributes(addDirectory, File.GetAttributes(addDirectory) | FileAttributes.Hidden);
			}
		}
		if (Application.platform == RuntimePlatform.LinuxPlayer)
		{
			addDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Ads";
			if (!Directory.Exists(addDirectory))
			{
				Directory.CreateDirectory(addDirectory);
			}
		}
		StartCoroutine(LoadAd());
	}

	public virtual IEnumerator LoadAd()
	{
		WWW request = new WWW("http://www.norleno.example/Motorbike/Ads/adsurl.txt");
		string baseUrl = null;
		yield return request;
		if (!string.IsNullOrEmpty(request.error) || request.text.Contains("</"))
		{
			StartCoroutine(LoadLocalImage());
			yield break;
		}
		baseUrl = request.text;
		request = new WWW(baseUrl + "ads.txt");
		yield return request;
		if (!string.IsNullOrEmpty(request.error) || request.text.Contains("</"))
		{
			StartCoroutine(LoadLocalImage());
			yield break;
		}
		if (Application.platform != RuntimePlatform.OSXDashboardPlayer)
		{
			File.WriteAllBytes(addDirectory + separator + "ads.txt", request.bytes);
		}
		string adList = request.text;
		string[] lines = adList.Split(new char[1]
		{
			'\n'
		}, StringSplitOptions.RemoveEmptyEntries);
		string line = lines[UnityEngine.Random.Range(0, lines.Length)];
		string[] parts = line.Split(new char[1]
		{
			'|'
		});
		string imageName = parts[0];
		adurl = parts[1];
		if (!IsPlainFileName(imageName))
		{
			StartCoroutine(LoadLocalImage());
			yield break;
		}
		if (File.Exists(addDirectory + separator + imageName))
		{
			WWW localImage = new WWW("file://" + addDirectory + separator + imageName);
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
			if (!string.IsNullOrEmpty(remoteImage.error) || remoteImage.text.Contains("<HEAD>") || remoteImage.text.Contains("<head>"))
			{
				StartCoroutine(LoadLocalImage());
				yield break;
			}
			File.WriteAllBytes(addDirectory + separator + imageName, remoteImage.bytes);
			this.GetComponent<Renderer>().materials[1].mainTexture = remoteImage.texture;
		}
	}

	private static bool IsPlainFileName(string name)
	{
		return !string.IsNullOrEmpty(name)
			&& name != "." && name != ".."
			&& name.IndexOfAny(new char[] { '/', '\\', ':' }) < 0
			&& name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
			&& name == Path.GetFileName(name);
	}

	public virtual IEnumerator LoadLocalImage()
	{
		string[] files = Directory.GetFiles(addDirectory, "*.jpg");
		if (files.Length < 1)
		{
			yield break;
		}
		for (int i = 0; i < files.Length; i++)
		{
			files[i] = files[i].Replace("\\", "/");
			files[i] = files[i].Substring(files[i].LastIndexOf("/") + 1);
		}
		string fileName = files[UnityEngine.Random.Range(0, files.Length)];
		if (File.Exists(addDirectory + separator + fileName))
		{
			WWW image = new WWW("file://" + addDirectory + separator + fileName);
			yield return image;
			if (string.IsNullOrEmpty(image.error))
			{
				this.GetComponent<Renderer>().materials[1].mainTexture = image.texture;
			}
		}
	}

	public virtual void OnMouseDown()
	{
		if ((!GUISettingss.multiplayer) && (!GUIAbout.unlocked))
		{
			if (Application.platform == RuntimePlatform.LinuxPlayer)
			{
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
