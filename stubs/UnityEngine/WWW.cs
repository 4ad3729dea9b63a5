// Stand-in for UnityEngine's WWW and WWWForm: real HTTP (GET, form POST) and file:// reads; http://<host>/<path> (or https://) goes to $GAME_SERVERS/<host>/<path> when set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField (string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
		public void AddField (string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
	}

	public class WWW
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		Task<byte[]> task;
		string failure;
		public string url;

		public WWW (string url) : this(url, null) {}
		public WWW (string url, WWWForm form)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://")) { task = Task.FromResult(File.ReadAllBytes(url.Substring(7))); return; }
				string target = Map(url);
				// Without GAME_SERVERS no request is sent and error names an unresolved host,
				// whereas Unity's WWW asks the host in the address itself.
				if (target == null) { failure = "Could not resolve host: " + new Uri(url).Host; return; }
				task = form == null ? client.GetByteArrayAsync(target) : Post(target, form);
			}
			catch (Exception e) { failure = e.Message; }
		}

		static string Map (string url)
		{
			string servers = Environment.GetEnvironmentVariable("GAME_SERVERS");
			if (string.IsNullOrEmpty(servers)) return null;
			Uri uri = new Uri(url);
			return servers.TrimEnd('/') + "/" + uri.Host + uri.PathAndQuery;
		}

		static async Task<byte[]> Post (string target, WWWForm form)
		{
			HttpResponseMessage response = await client.PostAsync(target, new FormUrlEncodedContent(form.fields));
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsByteArrayAsync();
		}

		// Time here does not follow the wall clock, so a request is finished when it is first looked at.
		void Finish ()
		{
			if (task == null) return;
			try { task.Wait(); }
			catch (AggregateException e) { failure = e.InnerException.Message; }
		}
		/// <summary>
		/// isDone blocks until the request has ended and is then always true, unlike Unity's WWW,
		/// which gives false while the download is still running.
		/// </summary>
		public bool isDone { get { Finish(); return true; } }
		public string error { get { Finish(); return failure; } }
		public byte[] bytes { get { Finish(); return failure == null && task != null ? task.Result : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			get
			{
				// The downloaded bytes are ignored: the texture is always 1×1 and carries only the
				// file name, unlike Unity, which decodes the fetched image.
				Texture2D image = new Texture2D(1, 1);
				image.name = Path.GetFileName(url);
				return image;
			}
		}
	}
}
