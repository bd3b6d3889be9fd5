// Stand-in for the game's web server, on 127.0.0.1 only. It answers what the game asks for:
//   GET /api/?cfg=...                      the config (data/config.json, with "time" set to now)
//   GET /api/cs.php?q=BASE64(json)         the support-reward exchange; rewards for a player are in
//                                          data/cs/<csid>.json as [["gold",N],["item1",N],...] and are
//                                          handed out once
//   GET /spreadsheets/d/KEY/export?...&gid=GID   the CSV export of a sheet: data/sheets/KEY_GID.csv
//   GET /banners/NAME                      a banner image file: data/banners/NAME
// Usage: Server [PORT] [DATA_DIR]; else $GAME_SERVER_PORT, $GAME_SERVER_DATA; else 8180 and the
// data folder beside the program.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
	public static class Program
	{
		// Answers of the reward exchange, as the game reads them.
		private const int GAME_ID_NOT_FOUND = 999;
		private const int GET_NEW_USER_ID = 100;
		private const int REWARD_ITEM_EXIST = 200;
		private const int REWARD_ITEM_NOT_EXIST = 404;

		private static string mData;

		public static int Main(string[] args)
		{
			string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			if (string.IsNullOrEmpty(port)) port = "8180";
			mData = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
			if (string.IsNullOrEmpty(mData)) mData = Path.Combine(AppContext.BaseDirectory, "data");
			mData = Path.GetFullPath(mData);

			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(port) + "/");
			listener.Start();
			Console.WriteLine("listening on http://127.0.0.1:" + port + "/ data " + mData);

			while (true)
			{
				HttpListenerContext ctx = listener.GetContext();
				try
				{
					Handle(ctx);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(ctx.Request.RawUrl + ": " + e.Message);
					Answer(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
				}
			}
		}

		private static void Handle(HttpListenerContext ctx)
		{
			string raw = ctx.Request.RawUrl;
			int q = raw.IndexOf('?');
			string path = q < 0 ? raw : raw.Substring(0, q);
			string query = q < 0 ? "" : raw.Substring(q + 1);
			Console.WriteLine(ctx.Request.HttpMethod + " " + raw);

			string[] parts = path.Trim('/').Split('/');
			if ((path == "/api/" || path == "/api") && Param(query, "cfg") != null)
			{
				Config(ctx);
			}
			else if (path == "/api/cs.php")
			{
				Reward(ctx, Param(query, "q"));
			}
			else if (parts.Length == 4 && parts[0] == "spreadsheets" && parts[1] == "d" && parts[3] == "export")
			{
				SendFile(ctx, "sheets", Uri.UnescapeDataString(parts[2]) + "_" + Param(query, "gid") + ".csv", "text/csv");
			}
			else if (parts.Length == 2 && parts[0] == "banners")
			{
				SendFile(ctx, "banners", Uri.UnescapeDataString(parts[1]), "image/png");
			}
			else
			{
				Answer(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
			}
		}

		/// <summary> The config file as it is, with the server's time in seconds. </summary>
		private static void Config(HttpListenerContext ctx)
		{
			string file = Path.Combine(mData, "config.json");
			if (File.Exists(file) == false)
			{
				Answer(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("no config"));
				return;
			}
			JsonNode cfg = JsonNode.Parse(File.ReadAllText(file));
			cfg["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			Answer(ctx, 200, "application/json", Encoding.UTF8.GetBytes(cfg.ToJsonString()));
		}

		/// <summary>
		/// The request is Base64 of {"gid":..,"csid":..}; the answer is Base64 of {"result":..} with
		/// "csid" for a new player and "items" when rewards are handed out.
		/// </summary>
		private static void Reward(HttpListenerContext ctx, string q)
		{
			JsonNode req;
			try
			{
				req = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(q ?? "")));
			}
			catch (Exception e) when (e is FormatException || e is JsonException)
			{
				Answer(ctx, 400, "text/plain", Encoding.UTF8.GetBytes("bad request"));
				return;
			}

			string gid = (string)req?["gid"];
			string csid = (string)req?["csid"];
			string dir = Path.Combine(mData, "cs");
			var res = new JsonObject();

			if (string.IsNullOrEmpty(gid))
			{
				res["result"] = GAME_ID_NOT_FOUND;
			}
			else if (string.IsNullOrEmpty(csid))
			{
				csid = Guid.NewGuid().ToString("N");
				Directory.CreateDirectory(dir);
				File.WriteAllText(Path.Combine(dir, csid + ".json"), "[]");
				res["result"] = GET_NEW_USER_ID;
				res["csid"] = csid;
			}
			else if (Path.GetFileName(csid) != csid || File.Exists(Path.Combine(dir, csid + ".json")) == false)
			{
				res["result"] = GAME_ID_NOT_FOUND;
			}
			else
			{
				string file = Path.Combine(dir, csid + ".json");
				string text = File.ReadAllText(file);
				JsonArray items = string.IsNullOrWhiteSpace(text) ? new JsonArray() : JsonNode.Parse(text).AsArray();
				if (items.Count == 0)
				{
					res["result"] = REWARD_ITEM_NOT_EXIST;
				}
				else
				{
					File.WriteAllText(file, "[]");
					res["result"] = REWARD_ITEM_EXIST;
					res["items"] = items;
				}
			}

			Console.WriteLine("  cs " + res.ToJsonString());
			Answer(ctx, 200, "text/plain", Encoding.ASCII.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(res.ToJsonString()))));
		}

		private static void SendFile(HttpListenerContext ctx, string folder, string name, string type)
		{
			string file = Path.Combine(mData, folder, name);
			if (name.Length == 0 || Path.GetFileName(name) != name || File.Exists(file) == false)
			{
				Answer(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
				return;
			}
			Answer(ctx, 200, type, File.ReadAllBytes(file));
		}

		/// <summary> A query value as the game wrote it: %XX decoded, '+' kept (it is part of Base64). </summary>
		private static string Param(string query, string name)
		{
			foreach (string pair in query.Split('&'))
			{
				int eq = pair.IndexOf('=');
				string key = eq < 0 ? pair : pair.Substring(0, eq);
				if (key == name) return eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
			}
			return null;
		}

		private static void Answer(HttpListenerContext ctx, int status, string type, byte[] body)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
	}
}
