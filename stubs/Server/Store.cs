// Stand-in for the app's REST server: the data it holds in memory (loaded from seed.json), the request wrapper and the helpers the routes share.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalvaZo.Server
{
	/// <summary>An application outcome that is refused: answered with HTTP 200, Status "Failed" and this message.</summary>
	public class Refuse : Exception
	{
		public Refuse(string message) : base(message) { }
	}

	public class Token
	{
		public string Id;
		public string UserId;
		public bool IsAdmin;
		public DateTime Issued;
		public DateTime Expires;
	}

	public class Store
	{
		/// <summary>The store last loaded, for tests that run the server in-process.</summary>
		public static Store Current { get; private set; }
		public readonly Dictionary<string, List<JObject>> Tables = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
		public readonly Dictionary<string, Token> Tokens = new Dictionary<string, Token>();
		public readonly Dictionary<string, byte[]> Uploads = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		public readonly DateTime Started = DateTime.UtcNow;
		public int DayShift;
		DateTime last;
		int counter;

		static readonly Regex DateText = new Regex(@"^(\d{4}-\d{2}-\d{2})((?:T\d{2}:\d{2}(?::\d{2}(?:\.\d+)?)?)?(?:Z|[+-]\d{2}:?\d{2})?)$");
		static readonly string[] StampKeys = { "UpdatedDate", "CreatedDate", "LastMessageDate", "CommentDate", "Date" };

		/// <summary>
		/// seed.json from the --seed argument, the CALVAZO_SEED variable, the output folder, the
		/// current folder or stubs/Server under it, in that order.
		/// </summary>
		public static string FindSeed(string[] args)
		{
			var i = Array.FindIndex(args, a => a == "--seed");
			var given = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("CALVAZO_SEED");
			if (!string.IsNullOrEmpty(given))
				return given;
			foreach (var p in new[] { Path.Combine(AppContext.BaseDirectory, "seed.json"), Path.Combine(Directory.GetCurrentDirectory(), "seed.json"),
				Path.Combine(Directory.GetCurrentDirectory(), "stubs", "Server", "seed.json") })
				if (File.Exists(p))
					return p;
			throw new FileNotFoundException("seed.json not found; pass --seed PATH or set CALVAZO_SEED");
		}

		/// <summary>
		/// Dates in the seed are written as if today were its "Anchor" day; every date is moved by
		/// the days between that anchor and today, so past, current and upcoming stay true.
		/// </summary>
		public static Store Load(string path)
		{
			var store = Current = new Store();
			JObject seed;
			using (var reader = new JsonTextReader(new StreamReader(path)) { DateParseHandling = DateParseHandling.None })
				seed = JObject.Load(reader);
			var anchor = DateTime.ParseExact((string)seed["Anchor"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
			store.DayShift = (DateTime.Now.Date - anchor).Days;
			foreach (var value in seed.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
			{
				var m = DateText.Match((string)value.Value);
				if (m.Success)
					value.Value = DateTime.ParseExact(m.Groups[1].Value, "yyyy-MM-dd", CultureInfo.InvariantCulture).AddDays(store.DayShift).ToString("yyyy-MM-dd") + m.Groups[2].Value;
			}
			foreach (var p in seed.Properties().Where(p => p.Value is JArray))
				store.Tables[p.Name] = ((JArray)p.Value).OfType<JObject>().ToList();
			// A stamp the shift pushed past this moment is brought back, so deltas start from it.
			var before = store.Started.AddMinutes(-1).ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
			foreach (var row in store.Tables.Values.SelectMany(t => t))
				foreach (var key in StampKeys)
					if (row[key] != null && ParseDate((string)row[key]) > store.Started)
						row[key] = before;
			foreach (var post in store.T("Posts"))
				store.AddPostFiles(post);
			return store;
		}

		public List<JObject> T(string name)
		{
			if (!Tables.TryGetValue(name, out var list))
				Tables[name] = list = new List<JObject>();
			return list;
		}

		public static string S(JObject o, string key)
		{
			var t = o?.GetValue(key, StringComparison.OrdinalIgnoreCase);
			return t == null || t.Type == JTokenType.Null ? null : t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
		}

		public static bool Same(string a, string b) => a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

		public JObject Find(string table, string key, string value) => value == null ? null : T(table).FirstOrDefault(r => S(r, key) == value);

		public JObject FindOr(string table, string key, string value, string what) => Find(table, key, value) ?? throw new Refuse(what + " not found");

		/// <summary>The current moment as a UTC stamp, strictly later than the one before.</summary>
		public string Stamp()
		{
			var now = DateTime.UtcNow;
			now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerMillisecond));
			if (now <= last)
				now = last.AddMilliseconds(1);
			last = now;
			return now.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
		}

		/// <summary>A stamp in whole seconds, for rows paged with the client's second-precision markers.</summary>
		public string StampSeconds()
		{
			var now = DateTime.UtcNow;
			var s = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, DateTimeKind.Utc);
			while (T("Participants").Any(r => ParseDate(S(r, "UpdatedDate")) == s))
				s = s.AddSeconds(1);
			return s.ToString("yyyy-MM-ddTHH:mm:ssZ");
		}

		public string NewId(string prefix) => prefix + "-" + (++counter).ToString(CultureInfo.InvariantCulture) + "-" + Convert.ToHexString(RandomNumberGenerator.GetBytes(3)).ToLowerInvariant();

		/// <summary>A date as UTC: ISO text (no zone means UTC, as the client's markers are) or .NET ticks.</summary>
		public static DateTime? ParseDate(string s)
		{
			if (string.IsNullOrWhiteSpace(s))
				return null;
			if (long.TryParse(s, out var ticks))
				return ticks > 0 ? new DateTime(ticks, DateTimeKind.Utc) : null;
			if (DateTime.TryParse(s.Trim().Replace(' ', '+'), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d))
				return d;
			return null;
		}

		public static DateTime RowDate(JObject r) => ParseDate(S(r, "UpdatedDate")) ?? ParseDate(S(r, "CreatedDate")) ?? ParseDate(S(r, "LastMessageDate")) ?? DateTime.MinValue;

		public void Bump(JObject row) => row["UpdatedDate"] = Stamp();

		/// <summary>Ids removed from a table after the given moment, for the rows the filter keeps.</summary>
		public List<string> DeletedSince(string table, DateTime? since, Func<JObject, bool> filter)
		{
			if (since == null)
				return new List<string>();
			return T("Deleted").Where(d => Same(S(d, "Table"), table) && ParseDate(S(d, "Date")) > since && filter(d)).Select(d => S(d, "Id")).ToList();
		}

		public void Delete(string table, JObject row)
		{
			T(table).Remove(row);
			T("Deleted").Add(new JObject { ["Table"] = table, ["Id"] = row["Id"], ["EventId"] = row["EventId"], ["EventFeatureId"] = row["EventFeatureId"], ["Date"] = Stamp() });
		}

		// ---- users, tokens and follows

		public JObject UserById(string id) => Find("Users", "Id", id) ?? Find("Administrators", "Id", id);

		public JObject UserByEmail(string table, string email) => email == null ? null : T(table).FirstOrDefault(u => Same(S(u, "Email"), email.Trim()));

		public Token Issue(string userId, bool admin, int minutes)
		{
			var t = new Token { Id = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)).Replace('+', '-').Replace('/', '_'), UserId = userId, IsAdmin = admin, Issued = DateTime.UtcNow };
			t.Expires = t.Issued.AddMinutes(minutes > 0 ? minutes : 60 * 24 * 14);
			Tokens[t.Id] = t;
			return t;
		}

		/// <summary>The Users row the app stores after a login, with the bearer token it is to send.</summary>
		public JObject LoginUser(JObject u, Token t)
		{
			var r = Pick(u, "Id", "FirstName", "FirstName1", "LastName", "LastName1", "Position", "Company", "Phone", "Email", "ImagePath",
				"TwitterUsername", "InstagramUrl", "LinkedUrl", "FacebookUrl", "WebsiteUrl", "ApplicationId");
			r["IsAdmin"] = t.IsAdmin;
			r["access_token"] = t.Id;
			r["token_type"] = "bearer";
			r[".expires"] = t.Expires.ToString("yyyy-MM-ddTHH:mm:ssZ");
			return r;
		}

		public static JObject Pick(JObject src, params string[] keys)
		{
			var r = new JObject();
			foreach (var k in keys)
				r[k] = src[k]?.DeepClone();
			return r;
		}

		public bool Follows(string who, string target) => who != null && T("Follows").Any(f => S(f, "UserId") == who && S(f, "FollowUserId") == target);

		public int Followers(string id) => T("Follows").Count(f => S(f, "FollowUserId") == id);

		public int Following(string id) => T("Follows").Count(f => S(f, "UserId") == id);

		/// <summary>Follow or unfollow; true when something changed.</summary>
		public bool SetFollow(string who, string target, bool follow)
		{
			if (who == target)
				throw new Refuse("You cannot follow yourself");
			var row = T("Follows").FirstOrDefault(f => S(f, "UserId") == who && S(f, "FollowUserId") == target);
			if (follow && row == null)
				T("Follows").Add(new JObject { ["UserId"] = who, ["FollowUserId"] = target, ["CreatedDate"] = Stamp() });
			else if (!follow && row != null)
				T("Follows").Remove(row);
			else
				return false;
			return true;
		}

		/// <summary>A person as the app's By model reads it, seen by "me".</summary>
		public JObject By(JObject u, JObject me)
		{
			var id = S(u, "Id");
			var r = Pick(u, "FirstName", "FirstName1", "LastName", "LastName1", "Position", "Position1", "Company", "Company1", "ImagePath");
			r.AddFirst(new JProperty("UserId", id));
			r["FollowCount"] = Followers(id);
			r["FollowingCount"] = Following(id);
			r["IsFollowing"] = Follows(S(me, "Id"), id);
			return r;
		}

		public JObject ByOf(string userId, JObject me)
		{
			var u = UserById(userId);
			return u == null ? new JObject { ["UserId"] = userId, ["FirstName"] = "Unknown", ["IsFollowing"] = false } : By(u, me);
		}

		public JObject Profile(JObject u)
		{
			var r = Pick(u, "FirstName", "FirstName1", "LastName", "LastName1", "Position", "Position1", "Company", "Company1", "Phone", "Email", "ImagePath",
				"TwitterUsername", "InstagramUrl", "LinkedUrl", "FacebookUrl", "WebsiteUrl", "GooglePlus", "PhoneNumber");
			r["ReceivePush"] = u["ReceivePush"]?.Type == JTokenType.Boolean ? (bool)u["ReceivePush"] : true;
			r["SoundNotification"] = u["SoundNotification"]?.Type == JTokenType.Boolean ? (bool)u["SoundNotification"] : true;
			r["FollowCount"] = Followers(S(u, "Id"));
			r["FollowingCount"] = Following(S(u, "Id"));
			return r;
		}

		/// <summary>Inline image data (base64, optionally a data: URL) kept as an upload; anything else is returned as given.</summary>
		public string KeepImage(string value, string name)
		{
			if (string.IsNullOrEmpty(value) || value.StartsWith("http", StringComparison.OrdinalIgnoreCase) || value.StartsWith("~/"))
				return value;
			var data = value.Contains("base64,") ? value.Substring(value.IndexOf("base64,") + 7) : value;
			try
			{
				var bytes = Convert.FromBase64String(data.Trim());
				if (bytes.Length < 8)
					return value;
				var file = name + "-" + (++counter).ToString(CultureInfo.InvariantCulture) + ".png";
				Uploads[file] = bytes;
				return "~/images/uploads/" + file;
			}
			catch (FormatException)
			{
				return value;
			}
		}

		// ---- rows as the app's models read them, seen by "me"

		public JObject Event(JObject e, JObject me)
		{
			var r = (JObject)e.DeepClone();
			r["IsCheckedin"] = me != null && T("CheckIns").Any(c => S(c, "UserId") == S(me, "Id") && S(c, "EventId") == S(e, "Id"));
			return r;
		}

		/// <summary>Speakers, exhibitors and sponsors: followed through their AspNetUserId.</summary>
		public JObject Followable(JObject row, JObject me)
		{
			var r = (JObject)row.DeepClone();
			var target = S(row, "AspNetUserId");
			r["IsFollowing"] = target != null && Follows(S(me, "Id"), target);
			r["FollowCount"] = target == null ? 0 : Followers(target);
			r["Files"] ??= new JArray();
			return r;
		}

		public JObject Session(JObject s, JObject me)
		{
			var r = (JObject)s.DeepClone();
			var id = S(s, "Id");
			var ids = s["SpeakerIds"] as JArray ?? new JArray();
			r.Remove("SpeakerIds");
			r["Speaker"] = new JArray(ids.Select(x => Find("Speakers", "Id", (string)x)).Where(x => x != null).Select(x => Followable(x, me)));
			var own = T("UserSessions").Where(u => S(u, "SessionId") == id).ToList();
			var rated = own.Where(u => (float?)u["Rating"] > 0).ToList();
			r["Rating"] = rated.Count > 0 ? Math.Round(rated.Average(u => (float)u["Rating"]), 2) : 0;
			r["RatingCount"] = rated.Count;
			var mine = me == null ? null : own.FirstOrDefault(u => S(u, "UserId") == S(me, "Id"));
			if (mine != null)
				r["UserSession"] = Pick(mine, "Id", "SessionId", "Rating", "Message", "Reminder");
			var rsvp = me == null ? null : T("Rsvps").FirstOrDefault(x => S(x, "SessionId") == id && S(x, "UserId") == S(me, "Id"));
			r["Option"] = rsvp == null ? 0 : (int)rsvp["Option"];
			r["Files"] ??= new JArray();
			return r;
		}

		public JObject Dialogue(JObject d, JObject me)
		{
			var r = (JObject)d.DeepClone();
			var answers = T("DialogueResponses").Where(a => S(a, "DialogueId") == S(d, "Id")).ToList();
			foreach (var o in (r["DialogueOptions"] as JArray ?? new JArray()).OfType<JObject>())
				o["Count"] = answers.Count(a => (a["OptionIds"] as JArray ?? new JArray()).Any(x => (string)x == S(o, "Id")));
			r["ResponseCount"] = answers.Count;
			r["Answered"] = me != null && answers.Any(a => S(a, "UserId") == S(me, "Id"));
			return r;
		}

		public JObject Tally(JObject d)
		{
			var answers = T("DialogueResponses").Where(a => S(a, "DialogueId") == S(d, "Id")).ToList();
			var options = (d["DialogueOptions"] as JArray ?? new JArray()).OfType<JObject>().Where(o => S(o, "IsDeleted") != "true");
			var r = new JObject
			{
				["DialogueId"] = d["Id"], ["Title"] = d["Title"], ["PostType"] = d["PostType"], ["Total"] = answers.Count,
				["Options"] = new JArray(options.Select(o => new JObject { ["Id"] = o["Id"], ["OptionText"] = o["OptionText"],
					["Count"] = answers.Count(a => (a["OptionIds"] as JArray ?? new JArray()).Any(x => (string)x == S(o, "Id"))) }))
			};
			if ((bool?)d["ShowAnsInPhone"] == true)
				r["Texts"] = new JArray(answers.Select(a => S(a, "Text")).Where(t => !string.IsNullOrEmpty(t)));
			return r;
		}

		public JObject Participant(JObject p, JObject me)
		{
			var r = ByOf(S(p, "UserId"), me);
			r["Id"] = p["Id"];
			r["EventId"] = p["EventId"];
			r["UpdatedDate"] = p["UpdatedDate"];
			return r;
		}

		public JObject Post(JObject p, JObject me)
		{
			var r = (JObject)p.DeepClone();
			var id = S(p, "Id");
			var author = S(p, "UserId");
			var my = S(me, "Id");
			r["By"] = ByOf(author, me);
			r["Images"] ??= new JArray();
			r["Audios"] ??= new JArray();
			r["VideoList"] ??= new JArray();
			r["IsLike"] = my != null && T("PostLikes").Any(l => S(l, "PostsId") == id && S(l, "UserId") == my);
			r["LikeCount"] = T("PostLikes").Count(l => S(l, "PostsId") == id);
			r["CommentCount"] = T("PostComments").Count(c => S(c, "PostsId") == id);
			var reported = my != null && T("PostReports").Any(x => S(x, "PostId") == id && S(x, "UserId") == my);
			r["Commands"] = new JObject
			{
				["CanLike"] = my != null, ["CanComment"] = my != null, ["CanShare"] = my != null, ["CanDelete"] = my != null && my == author,
				["CanHide"] = my != null && my != author, ["CanBeFlagged"] = my != null && my != author && !reported
			};
			return r;
		}

		public JObject Comment(JObject c, JObject me) => new JObject
		{
			["CommentId"] = c["Id"], ["PostId"] = c["PostsId"], ["User"] = ByOf(S(c, "UserId"), me), ["Comment"] = c["Comment"], ["CommentDate"] = c["CommentDate"]
		};

		/// <summary>One PostFile row (int Id) per image, audio and video of a post.</summary>
		public void AddPostFiles(JObject post)
		{
			var files = T("PostFiles");
			void Add(string url, string type)
			{
				if (!string.IsNullOrEmpty(url))
					files.Add(new JObject { ["Id"] = files.Count == 0 ? 1 : files.Max(f => (int)f["Id"]) + 1, ["PostId"] = post["Id"], ["Url"] = url, ["Type"] = type });
			}
			foreach (var i in post["Images"] as JArray ?? new JArray()) Add((string)i, "Image");
			foreach (var a in post["Audios"] as JArray ?? new JArray()) Add((string)a, "Audio");
			foreach (var v in (post["VideoList"] as JArray ?? new JArray()).OfType<JObject>()) Add(S(v, "VideoUrl"), "Video");
		}

		public JObject Thread(JObject t, JObject me)
		{
			var my = S(me, "Id");
			var other = (t["UserIds"] as JArray).Select(x => (string)x).FirstOrDefault(x => x != my);
			var msgs = T("Messages").Where(m => S(m, "ThreadId") == S(t, "Id")).OrderBy(m => ParseDate(S(m, "CreatedDate"))).ToList();
			var lastMsg = msgs.LastOrDefault();
			return new JObject
			{
				["Id"] = t["Id"], ["UserId"] = other, ["UserTo"] = ByOf(other, me),
				["LastMessageDate"] = lastMsg?["CreatedDate"] ?? t["CreatedDate"],
				["LastChatDetail"] = lastMsg == null ? null : new JObject
				{
					["Id"] = lastMsg["Id"], ["Message"] = lastMsg["Message"], ["ChatThreadId"] = t["Id"], ["CreatedDate"] = lastMsg["CreatedDate"],
					["CreatedBy"] = lastMsg["FromUserId"], ["IsDeleted"] = false
				}
			};
		}

		public JObject Message(JObject m, JObject me) => new JObject
		{
			["Id"] = m["Id"], ["MessageThreadId"] = m["ThreadId"], ["Message"] = m["Message"], ["IsMy"] = S(m, "FromUserId") == S(me, "Id"),
			["FromUserId"] = m["FromUserId"], ["CreatedDate"] = m["CreatedDate"]
		};
	}

	/// <summary>One request as the routes see it: query, body, the bearer's user.</summary>
	public class Call
	{
		public readonly HttpContext Ctx;
		public readonly Store Store;
		public readonly string Body;
		JObject json;

		public Call(HttpContext ctx, Store store, string body)
		{
			Ctx = ctx;
			Store = store;
			Body = body;
		}

		public string Q(string key)
		{
			var v = Ctx.Request.Query[key].ToString();
			return string.IsNullOrEmpty(v) ? null : v;
		}

		public string Need(string key) => Q(key) ?? throw new Refuse(key + " is required");

		public int NeedInt(string key) => int.TryParse(Need(key), out var v) ? v : throw new Refuse(key + " must be a number");

		public bool? Bool(string key) => bool.TryParse(Q(key), out var b) ? b : Q(key) == "1" ? true : Q(key) == "0" ? false : null;

		public DateTime? Date(string key)
		{
			var v = Q(key);
			return v == null ? null : Store.ParseDate(v) ?? throw new Refuse(key + " is not a date");
		}

		/// <summary>The JSON body (keys looked up without regard to case).</summary>
		public JObject Json
		{
			get
			{
				if (json == null)
				{
					try { json = string.IsNullOrWhiteSpace(Body) ? new JObject() : JObject.Load(new JsonTextReader(new StringReader(Body)) { DateParseHandling = DateParseHandling.None }); }
					catch (JsonException) { throw new Refuse("The request body is not JSON"); }
				}
				return json;
			}
		}

		public string J(string key) => Store.S(Json, key);

		public Dictionary<string, string> Form => QueryHelpers.ParseQuery(Body ?? "").ToDictionary(k => k.Key, k => k.Value.ToString(), StringComparer.OrdinalIgnoreCase);

		public string Bearer
		{
			get
			{
				var h = Ctx.Request.Headers.Authorization.ToString();
				return h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? h.Substring(7).Trim() : null;
			}
		}

		public Token Token => Bearer != null && Store.Tokens.TryGetValue(Bearer, out var t) && t.Expires > DateTime.UtcNow ? t : null;

		/// <summary>The signed-in user, or null: lists answer anyone and personalise for a valid bearer.</summary>
		public JObject Me => Token == null ? null : Store.UserById(Token.UserId);

		/// <summary>The signed-in user, or a refusal for calls that need one.</summary>
		public JObject User => Me ?? throw new Refuse("Invalid authentication and Api Key");

		public string BaseUrl => Ctx.Request.Scheme + "://" + Ctx.Request.Host + "/";
	}

	public static class Api
	{
		public static JObject Ok(JToken result, IEnumerable<string> deleted = null) => new JObject
		{
			["Status"] = "Success", ["ErrorMessage"] = null, ["Result"] = result ?? new JObject(),
			["DeletedIds"] = new JArray((deleted ?? Enumerable.Empty<string>()).ToArray()), ["Total"] = result is JArray a ? a.Count : 1
		};

		public static JObject Fail(string message) => new JObject
		{
			["Status"] = "Failed", ["ErrorMessage"] = message, ["Result"] = null, ["DeletedIds"] = new JArray(), ["Total"] = 0
		};

		/// <summary>Values written "~/path" in the seed become absolute addresses on this server.</summary>
		public static JToken Expand(JToken t, string baseUrl)
		{
			foreach (var v in (t is JContainer box ? box.DescendantsAndSelf() : new[] { t }).OfType<JValue>().Where(v => v.Value is string text && text.Contains("~/")).ToList())
			{
				var s = ((string)v.Value).Replace("\"~/", "\"" + baseUrl);
				v.Value = s.StartsWith("~/") ? baseUrl + s.Substring(2) : s;
			}
			return t;
		}

		public static IResult Json(Call c, JToken body, int status = 200) =>
			Results.Text(Expand(body.DeepClone(), c.BaseUrl).ToString(Formatting.None), "application/json; charset=utf-8", null, status);

		/// <summary>
		/// Maps a route. The handler runs under the store's lock; a JToken it returns is sent as
		/// JSON, an IResult as it is, a Refuse as a "Failed" envelope.
		/// </summary>
		public static void Map(WebApplication app, Store store, string verb, string path, Func<Call, object> handler)
		{
			app.MapMethods(path, new[] { verb }, async (HttpContext ctx) =>
			{
				string body;
				using (var reader = new StreamReader(ctx.Request.Body))
					body = await reader.ReadToEndAsync();
				var call = new Call(ctx, store, body);
				object answer;
				lock (store)
				{
					try
					{
						answer = handler(call);
						if (answer is JToken j)
							answer = Json(call, j);
					}
					catch (Refuse r) { answer = Json(call, Fail(r.Message)); }
					catch (Exception ex)
					{
						Console.Error.WriteLine("server: {0} {1}: {2}", verb, ctx.Request.Path, ex);
						answer = Json(call, Fail("Server error: " + ex.Message));
					}
				}
				if (Environment.GetEnvironmentVariable("CALVAZO_SERVER_LOG") == "1")
					Console.WriteLine("server: {0} {1}{2}", verb, ctx.Request.Path, ctx.Request.QueryString);
				await ((IResult)answer).ExecuteAsync(ctx);
			});
		}
	}
}
