// Stand-in for the game's web server (a PHP/MySQL score service, not rebuilt): plain HTTP, data in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public class ScoreServer
{
	// The game sends an MD5 hash with some requests; this stand-in does not check it.
	HttpListener listener;
	Dictionary<string, float[]> scores = new Dictionary<string, float[]>(); // name -> time100, time200, time500, maxSpeed, won, lost, RaceCount
	Dictionary<string, int> names = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase); // the game checks the name in lower case
	Dictionary<int, int> money = new Dictionary<int, int>();
	int lastId;

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8099;
		new ScoreServer().Start(port);
		Console.WriteLine("ScoreServer on http://127.0.0.1:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start(int port)
	{
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext c;
			try { c = listener.GetContext(); } catch { return; }
			try
			{
				string answer = Answer(c.Request.Url.AbsolutePath, c.Request.QueryString);
				if (answer == null)
					c.Response.StatusCode = 404;
				byte[] body = Encoding.UTF8.GetBytes(answer ?? "");
				c.Response.ContentType = "text/plain";
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
			catch { } // a client that hung up
		}
	}

	static float F(string s)
	{
		float f;
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0;
	}

	string Answer(string path, System.Collections.Specialized.NameValueCollection q)
	{
		string name = q["name"] ?? "";
		int.TryParse(q["id"], out int id);
		switch (path)
		{
			case "/addscore":
				float[] s = { F(q["time100"]), F(q["time200"]), F(q["time500"]), F(q["maxSpeed"]), F(q["won"]), F(q["lost"]), F(q["RaceCount"]) };
				float[] old;
				if (scores.TryGetValue(name, out old))
				{
					// 0 means no time; the lower time and the higher speed are the best
					for (int i = 0; i < 3; i++)
						if (s[i] == 0 || (old[i] != 0 && old[i] < s[i])) s[i] = old[i];
					s[3] = Math.Max(s[3], old[3]);
				}
				scores[name] = s;
				return "";
			case "/highscores":
				int t = q["index"] == "1" ? 1 : 0; // 0: 0-100 km/h, 1: 100-200 km/h
				return string.Join("?", scores.Where(e => e.Value[t] > 0).OrderBy(e => e.Value[t])
					.Select(e => e.Key + "?" + e.Value[t].ToString(CultureInfo.InvariantCulture)));
			case "/checkname":
				return names.ContainsKey(name) ? name : "";
			case "/addname":
				names[name] = ++lastId;
				return lastId.ToString();
			case "/playerdata":
				// Index 2 posts the player's room: nothing asks for it back
				if (q["Index"] == "3")
					money[id] = money.GetValueOrDefault(id) + (int)F(q["money"]);
				else if (q["Index"] == "4" && money.Remove(id, out int m))
					return m.ToString();
				return "";
			case "/interior":
				// an asset bundle as the engine stand-in reads it: one asset name a line
				return "interior" + q["car"];
		}
		return null;
	}
}
