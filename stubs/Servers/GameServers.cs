// Stand-in for the game's web servers (tracks, ratings and times, lobby, ads, version, licence): one HttpListener on 127.0.0.1, the game host as the first path segment.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace Servers
{
	public static class GameServers
	{
		static HttpListener listener;
		static string root;

		// Serves the files of folder (tracks/, ps3tracks/, ads/, version.txt, mayorversion.txt) and answers
		// the game's scripts; port 0 picks a free one. Answers the base URL to put in GAME_SERVERS.
		public static string Start (string folder, int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			root = folder;
			Ratings.Clear();
			Lobby.Clear();
			string url = "http://127.0.0.1:" + port;
			listener = new HttpListener();
			listener.Prefixes.Add(url + "/");
			listener.Start();
			HttpListener current = listener;
			new Thread(() => Serve(current)) { IsBackground = true }.Start();
			return url;
		}

		public static void Stop ()
		{
			if (listener != null)
				listener.Close();
			listener = null;
		}

		// One request at a time, so the services need no locks.
		static void Serve (HttpListener current)
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = current.GetContext(); }
				catch (Exception) { return; }
				try { Answer(context); }
				catch (Exception) { context.Response.Abort(); }
			}
		}

		static void Answer (HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string[] path = Uri.UnescapeDataString(request.Url.AbsolutePath).Trim('/').Split('/');
			string name = path[path.Length - 1];
			string dir = path.Length > 2 ? path[path.Length - 2] : string.Empty;
			NameValueCollection args = HttpUtility.ParseQueryString(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
			args.Add(request.QueryString);
			string text = null;
			switch (name)
			{
				// The folder's own address: tracks.txt, the tracks, ads.txt and the images are fetched relative to it.
				case "tracksurl.txt":
				case "adsurl.txt":
					text = "http://" + string.Join("/", path, 0, path.Length - 1) + "/";
					break;
				case "tracks.txt":
					text = TrackList(Path.Combine(root, dir.ToLowerInvariant()));
					break;
				case "ads.txt":
					SendFile(context, Path.Combine(root, "ads", "ads.txt"));
					return;
				case "version.txt":
				case "mayorversion.txt":
					SendFile(context, Path.Combine(root, name));
					return;
				// The licence server refuses every key: no owner (Subscription, PayPerPlay: "<br>owner<br>expiry
				// or coins<br>status"), and an empty answer from Check.
				case "Subscription.php":
				case "PayPerPlay.php":
					text = "<br><br>0<br>";
					break;
				case "Check.php":
					text = string.Empty;
					break;
				case "GetRating.php":
				case "SetRating.php":
				case "GetTime.php":
					text = Ratings.Answer(name, args);
					if (text == null)
					{
						Reply(context, 403, "Forbidden");
						return;
					}
					break;
				case "MyIP.php":
					text = request.RemoteEndPoint.Address.ToString();
					break;
				case "gameservers.txt":
				case "GameLogin.php":
				case "aroom.php":
				case "blab.php":
				case "logout.php":
					text = Lobby.Answer(name, args);
					break;
				default:
					// A track ("Big Hill.trk" is the file Big_Hill.trk) or an ad's image.
					if (name.EndsWith(".trk"))
						SendFile(context, Path.Combine(root, dir.ToLowerInvariant(), name.Replace(' ', '_')));
					else if (dir == "Ads")
						SendFile(context, Path.Combine(root, "ads", name));
					else
						Reply(context, 404, string.Empty);
					return;
			}
			if (text == null)
				Reply(context, 404, string.Empty);
			else
				Reply(context, 200, text);
		}

		// The names of the folder's .trk files, spaces for '_', one a line.
		static string TrackList (string folder)
		{
			if (!Directory.Exists(folder))
				return null;
			List<string> names = new List<string>();
			foreach (string file in Directory.GetFiles(folder, "*.trk"))
				names.Add(Path.GetFileNameWithoutExtension(file).Replace('_', ' '));
			names.Sort(StringComparer.Ordinal);
			return string.Join("\n", names);
		}

		static void SendFile (HttpListenerContext context, string file)
		{
			if (File.Exists(file))
				Reply(context, 200, File.ReadAllBytes(file));
			else
				Reply(context, 404, string.Empty);
		}

		static void Reply (HttpListenerContext context, int status, string text)
		{
			Reply(context, status, Encoding.UTF8.GetBytes(text));
		}

		static void Reply (HttpListenerContext context, int status, byte[] body)
		{
			context.Response.StatusCode = status;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}
}
