// Stand-in for the game's server (a plain stand-in): an HttpListener on 127.0.0.1 that keeps accounts,
// saves and scores in memory, reads campaigns, images, catalogues and codes from a seed folder at request
// time, and answers with the ServerCodes numbers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

public class GameServer
{
	// Same order as the game's ServerCodes.cs (kept here so this program stands alone).
	enum REGISTER_CODE { GENERIC_ERROR, INCORRECT_PARAMETERS, USERNAME_OR_EMAIL_TAKEN, ACCOUNT_FOUND_INCORRECT_PASSWORD, ACCOUNT_FOUND, ACCOUNT_CREATED }
	enum RETRIEVE_DATA_CODE { GENERIC_ERROR, INCORRECT_PARAMETERS, ACCOUNT_NOT_FOUND, DATA, NO_DATA }
	enum SUBMIT_DATA_CODE { GENERIC_ERROR, INCORRECT_PARAMETERS, ACCOUNT_NOT_FOUND, SUCCESS, FAILURE, EMPTY_DATA, TOO_LONG_DATA }

	class Account
	{
		public string nickname, email, password, main, campaign;
	}

	class Score
	{
		public string player, correct, wrong;
		public long campaign, score, time;
	}

	const int MAX_DATA_LENGTH = 1000000;
	static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	readonly string seedFolder;
	readonly object gate = new object();
	readonly List<Account> accounts = new List<Account>();
	readonly List<Score> scores = new List<Score>();
	HttpListener listener;

	public GameServer(string seedFolder)
	{
		this.seedFolder = seedFolder;
	}

