// Stand-in for the game's web server: the paths that src/ requests (version check, event checks, time,
// nickname, ranking, cloud save/load, mail box, coupons, purchase verification), each answering in the
// format its caller parses, computed from what it is sent and what it keeps in a JSON data file.
// Start: dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:5080
// Settings (command line --Name value, or environment): DataFile (default gameserver-data.json in the
// current directory), GameVersion (default: csStringUtill.CURRENT_GAME_VERSION read from src/csStringUtill.cs),
// RankDays (length of a ranking period, default 7), EventHero (the hero key written as the event hero when the data
// file names none, default Hero_65; its event runs from that day for RankDays days).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class GameServerApp
{
	public static void Main(string[] args)
	{
		Build(args).Run();
	}

	// Test hook: while true, purchase verification registers the orders it is sent; else it refuses every order.
	// Only a test's own code sets it (no setting or data file does).
	public static bool TestVerifies;

	// For tests: starts the server in-process (url e.g. http://127.0.0.1:5099); stop it with StopAsync/DisposeAsync.
	public static WebApplication Start(string url, string dataFile, string gameVersion = null)
	{
		var args = new List<string> { "--urls", url, "--DataFile", dataFile };
		if (gameVersion != null) { args.Add("--GameVersion"); args.Add(gameVersion); }
		WebApplication app = Build(args.ToArray());
		app.StartAsync().GetAwaiter().GetResult();
		return app;
	}

	static WebApplication Build(string[] args)
	{
		WebApplication app = WebApplication.CreateBuilder(args).Build();
		var server = new Server(app.Configuration["DataFile"] ?? "gameserver-data.json",
			app.Configuration["GameVersion"] ?? GameVersionFromSource(), int.Parse(app.Configuration["RankDays"] ?? "7"), app.Configuration["EventHero"] ?? "Hero_65");
		app.Run(server.Handle);
		return app;
	}

	static string GameVersionFromSource()
	{
		using Stream s = typeof(GameServerApp).Assembly.GetManifestResourceStream("csStringUtill.cs");
		Match m = s == null ? Match.Empty : Regex.Match(new StreamReader(s).ReadToEnd(), @"CURRENT_GAME_VERSION\s*=\s*""?([^"";\s]+)");
		if (!m.Success) throw new InvalidOperationException("src/csStringUtill.cs has no CURRENT_GAME_VERSION: set GameVersion");
		return m.Groups[1].Value;
	}
}

// What the server keeps (the data file). Coupons, mails, target mails, the event hero (else a default is written)
// and events are added by hand; the rest is written by the requests.
class Data
{
	public EventHero EventHero;                              // CheckEventHero.php; none: the default is written
	public List<string> Events = new();                      // CheckGameEvent.php, e.g. "EVENT_CHRISTMAS"
	public Dictionary<string, string> Nicks = new();         // uid -> nickname
	public Dictionary<string, CloudSave> Saves = new();      // uid -> last cloud save
	public string RankEnd, PastRankEnd;                      // end of the current / last closed period, yyyy-MM-dd
	public Dictionary<string, Dictionary<string, RankResult>> Results = new();  // "M"/"C" -> uid -> best result
	public Dictionary<string, Dictionary<string, PastRank>> PastRanks = new();  // last closed period
	public List<Coupon> Coupons = new();
	public List<Coupon> TargetMails = new();                 // CheckTargetMail.php (restores), given once
	public List<Mail> Mails = new();                         // uid empty: for everyone
	public Dictionary<string, Order> Orders = new();         // verified purchases by order id
}
class EventHero { public string Begin, End, HeroKey; }
class CloudSave { public string Data; public int Version; }
class RankResult { public int Floor, Time; }
class PastRank { public int Rank; public string Percentage; }
class Coupon { public string Number, Type, RewardType, RewardDesc, RewardValue, Expires, TargetUser; public bool Used; }
class Mail { public int Pid; public string Uid, Title, Message, Item, Desc, Count; }
class Order { public string ProductId, User; }

