// Stand-in for the ratings and times server (GetRating.php, SetRating.php, GetTime.php) that GameGUI asks.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Servers
{
	static class Ratings
	{
		const string Salt = "HASH_SALT_PLACEHOLDER";
		static Dictionary<string, List<int>> ratings = new Dictionary<string, List<int>>();
		static Dictionary<string, float> times = new Dictionary<string, float>();

		public static void Clear ()
		{
			ratings.Clear();
			times.Clear();
		}

		// The average rating or the best time as a number; null (refused) when the hash does not fit.
		// The game hashes the track name for ratings and the time for times.
		public static string Answer (string script, NameValueCollection args)
		{
			string track = args["Track"] ?? string.Empty;
			if (script == "GetTime.php")
			{
				string time = args["Time"] ?? string.Empty;
				float value;
				if (args["Hash"] != Md5(time + Salt) || !float.TryParse(time, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
					return null;
				float best;
				if (!times.TryGetValue(track, out best) || value < best)
					times[track] = value;
				return times[track].ToString(CultureInfo.InvariantCulture);
			}
			if (args["Hash"] != Md5(track + Salt))
				return null;
			List<int> list;
			if (!ratings.TryGetValue(track, out list))
				ratings[track] = list = new List<int>();
			if (script == "SetRating.php")
			{
				int rating;
				if (!int.TryParse(args["Rating"], NumberStyles.Integer, CultureInfo.InvariantCulture, out rating))
					return null;
				list.Add(rating);
			}
			float sum = 0f;
			foreach (int each in list)
				sum += each;
			return (list.Count == 0 ? 0f : sum / list.Count).ToString(CultureInfo.InvariantCulture);
		}

		static string Md5 (string text)
		{
			return System.Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
		}
	}
}