	public static void Main(string[] args)
	{
		int port = int.Parse(args[0]);
		GameServer server = new GameServer(args.Length > 1 ? args[1] : null);
		server.Start(port);
		Console.WriteLine("Game server stand-in listening on http://127.0.0.1:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start(int port)
	{
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		HttpListener own = listener;
		Thread thread = new Thread(() => Listen(own));
		thread.IsBackground = true;
		thread.Start();
	}

	public void Stop()
	{
		if (listener == null)
			return;
		listener.Close();
		listener = null;
	}

	void Listen(HttpListener own)
	{
		while (own.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = own.GetContext();
			}
			catch (Exception)
			{
				return; // stopped
			}
			Task.Run(() => Serve(context));
		}
	}

	// One answer: HTTP status, content type, body, and what the log line shows as the result.
	class Answer
	{
		public int status = 200;
		public string type = "text/plain; charset=utf-8", result;
		public byte[] body;
	}

	static Answer Text(string text, string result)
	{
		return new Answer { body = Encoding.UTF8.GetBytes(text), result = result };
	}

	static Answer Json(JsonNode node, string result)
	{
		return new Answer { type = "application/json; charset=utf-8", body = Encoding.UTF8.GetBytes(node.ToJsonString(jsonOptions)), result = result };
	}

	static Answer Code<T>(T code) where T : Enum
	{
		return Text(Convert.ToInt32(code).ToString(), Convert.ToInt32(code) + " " + code);
	}

	static Answer Status(int status, string text)
	{
		return new Answer { status = status, body = Encoding.UTF8.GetBytes(text), result = status.ToString() };
	}

	void Serve(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
		Answer answer;
		try
		{
			answer = Route(request, path);
		}
		catch (Exception e)
		{
			answer = Status(500, e.Message);
		}
		Console.WriteLine(request.HttpMethod + " " + path + " -> " + answer.result);
		try
		{
			HttpListenerResponse response = context.Response;
			response.StatusCode = answer.status;
			response.ContentType = answer.type;
			response.ContentLength64 = answer.body.Length;
			response.OutputStream.Write(answer.body, 0, answer.body.Length);
			response.Close();
		}
		catch (Exception)
		{
			// the caller went away
		}
	}

	Answer Route(HttpListenerRequest request, string path)
	{
		if (request.HttpMethod == "POST")
		{
			Dictionary<string, string> form = ReadForm(request);
			switch (path)
			{
				case "/register": return Register(form);
				case "/retrieve": return Retrieve(form);
				case "/submit": return Submit(form);
				case "/score": return AddScore(form);
				case "/code": return CheckCode(form);
			}
		}
		else if (request.HttpMethod == "GET")
		{
			string[] parts = path.Trim('/').Split('/');
			if (path == "/leaderboard")
				return Leaderboard(request.QueryString["player"], request.QueryString["campaign"]);
			if (path == "/campaigns")
				return Campaigns(request);
			if (path == "/catalogues/version")
				return CatalogueVersion(request.QueryString["campaign"]);
			if (parts.Length == 2 && parts[0] == "images")
				return FileAnswer(SeedFile("images", parts[1]), false);
			if (parts.Length == 3 && parts[0] == "catalogues" && IsInteger(parts[1]))
				return FileAnswer(SeedFile("catalogues", parts[1], parts[2] + ".txt"), true);
		}
		return Status(404, "Not found");
	}

	static Dictionary<string, string> ReadForm(HttpListenerRequest request)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		string body;
		using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			body = reader.ReadToEnd();
		foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int equals = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals));
			form[key] = equals < 0 ? "" : WebUtility.UrlDecode(pair.Substring(equals + 1));
		}
		return form;
	}

	static string Field(Dictionary<string, string> form, string key)
	{
		string value;
		return form.TryGetValue(key, out value) ? value : null;
	}

	static bool IsInteger(string text)
	{
		long value;
		return long.TryParse(text, out value);
	}

	static bool SameName(string a, string b)
	{
		return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	}

	Account FindAccount(string nickname, string email)
	{
		return accounts.FirstOrDefault(a => SameName(a.nickname, nickname) && SameName(a.email, email));
	}

	Answer Register(Dictionary<string, string> form)
	{
		string nickname = Field(form, "nickname"), email = Field(form, "email"), password = Field(form, "password");
		if (string.IsNullOrEmpty(nickname) || string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
			return Code(REGISTER_CODE.INCORRECT_PARAMETERS);
		lock (gate)
		{
			Account account = FindAccount(nickname, email);
			if (account != null)
				return Code(account.password == password ? REGISTER_CODE.ACCOUNT_FOUND : REGISTER_CODE.ACCOUNT_FOUND_INCORRECT_PASSWORD);
			if (accounts.Any(a => SameName(a.nickname, nickname) || SameName(a.email, email)))
				return Code(REGISTER_CODE.USERNAME_OR_EMAIL_TAKEN);
			accounts.Add(new Account { nickname = nickname, email = email, password = password });
			return Code(REGISTER_CODE.ACCOUNT_CREATED);
		}
	}

	Answer Retrieve(Dictionary<string, string> form)
	{
		string nickname = Field(form, "nickname"), email = Field(form, "email"), password = Field(form, "password");
		RETRIEVE_DATA_CODE code;
		string main = "", campaign = "";
		lock (gate)
		{
			Account account = FindAccount(nickname, email);
			if (nickname == null || email == null || password == null)
				code = RETRIEVE_DATA_CODE.INCORRECT_PARAMETERS;
			else if (account == null || account.password != password)
				code = RETRIEVE_DATA_CODE.ACCOUNT_NOT_FOUND;
			else if (account.main == null && account.campaign == null)
				code = RETRIEVE_DATA_CODE.NO_DATA;
			else
			{
				code = RETRIEVE_DATA_CODE.DATA;
				main = account.main ?? "";
				campaign = account.campaign ?? "";
			}
		}
		JsonObject json = new JsonObject { ["code"] = (int)code, ["main"] = main, ["campaign"] = campaign };
		return Json(json, (int)code + " " + code);
	}

	Answer Submit(Dictionary<string, string> form)
	{
		string nickname = Field(form, "nickname"), email = Field(form, "email"), file = Field(form, "file"), data = Field(form, "data");
		if (nickname == null || email == null || (file != "0" && file != "1"))
			return Code(SUBMIT_DATA_CODE.INCORRECT_PARAMETERS);
		lock (gate)
		{
			Account account = FindAccount(nickname, email);
			if (account == null)
				return Code(SUBMIT_DATA_CODE.ACCOUNT_NOT_FOUND);
			if (string.IsNullOrEmpty(data))
				return Code(SUBMIT_DATA_CODE.EMPTY_DATA);
			if (data.Length > MAX_DATA_LENGTH)
				return Code(SUBMIT_DATA_CODE.TOO_LONG_DATA);
			try
			{
				Convert.FromBase64String(data);
			}
			catch (FormatException)
			{
				return Code(SUBMIT_DATA_CODE.FAILURE);
			}
			if (file == "0")
				account.main = data;
			else
				account.campaign = data;
			return Code(SUBMIT_DATA_CODE.SUCCESS);
		}
	}

	Answer AddScore(Dictionary<string, string> form)
	{
		long campaign, score, time;
		string player = Field(form, "player");
		if (string.IsNullOrEmpty(player) || !long.TryParse(Field(form, "campaign"), out campaign)
			|| !long.TryParse(Field(form, "score"), out score) || !long.TryParse(Field(form, "time"), out time))
			return Code(SUBMIT_DATA_CODE.INCORRECT_PARAMETERS);
		lock (gate)
			scores.Add(new Score { player = player, campaign = campaign, score = score, time = time, correct = Field(form, "correct"), wrong = Field(form, "wrong") });
		return Code(SUBMIT_DATA_CODE.SUCCESS);
	}

	Answer Leaderboard(string player, string campaignText)
	{
		long campaign;
		bool known = long.TryParse(campaignText, out campaign);
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		string[] periods = { "day", "week", "alltime" };
		long[] since = { now - 86400, now - 7 * 86400, long.MinValue };
		JsonObject json = new JsonObject(), yours = new JsonObject();
		lock (gate)
		{
			for (int p = 0; p < periods.Length; p++)
			{
				// each player's best single score in the period (the earliest one on a tie), best first
				List<Score> ranking = scores.Where(s => known && s.campaign == campaign && s.time >= since[p])
					.GroupBy(s => s.player)
					.Select(g => g.OrderByDescending(s => s.score).ThenBy(s => s.time).First())
					.OrderByDescending(s => s.score).ThenBy(s => s.time).ToList();
				JsonObject list = new JsonObject();
				for (int i = 0; i < ranking.Count && i < 10; i++)
					list[(i + 1).ToString()] = new JsonObject { ["playerid"] = ranking[i].player, ["bestscore"] = ranking[i].score };
				json[periods[p]] = list;
				int index = ranking.FindIndex(s => s.player == player);
				yours[periods[p]] = new JsonObject { ["rank"] = index + 1, ["bestscore"] = index < 0 ? 0 : ranking[index].score };
			}
		}
		json["yours"] = yours;
		return Json(json, "200");
	}

	string SeedFile(params string[] parts)
	{
		if (seedFolder == null || parts.Any(part => part.Length == 0 || part == ".." || part != Path.GetFileName(part)))
			return null;
		string path = Path.Combine(new[] { seedFolder }.Concat(parts).ToArray());
		return File.Exists(path) ? path : null;
	}

	static Answer FileAnswer(string path, bool text)
	{
		if (path == null)
			return Status(404, "Not found");
		Answer answer = new Answer { body = File.ReadAllBytes(path), result = "200" };
		if (!text)
		{
			string extension = Path.GetExtension(path).ToLowerInvariant();
			answer.type = extension == ".png" ? "image/png" : extension == ".jpg" || extension == ".jpeg" ? "image/jpeg" : "application/octet-stream";
		}
		return answer;
	}

	Answer Campaigns(HttpListenerRequest request)
	{
		string path = SeedFile("campaigns.json");
		JsonArray campaigns = path == null ? new JsonArray() : JsonNode.Parse(File.ReadAllText(path)).AsArray();
		string images = request.Url.GetLeftPart(UriPartial.Authority) + "/images/";
		foreach (JsonNode campaign in campaigns)
		{
			if (campaign is JsonObject entry && entry["image_campaign"] != null)
				entry["image_campaign"] = images + Uri.EscapeDataString(entry["image_campaign"].ToString());
		}
		return Json(campaigns, "200");
	}

	Answer CatalogueVersion(string campaign)
	{
		string path = IsInteger(campaign) ? SeedFile("catalogues", campaign, "version.txt") : null;
		string text = path == null ? "0" : File.ReadAllText(path).Trim();
		return Text(IsInteger(text) ? text : "0", "200");
	}

	Answer CheckCode(Dictionary<string, string> form)
	{
		string code = (Field(form, "code") ?? "").Trim();
		string path = SeedFile("codes.txt");
		bool found = code.Length > 0 && path != null && File.ReadAllLines(path).Any(line => line.Trim().Length > 0 && line.Trim() == code);
		return Text(found ? "1" : "0", found ? "1" : "0");
	}
}