class Server
{
	static readonly JsonSerializerOptions Opt = new() { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
		PropertyNamingPolicy = JsonNamingPolicy.CamelCase, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
	readonly string mFile, mVersion, mEventHero;
	readonly int mRankDays;
	readonly object mLock = new();

	public Server(string _file, string _version, int _rankDays, string _eventHero)
	{
		mFile = _file; mVersion = _version; mRankDays = _rankDays; mEventHero = _eventHero;
	}

	public async Task Handle(HttpContext ctx)
	{
		var f = new Dictionary<string, string>();
		foreach (var q in ctx.Request.Query) f[q.Key] = q.Value.ToString();
		if (ctx.Request.HasFormContentType)
			foreach (var p in await ctx.Request.ReadFormAsync()) f[p.Key] = p.Value.ToString();
		string[] seg = ctx.Request.Path.Value.Trim('/').Split('/');
		string name = seg.Length < 2 || seg[^1].EndsWith(".php") ? seg[^1] : seg[^2] + "/" + seg[^1];
		string body;
		lock (mLock)
		{
			string before = File.Exists(mFile) ? File.ReadAllText(mFile) : "";
			Data d = before == "" ? new Data() : JsonSerializer.Deserialize<Data>(before, Opt);
			body = Answer(name, f, d);
			string after = JsonSerializer.Serialize(d, Opt);
			if (body != null && after != before) File.WriteAllText(mFile, after);
		}
		if (body == null) { ctx.Response.StatusCode = 404; return; }
		ctx.Response.ContentType = body.StartsWith("<") ? "text/xml; charset=utf-8" : "text/plain; charset=utf-8";
		await ctx.Response.WriteAsync(body);
	}

	string Answer(string name, Dictionary<string, string> f, Data d)
	{
		string uid, nick, gb;
		switch (name)
		{
		case "CheckEventHero.php":
			// The game reads a hero key at every start (event popup, gacha): one is always named.
			d.EventHero ??= new EventHero { Begin = DateTime.Today.ToString("yyyy-MM-dd"), End = DateTime.Today.AddDays(mRankDays).ToString("yyyy-MM-dd"), HeroKey = mEventHero };
			return Xml("begin", d.EventHero.Begin, "end", d.EventHero.End, "heroKey", d.EventHero.HeroKey);
		case "CheckGameEvent.php":
			return Xml(d.Events.SelectMany(e => new[] { "event", e }).ToArray());
		case "checkusertime.php":
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
		case "VersionCheckAndroid.php":
		{
			// The day only: the intro resets the daily counters when it differs from the saved one and parses its third field as the day.
			string v = Get(f, "version"), now = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			if (v == "") return Xml("error", "2", "text", Uri.EscapeDataString("버전 정보가 없습니다."), "time", now);
			if (CompareVersion(v, mVersion) < 0)
				return Xml("error", "1", "text", Uri.EscapeDataString("새 버전(" + mVersion + ")이 나왔습니다. 업데이트해 주세요."), "time", now);
			return Xml("error", "0", "text", "", "time", now);
		}
		case "user/nickGet":
			uid = Get(f, "userId");
			if (uid == "") return Json("status", "-2");
			if (!d.Nicks.TryGetValue(uid, out nick)) return Json("status", "-1");
			return JsonSerializer.Serialize(new Dictionary<string, object> { ["status"] = "1", ["userNick"] = new Dictionary<string, string> { ["USER_NICK"] = nick } });
		case "user/nickCheck":
			nick = Get(f, "userNick");
			if (nick == "") return Json("status", "-2", "message", "닉네임을 입력해 주세요.");
			if (d.Nicks.ContainsValue(nick)) return Json("status", "-1", "message", "이미 사용 중인 닉네임입니다.");
			return Json("status", "1", "message", "사용 가능한 닉네임입니다.");
		case "user/nick":
			uid = Get(f, "userId"); nick = Get(f, "userNick");
			if (uid == "" || nick == "") return Json("status", "-2", "message", "사용자 코드와 닉네임이 필요합니다.");
			if (d.Nicks.Any(p => p.Value == nick && p.Key != uid)) return Json("status", "-1", "message", "이미 사용 중인 닉네임입니다.");
			d.Nicks[uid] = nick;
			return Json("status", "1", "message", "닉네임이 등록되었습니다.");
		case "rank/userResult":
			uid = Get(f, "userId"); gb = Get(f, "rankGb");
			if (uid == "" || (gb != "M" && gb != "C") || !int.TryParse(Get(f, "rankFloor"), out int floor) || !int.TryParse(Get(f, "rankTime"), out int time))
				return Json("status", "-1");
			RollRank(d);
			if (!d.Results.TryGetValue(gb, out var board)) d.Results[gb] = board = new();
			if (!board.TryGetValue(uid, out var old) || floor > old.Floor || floor == old.Floor && time < old.Time)
				board[uid] = new RankResult { Floor = floor, Time = time };
			return Json("status", "1");
		case "rank/rankInfo":
			RollRank(d);
			return Json("RANK_END", d.RankEnd, "RANK_REWARD_APPLICATION_YN", d.PastRankEnd != null ? "Y" : "N",
				"NEXT_RANK_REMAINING_TIME", ((int)(Day(d.RankEnd) - DateTime.Now).TotalSeconds).ToString());
		case "rank/checkRank":
		{
			uid = Get(f, "userId");
			if (uid == "") return Json("status", "-1");
			RollRank(d);
			var list = Ordered(d, Get(f, "rankGb"));
			int i = list.FindIndex(p => p.Key == uid);
			if (i < 0) return Json("status", "2");
			return Json("status", "1", "RANK", (i + 1).ToString(), "RANK_FLOOR", list[i].Value.Floor.ToString(),
				"RANK_TIME", list[i].Value.Time.ToString(), "PERSENTAGE", Percent(i + 1, list.Count));
		}
		case "rank/totalCheck":
			RollRank(d);
			return JsonSerializer.Serialize(Ordered(d, Get(f, "rankGb")).Take(5).Select((p, i) => new Dictionary<string, string> {
				["RANK"] = (i + 1).ToString(), ["USER_NICK"] = d.Nicks.GetValueOrDefault(p.Key, ""),
				["RANK_FLOOR"] = p.Value.Floor.ToString(), ["RANK_TIME"] = p.Value.Time.ToString() }));
		case "rank/pastRank":
		{
			uid = Get(f, "userId");
			RollRank(d);
			if (uid == "" || d.PastRankEnd == null) return Json("status", "-1");
			var o = new Dictionary<string, object> { ["status"] = "1" };
			foreach (string g in new[] { "M", "C" })
				o[g] = d.PastRanks.TryGetValue(g, out var b) && b.TryGetValue(uid, out var r)
					? new Dictionary<string, string> { ["RANK"] = r.Rank.ToString(), ["PERSENTAGE"] = r.Percentage } : new Dictionary<string, string>();
			return JsonSerializer.Serialize(o);
		}
		case "CloudSaveNew.php":
		{
			uid = Get(f, "uid");
			if (uid == "") return Xml("error", "2", "message", "사용자 코드가 없습니다.");
			d.Saves.TryGetValue(uid, out var s);
			if (s != null && Get(f, "data_version") != s.Version.ToString())
				return Xml("error", "1", "message", "다른 기기에서 같은 계정으로 저장한 데이터가 있습니다.");
			d.Saves[uid] = s = new CloudSave { Data = Get(f, "user_data"), Version = (s?.Version ?? 0) + 1 };
			return Xml("error", "0", "message", "저장되었습니다.", "version", s.Version.ToString());
		}
		case "CloudLoadNew.php":
		case "CloudLoad.php":
		{
			d.Saves.TryGetValue(Get(f, "uid"), out var s);
			return s == null ? Json("RESULT", "N", "DATA", "", "data_version", "0") : Json("RESULT", "Y", "DATA", s.Data, "data_version", s.Version.ToString());
		}
		case "LoadMailBoxNew.php":
			uid = Get(f, "uid");
			return JsonSerializer.Serialize(d.Mails.Where(m => string.IsNullOrEmpty(m.Uid) || m.Uid == uid).ToDictionary(m => "key_" + m.Pid, m => new Dictionary<string, string> {
				["pid"] = m.Pid.ToString(), ["title"] = m.Title ?? "", ["message"] = m.Message ?? "", ["item"] = m.Item ?? "", ["desc"] = m.Desc ?? "", ["count"] = m.Count ?? "" }));
		case "CheckCouponNew.php":
		{
			Coupon c = d.Coupons.Find(x => x.Number == Get(f, "coupon_number"));
			if (c == null) return Xml("error", "1", "text", "없는 쿠폰 번호입니다.");
			if (c.Used) return Xml("error", "2", "text", "이미 사용된 쿠폰입니다.");
			if (c.Expires != null && DateTime.Today > Day(c.Expires)) return Xml("error", "3", "text", "기간이 지난 쿠폰입니다.");
			return CouponXml(c);
		}
		case "ChangeCoupon.php":
		{
			Coupon c = d.Coupons.Find(x => x.Number == Get(f, "coupon_number"));
			if (c == null || c.Type == "ALL") return Xml("error", "1", "text", "없는 쿠폰 번호입니다.");
			c.Used = true;
			return Xml("error", "0", "text", "");
		}
		case "CheckTargetMail.php":
		{
			uid = Get(f, "target_user");
			Coupon c = d.TargetMails.Find(x => uid != "" && x.TargetUser == uid && !x.Used);
			if (c == null) return Xml("error", "1", "text", "복구할 항목이 없습니다.");
			c.Used = true;
			return CouponXml(c);
		}
		case "inapp_verification_regist.php":
		{
			string order = Get(f, "orderId"), product = Get(f, "productId");
			return Xml("error", Verify(d, order, product, Get(f, "purchaseToken"), Get(f, "usercode")), "productId", product, "orderId", order);
		}
		case "inapp_verification.php":
			return Json("error", Verify(d, Get(f, "orderid"), Get(f, "productid"), Get(f, "receipt"), Get(f, "uid")), "productid", Get(f, "productid"));
		}
		return null;
	}

	// 0: registered now; 1: refused (outside a test that allows it) or order, product or token missing; 2: order already registered.
	static string Verify(Data d, string _order, string _product, string _token, string _user)
	{
		if (!GameServerApp.TestVerifies || _order == "" || _product == "" || _token == "") return "1";
		if (d.Orders.ContainsKey(_order)) return "2";
		d.Orders[_order] = new Order { ProductId = _product, User = _user };
		return "0";
	}

	// Closes the ranking period once its end day is reached: the results become the past ranks.
	void RollRank(Data d)
	{
		d.RankEnd ??= DateTime.Today.AddDays(mRankDays).ToString("yyyy-MM-dd");
		if (DateTime.Now < Day(d.RankEnd)) return;
		d.PastRanks = new();
		foreach (string g in d.Results.Keys)
		{
			var list = Ordered(d, g);
			d.PastRanks[g] = list.Select((p, i) => (p.Key, new PastRank { Rank = i + 1, Percentage = Percent(i + 1, list.Count) })).ToDictionary();
		}
		d.Results.Clear();
		d.PastRankEnd = d.RankEnd;
		while (DateTime.Now >= Day(d.RankEnd)) d.RankEnd = Day(d.RankEnd).AddDays(mRankDays).ToString("yyyy-MM-dd");
	}

	// Higher floor first, then shorter time.
	static List<KeyValuePair<string, RankResult>> Ordered(Data d, string _gb)
	{
		return d.Results.GetValueOrDefault(_gb, new()).OrderByDescending(p => p.Value.Floor).ThenBy(p => p.Value.Time).ThenBy(p => p.Key, StringComparer.Ordinal).ToList();
	}

	static string Percent(int _rank, int _count) => (_rank * 100.0 / _count).ToString("0.##", CultureInfo.InvariantCulture);

	static DateTime Day(string _date) => DateTime.ParseExact(_date, "yyyy-MM-dd", CultureInfo.InvariantCulture);

	static string CouponXml(Coupon c) => Xml("error", "0", "text", "", "coupon_number", c.Number, "coupon_type", c.Type,
		"reward_type", c.RewardType, "reward_desc", c.RewardDesc, "reward_value", c.RewardValue);

	// Compares dotted versions part by part, numerically where both parts are numbers.
	static int CompareVersion(string a, string b)
	{
		string[] x = a.Split('.'), y = b.Split('.');
		for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
		{
			string p = i < x.Length ? x[i] : "0", q = i < y.Length ? y[i] : "0";
			int c = long.TryParse(p, out long n) && long.TryParse(q, out long m) ? n.CompareTo(m) : string.CompareOrdinal(p, q);
			if (c != 0) return c;
		}
		return 0;
	}

	static string Get(Dictionary<string, string> f, string _key) => f.GetValueOrDefault(_key, "");

	static string Json(params string[] kv)
	{
		var o = new Dictionary<string, string>();
		for (int i = 0; i < kv.Length; i += 2) o[kv[i]] = kv[i + 1];
		return JsonSerializer.Serialize(o);
	}

	static string Xml(params string[] kv)
	{
		string s = "<result>";
		for (int i = 0; i < kv.Length; i += 2) s += "<" + kv[i] + ">" + SecurityElement.Escape(kv[i + 1] ?? "") + "</" + kv[i] + ">";
		return s + "</result>";
	}
}
