// Stand-in for the lobby server (gameservers.txt, forum/GameLogin.php, blab.php, aroom.php, logout.php) that GUIQuabetix speaks to.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;

namespace Servers
{
	static class Lobby
	{
		static Dictionary<string, string> accounts = new Dictionary<string, string>();
		// Who is in the room: id -> "status#name"; id 1 is the game's own "checking#quabeTix" probe.
		static SortedDictionary<int, string> online = new SortedDictionary<int, string>();
		// The room's lines, "time*status#name*text"; ids keep growing over restarts, as the game keeps its last one.
		static List<KeyValuePair<int, string>> lines = new List<KeyValuePair<int, string>>();
		static int lastLine;
		static int lastUser = 1;

		public static void Clear ()
		{
			accounts.Clear();
			online.Clear();
			lines.Clear();
		}

		public static string Answer (string script, NameValueCollection args)
		{
			switch (script)
			{
				// Master server, NAT facilitator, proxy and connection tester: address and port lines.
				case "gameservers.txt":
					return "127.0.0.1\n23466\n127.0.0.1\n50005\n127.0.0.1\n10746\n127.0.0.1\n10737";
				// A name with a password signs up; later the same password is needed.
				case "GameLogin.php":
					string name = args["req_username"] ?? string.Empty, password = args["req_password"] ?? string.Empty;
					string known;
					if (name.Length == 0 || password.Length == 0 || (accounts.TryGetValue(name, out known) && known != password))
						return "NOT AUTHORIZED";
					accounts[name] = password;
					return "AUTHORIZED";
				// The room's page: the game reads the new user's id from its eighth line.
				case "blab.php":
					lastUser++;
					return "<html>\n<head>\n<title>Room</title>\n<script type=\"text/javascript\">\nvar ajx_last=0;\nvar ajx_zone=0;\nvar ajx_user=0;\najx_user=parseInt('"
						+ lastUser + "');\n</script>\n</head>\n<body></body>\n</html>\n";
				case "logout.php":
					online.Remove(Number(args["name"]));
					return string.Empty;
				case "aroom.php":
					return Room(args);
			}
			return null;
		}

		// A poster is in the room under its name and status; a line it posts goes to everyone.
		// Answer: "last line id^lines after ajx_last^who is in the room", lines and people split by '|'.
		static string Room (NameValueCollection args)
		{
			string who = Clean(args["ajx_name"]);
			online[Number(args["ajx_user"])] = who;
			string text = args["ajx_line"];
			if (!string.IsNullOrEmpty(text))
				lines.Add(new KeyValuePair<int, string>(++lastLine, DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture) + "*" + who + "*" + Clean(text)));
			int since = Number(args["ajx_last"]);
			List<string> news = new List<string>();
			foreach (KeyValuePair<int, string> line in lines)
				if (line.Key > since)
					news.Add(line.Value);
			List<string> people = new List<string>();
			foreach (KeyValuePair<int, string> user in online)
				people.Add(user.Value + "*" + user.Key);
			return lastLine + "^" + string.Join("|", news) + "^" + string.Join("|", people);
		}

		// The answer's separators cannot stand in a name or a line.
		static string Clean (string text)
		{
			return (text ?? string.Empty).Replace('^', ' ').Replace('|', ' ').Replace('*', ' ');
		}

		static int Number (string text)
		{
			int number;
			int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
			return number;
		}
	}
}
