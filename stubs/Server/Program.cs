// Stand-in for the app's REST server: start-up and the routes of the app's own REST calls (outside services are in Outside.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using CalvaZo.Server;
using static CalvaZo.Server.Store;

var store = Store.Load(Store.FindSeed(args));
var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Logging.AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
var urls = builder.Configuration["urls"];
if (string.IsNullOrEmpty(urls))
	builder.WebHost.UseUrls(urls = "http://127.0.0.1:5080");
foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries))
{
	var host = url.Split("://").Last().Split('/')[0];
	host = host.StartsWith("[") ? host.Substring(0, host.IndexOf(']') + 1) : host.Split(':')[0];
	if (host != "127.0.0.1" && host != "localhost" && host != "[::1]")
	{
		Console.Error.WriteLine("server: binds loopback only, not " + url);
		return 2;
	}
}
var app = builder.Build();
// The app's base address may end in /v1/ (as its default does) or not: both reach the same routes.
app.Use(async (ctx, next) =>
{
	if (ctx.Request.Path.StartsWithSegments("/v1", out var rest))
		ctx.Request.Path = rest;
	await next();
});
app.UseRouting();

void Get(string path, Func<Call, object> h) => Api.Map(app, store, "GET", path, h);
void Post(string path, Func<Call, object> h) => Api.Map(app, store, "POST", path, h);
void Put(string path, Func<Call, object> h) => Api.Map(app, store, "PUT", path, h);
void Delete(string path, Func<Call, object> h) => Api.Map(app, store, "DELETE", path, h);
JObject Clone(JObject r, JObject me) => (JObject)r.DeepClone();

Get("/", c => Api.Ok(new JObject { ["Name"] = "CalvaZo server stand-in", ["Started"] = store.Started.ToString("yyyy-MM-ddTHH:mm:ssZ"), ["DayShift"] = store.DayShift }));

// ---- account

Post("/token", c =>
{
	var f = c.Form;
	string F(string k) => f.TryGetValue(k, out var v) && v != "" ? v : null;
	if (F("grant_type") != "password")
		throw new Refuse("unsupported_grant_type");
	var admin = Same(F("FromAdmin"), "true");
	var u = store.UserByEmail(admin ? "Administrators" : "Users", F("username"));
	if (u == null || S(u, "Password") != F("password"))
		throw new Refuse("The user name or password is incorrect.");
	int.TryParse(F("MinutesToExpire"), out var minutes);
	var t = store.Issue(S(u, "Id"), admin, minutes);
	if (F("DeviceId") != null)
	{
		store.T("Devices").RemoveAll(d => S(d, "DeviceToken") == F("DeviceId"));
		store.T("Devices").Add(new JObject { ["UserId"] = u["Id"], ["DeviceToken"] = F("DeviceId"), ["DeviceType"] = F("deviceType"), ["UpdatedDate"] = store.Stamp() });
	}
	var env = Api.Ok(store.LoginUser(u, t));
	env["access_token"] = t.Id;
	env["token_type"] = "bearer";
	env["expires_in"] = (int)(t.Expires - t.Issued).TotalSeconds;
	env["userName"] = u["Email"];
	env[".issued"] = t.Issued.ToString("yyyy-MM-ddTHH:mm:ssZ");
	env[".expires"] = t.Expires.ToString("yyyy-MM-ddTHH:mm:ssZ");
	return env;
});

Post("/Account/Login", c =>
{
	var u = store.UserByEmail("Users", c.J("userName") ?? c.J("Email") ?? S(c.Me, "Email"));
	if (u == null || S(u, "Password") != (c.J("password") ?? ""))
		throw new Refuse("The user name or password is incorrect.");
	return Api.Ok(store.LoginUser(u, store.Issue(S(u, "Id"), false, 0)));
});

Post("/mAccount/Register", c =>
{
	var email = c.J("Email")?.Trim();
	var pw = c.J("Password");
	if (string.IsNullOrEmpty(email) || !email.Contains('@'))
		throw new Refuse("A valid e-mail address is required");
	if (string.IsNullOrEmpty(pw) || pw.Length < 6)
		throw new Refuse("The password must be at least 6 characters long");
	if (c.J("ConfirmPassword") != null && c.J("ConfirmPassword") != pw)
		throw new Refuse("The password and confirmation password do not match");
	if (store.UserByEmail("Users", email) != null)
		throw new Refuse("The e-mail address " + email + " is already registered");
	var u = new JObject { ["Id"] = store.NewId("u"), ["Email"] = email, ["Password"] = pw, ["FirstName"] = c.J("FirstName") ?? email.Split('@')[0] };
	foreach (var k in new[] { "FirstName1", "LastName", "LastName1", "Position", "Company", "Phone" })
		u[k] = c.J(k);
	u["ApplicationId"] = c.J("AppId") ?? c.J("ApplicationId");
	u["ReceivePush"] = true;
	u["SoundNotification"] = true;
	u["CreatedDate"] = store.Stamp();
	store.T("Users").Add(u);
	return Api.Ok(store.LoginUser(u, store.Issue(S(u, "Id"), false, 0)));
});

Post("/mAccount/AutoRegister", c =>
{
	var appId = c.J("AppId");
	if (store.Find("ApplicationSettings", "Id", appId) == null)
		throw new Refuse("Unknown application " + appId);
	var u = new JObject { ["Id"] = store.NewId("guest"), ["FirstName"] = "Guest", ["LastName"] = "", ["ApplicationId"] = appId, ["IsAutoRegistered"] = true,
		["ReceivePush"] = true, ["SoundNotification"] = true, ["CreatedDate"] = store.Stamp() };
	store.T("Users").Add(u);
	return Api.Ok(store.LoginUser(u, store.Issue(S(u, "Id"), false, 0)));
});

Post("/Account/ForgotPassword", c =>
{
	var email = c.J("Email") ?? c.J("userName");
	if (string.IsNullOrWhiteSpace(email))
		throw new Refuse("E-mail is required");
	var u = store.UserByEmail("Users", email) ?? throw new Refuse("No account is registered with the e-mail address " + email);
	var reset = new JObject { ["Id"] = store.NewId("reset"), ["UserId"] = u["Id"], ["Email"] = u["Email"], ["Code"] = RandomNumberGenerator.GetInt32(100000, 1000000).ToString(), ["CreatedDate"] = store.Stamp() };
	store.T("PasswordResets").Add(reset);
	return Api.Ok(new JObject { ["Email"] = u["Email"], ["ResetRequested"] = true, ["CreatedDate"] = reset["CreatedDate"] });
});

Post("/Account/ChangePassword", c =>
{
	var me = c.User;
	var pw = c.J("Password") ?? c.J("NewPassword");
	if (c.J("Email") != null && !Same(c.J("Email"), S(me, "Email")))
		throw new Refuse("The e-mail address is not the signed-in user's");
	var old = c.J("OldPassword") ?? c.J("CurrentPassword");
	if (old != null && old != S(me, "Password"))
		throw new Refuse("The current password is incorrect");
	if (string.IsNullOrEmpty(pw) || pw.Length < 6)
		throw new Refuse("The password must be at least 6 characters long");
	if (c.J("ConfirmPassword") != null && c.J("ConfirmPassword") != pw)
		throw new Refuse("The password and confirmation password do not match");
	me["Password"] = pw;
	return Api.Ok(new JObject { ["Email"] = me["Email"], ["PasswordChanged"] = true });
});

Get("/mAccount/GetProfile", c => Api.Ok(store.Profile(c.User)));

Put("/mAccount/SetProfile", c =>
{
	var me = c.User;
	if (c.Json.Count == 0)
		throw new Refuse("The profile is empty");
	if (c.Json.GetValue("FirstName", StringComparison.OrdinalIgnoreCase) != null && string.IsNullOrWhiteSpace(c.J("FirstName")))
		throw new Refuse("First name is required");
	foreach (var k in new[] { "FirstName", "FirstName1", "LastName", "LastName1", "Position", "Position1", "Company", "Company1", "Phone", "TwitterUsername",
		"InstagramUrl", "LinkedUrl", "FacebookUrl", "WebsiteUrl", "GooglePlus", "PhoneNumber" })
		if (c.Json.GetValue(k, StringComparison.OrdinalIgnoreCase) != null)
			me[k] = c.J(k);
	foreach (var k in new[] { "ReceivePush", "SoundNotification" })
		if (bool.TryParse(c.J(k), out var b))
			me[k] = b;
	if (c.J("ImagePath") != null)
		me["ImagePath"] = store.KeepImage(c.J("ImagePath"), "profile-" + S(me, "Id"));
	store.T("Participants").Where(p => S(p, "UserId") == S(me, "Id")).ToList().ForEach(p => p["UpdatedDate"] = store.StampSeconds());
	return Api.Ok(store.Profile(me));
});

Put("/mSettings/preferences/pushNotification", c =>
{
	var me = c.User;
	me["ReceivePush"] = c.Bool("receivePush") ?? throw new Refuse("receivePush must be True or False");
	return Api.Ok(store.Profile(me));
});

Put("/mSettings/preferences/sound", c =>
{
	var me = c.User;
	me["SoundNotification"] = c.Bool("soundNotification") ?? throw new Refuse("soundNotification must be True or False");
	return Api.Ok(store.Profile(me));
});

// A device is kept for the bearer's user, or for the body's UserId before a login.
object Device(Call c, bool register)
{
	var token = c.J("DeviceToken") ?? throw new Refuse("DeviceToken is required");
	var userId = S(c.Me, "Id") ?? c.J("UserId");
	store.T("Devices").RemoveAll(d => S(d, "DeviceToken") == token);
	var row = new JObject { ["UserId"] = userId, ["DeviceToken"] = token, ["UId"] = c.J("UId") ?? c.J("UniqueID"), ["DeviceType"] = c.Json.GetValue("DeviceType", StringComparison.OrdinalIgnoreCase) ?? new JValue(0),
		["Make"] = c.J("Make"), ["ServiceProvider"] = c.J("ServiceProvider"), ["UTCTimeOffset"] = c.J("UTCTimeOffset"), ["Registered"] = register, ["UpdatedDate"] = store.Stamp() };
	if (register)
		store.T("Devices").Add(row);
	return Api.Ok(row);
}
Post("/mAccount/RegDevice", c => Device(c, true));
Post("/mAccount/DeRegDevice", c => Device(c, false));

// ---- applications (launcher settings, the administrator's list)

Get("/mApplication/Settings", c => Api.Ok(store.FindOr("ApplicationSettings", "Id", c.Need("appId"), "Application").DeepClone()));

Get("/mApplication", c =>
{
	var t = c.Token;
	if (t == null || !t.IsAdmin)
		throw new Refuse("Administrator login required");
	return Api.Ok(new JArray(store.T("Applications").Where(a => (a["AdminIds"] as JArray ?? new JArray()).Any(x => (string)x == t.UserId)).Select(a => a.DeepClone())));
});

// ---- events and features

Get("/mEvent", c =>
{
	var appId = c.Need("appId");
	var since = c.Date("modifiedSince");
	var me = c.Me;
	var rows = store.T("Events").Where(e => S(e, "ApplicationID") == appId && (since == null || RowDate(e) > since)).Select(e => store.Event(e, me));
	return Api.Ok(new JArray(rows), store.DeletedSince("Events", since, d => S(d, "ApplicationID") == appId || S(d, "ApplicationID") == null));
});

Get("/mEvent/Detail", c => Api.Ok(store.Event(store.FindOr("Events", "Id", c.Need("eventId"), "Event"), c.Me)));

Post("/mEvent/ActivateEvent", c =>
{
	var me = c.User;
	var e = store.FindOr("Events", "Id", c.Need("eventId"), "Event");
	var code = c.Q("eventCode") ?? c.Q("code");
	if (code != null && (int)e["Visibility"] != 1 && code != S(e, "EventCode"))
		throw new Refuse("The event code is not valid");
	if (!store.T("CheckIns").Any(x => S(x, "UserId") == S(me, "Id") && S(x, "EventId") == S(e, "Id")))
		store.T("CheckIns").Add(new JObject { ["UserId"] = me["Id"], ["EventId"] = e["Id"], ["CreatedDate"] = store.Stamp() });
	if (!store.T("Participants").Any(p => S(p, "UserId") == S(me, "Id") && S(p, "EventId") == S(e, "Id")))
		store.T("Participants").Add(new JObject { ["Id"] = store.NewId("pa"), ["UserId"] = me["Id"], ["EventId"] = e["Id"], ["UpdatedDate"] = store.StampSeconds() });
	store.Bump(e);
	return Api.Ok(store.Event(e, me));
});

Post("/mEvent/DeactivateEvent", c =>
{
	var me = c.User;
	var e = store.FindOr("Events", "Id", c.Need("eventId"), "Event");
	if (store.T("CheckIns").RemoveAll(x => S(x, "UserId") == S(me, "Id") && S(x, "EventId") == S(e, "Id")) == 0)
		throw new Refuse("You are not checked in to this event");
	store.Bump(e);
	return Api.Ok(store.Event(e, me));
});

// The lists of one event (and feature): rows changed after modifiedSince, and the ids removed since then.
object List(Call c, string table, Func<JObject, JObject, JObject> shape, bool byFeature = true)
{
	var ev = c.NeedInt("eventId").ToString();
	var feature = byFeature ? c.Q("eventFeatureId") : null;
	var since = c.Date("modifiedSince");
	bool Keep(JObject r) => S(r, "EventId") == ev && (feature == null || S(r, "EventFeatureId") == feature);
	var me = c.Me;
	var rows = store.T(table).Where(r => Keep(r) && (since == null || RowDate(r) > since)).OrderBy(r => (int?)r["Sequence"] ?? 0).Select(r => shape(r, me));
	return Api.Ok(new JArray(rows), store.DeletedSince(table, since, Keep));
}

Get("/mEventFeature", c => List(c, "EventFeatures", Clone, false));
Get("/mNotification", c => List(c, "Notifications", Clone, false));
Get("/mSession", c => List(c, "Sessions", store.Session));
Get("/mSpeaker", c => List(c, "Speakers", store.Followable));
Get("/mExhibitor", c => List(c, "Exhibitors", store.Followable));
Get("/mSponsor", c => List(c, "Sponsors", store.Followable));
Get("/mWebview", c => List(c, "WebViews", Clone));
Get("/mAbout", c => List(c, "Abouts", Clone));
Get("/mTestimonial", c => List(c, "Testimonials", Clone));
Get("/mDialogue", c => List(c, "Dialogues", store.Dialogue));
Get("/mImageGallery", c => List(c, "ImageGalleries", Clone));
Get("/mSocialMedia", c => List(c, "SocialMedia", Clone));
Get("/mInformation", c => List(c, "Information", Clone));

Get("/mInformation/InfoDetail", c =>
{
	var ev = c.NeedInt("eventId").ToString();
	var feature = c.Need("eventFeatureId");
	var row = store.T("Information").FirstOrDefault(r => S(r, "EventId") == ev && S(r, "EventFeatureId") == feature) ?? throw new Refuse("No information page for this feature");
	return Api.Ok(row.DeepClone());
});

// ---- participants: newest first, pages of `limit` (10, as the app's Utility.Limit), since / earlierThan

Get("/mParticipant", c =>
{
	var ev = c.NeedInt("eventId").ToString();
	var limit = c.Q("limit") == null ? 10 : c.NeedInt("limit");
	var since = c.Date("since") ?? c.Date("modifiedSince");
	var earlier = c.Date("earlierThan");
	var me = c.Me;
	var rows = store.T("Participants").Where(p => S(p, "EventId") == ev && (earlier == null || RowDate(p) < earlier) && (since == null || RowDate(p) > since))
		.OrderByDescending(RowDate).Take(limit).Select(p => store.Participant(p, me));
	return Api.Ok(new JArray(rows), store.DeletedSince("Participants", since, d => S(d, "EventId") == ev));
});

// ---- sessions: attendees (RSVP), reminders, ratings, one of each per user

JObject UserSession(string sessionId, JObject me)
{
	var row = store.T("UserSessions").FirstOrDefault(u => S(u, "SessionId") == sessionId && S(u, "UserId") == S(me, "Id"));
	if (row == null)
		store.T("UserSessions").Add(row = new JObject { ["Id"] = store.NewId("us"), ["SessionId"] = sessionId, ["UserId"] = me["Id"], ["Rating"] = 0, ["Message"] = null, ["Reminder"] = null });
	return row;
}

Get("/mSession/SessionAttendees", c =>
{
	var s = store.FindOr("Sessions", "Id", c.Need("sessionId"), "Session");
	var me = c.Me;
	var yes = store.T("Rsvps").Where(r => S(r, "SessionId") == S(s, "Id") && (int)r["Option"] == 1).Select(r => store.ByOf(S(r, "UserId"), me));
	return Api.Ok(new JArray(yes));
});

Post("/mSession/SessionAttendees", c =>
{
	var me = c.User;
	var s = store.FindOr("Sessions", "Id", c.Need("sessionId"), "Session");
	var option = c.NeedInt("option");
	if (option < 0 || option > 3)
		throw new Refuse("option must be 1 (Yes), 2 (No) or 3 (Maybe)");
	store.T("Rsvps").RemoveAll(r => S(r, "SessionId") == S(s, "Id") && S(r, "UserId") == S(me, "Id"));
	if (option > 0)
		store.T("Rsvps").Add(new JObject { ["SessionId"] = s["Id"], ["UserId"] = me["Id"], ["Option"] = option, ["CreatedDate"] = store.Stamp() });
	store.Bump(s);
	return Api.Ok(store.Session(s, me));
});

Post("/mSession/SessionReminder", c =>
{
	var me = c.User;
	var s = store.FindOr("Sessions", "Id", c.J("SessionId"), "Session");
	if (!int.TryParse(c.J("Reminder"), out var minutes) || minutes < 0)
		throw new Refuse("Reminder must be a number of minutes");
	UserSession(S(s, "Id"), me)["Reminder"] = minutes == 0 ? JValue.CreateNull() : new JValue(minutes);
	store.Bump(s);
	return Api.Ok(store.Session(s, me));
});

Delete("/mSession/SessionReminder", c =>
{
	var me = c.User;
	var s = store.FindOr("Sessions", "Id", c.Need("sessionId"), "Session");
	UserSession(S(s, "Id"), me)["Reminder"] = null;
	store.Bump(s);
	return Api.Ok(store.Session(s, me));
});

Post("/mSession/Rating", c =>
{
	var me = c.User;
	var s = store.FindOr("Sessions", "Id", c.J("SessionId"), "Session");
	if (!float.TryParse(c.J("Rating"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var rating) || rating < 1 || rating > 5)
		throw new Refuse("Rating must be between 1 and 5");
	var mine = UserSession(S(s, "Id"), me);
	mine["Rating"] = rating;
	mine["Message"] = c.J("Message");
	store.Bump(s);
	return Api.Ok(store.Session(s, me));
});

// ---- follows: exhibitors, speakers and sponsors through their AspNetUserId; people by user id

foreach (var (route, table, key) in new[] { ("mExhibitor", "Exhibitors", "exhibitorAspnetId"), ("mSpeaker", "Speakers", "speakerAspnetId"), ("mSponsor", "Sponsors", "sponsorAspnetId") })
	foreach (var follow in new[] { true, false })
		Post("/" + route + (follow ? "/follow" : "/unfollow"), c =>
		{
			var me = c.User;
			var target = c.Q(key) ?? c.Need("aspNetUserId");
			var rows = store.T(table).Where(r => S(r, "AspNetUserId") == target).ToList();
			if (rows.Count == 0)
				throw new Refuse(table.TrimEnd('s') + " not found");
			if (store.SetFollow(S(me, "Id"), target, follow))
				rows.ForEach(store.Bump);
			var row = rows.FirstOrDefault(r => S(r, "EventId") == c.Q("eventId")) ?? rows[0];
			return Api.Ok(store.Followable(row, me));
		});

foreach (var follow in new[] { true, false })
	Post("/mUser" + (follow ? "/follow" : "/unfollow"), c =>
	{
		var me = c.User;
		var id = c.Need("followToUserId");
		var target = store.Find("Users", "Id", id);
		try
		{
			if (target == null)
				throw new Refuse("User not found");
			if (store.SetFollow(S(me, "Id"), S(target, "Id"), follow))
				store.T("Participants").Where(p => S(p, "UserId") == S(target, "Id")).ToList().ForEach(p => p["UpdatedDate"] = store.StampSeconds());
			return Api.Ok(store.By(target, me));
		}
		catch (Refuse r)
		{
			// The app reads the message of a follow answer only beside a Result: a refusal carries the follow state as it stands.
			var env = Api.Fail(r.Message);
			env["Result"] = target == null ? new JObject { ["UserId"] = id, ["IsFollowing"] = false } : store.By(target, me);
			return env;
		}
	});

Get("/mUser", c => Api.Ok(store.By(store.FindOr("Users", "Id", c.Need("userId"), "User"), c.Me)));

// ---- messages: threads of the bearer's user, messages of a thread (modifiedSince), sending

Get("/mMessage", c =>
{
	var me = c.User;
	var since = c.Date("modifiedSince");
	var rows = store.T("Threads").Where(t => (t["UserIds"] as JArray).Any(x => (string)x == S(me, "Id"))).Select(t => store.Thread(t, me))
		.Where(t => since == null || ParseDate(S(t, "LastMessageDate")) > since).OrderByDescending(t => ParseDate(S(t, "LastMessageDate")));
	return Api.Ok(new JArray(rows));
});

Get("/mMessage/chat", c =>
{
	var me = c.User;
	var t = store.FindOr("Threads", "Id", c.Need("threadId"), "Conversation");
	if (!(t["UserIds"] as JArray).Any(x => (string)x == S(me, "Id")))
		throw new Refuse("This conversation is not yours");
	var since = c.Date("modifiedSince");
	var rows = store.T("Messages").Where(m => S(m, "ThreadId") == S(t, "Id") && (since == null || RowDate(m) > since))
		.OrderBy(RowDate).Select(m => store.Message(m, me));
	return Api.Ok(new JArray(rows));
});

Post("/mMessage", c =>
{
	var me = c.User;
	var text = c.J("Message")?.Trim();
	if (string.IsNullOrEmpty(text))
		throw new Refuse("The message is empty");
	var to = store.FindOr("Users", "Id", c.J("ToUserId") ?? c.J("UserId"), "User");
	if (S(to, "Id") == S(me, "Id"))
		throw new Refuse("You cannot write to yourself");
	bool Has(JObject t, JObject u) => (t["UserIds"] as JArray).Any(x => (string)x == S(u, "Id"));
	var thread = store.T("Threads").FirstOrDefault(t => Has(t, me) && Has(t, to));
	if (thread == null)
		store.T("Threads").Add(thread = new JObject { ["Id"] = store.NewId("t"), ["UserIds"] = new JArray(me["Id"], to["Id"]), ["CreatedDate"] = store.Stamp() });
	var m = new JObject { ["Id"] = store.NewId("m"), ["ThreadId"] = thread["Id"], ["FromUserId"] = me["Id"], ["Message"] = text, ["CreatedDate"] = store.Stamp() };
	store.T("Messages").Add(m);
	var r = store.Message(m, me);
	r["ChatThreadId"] = thread["Id"];
	return Api.Ok(r);
});

// ---- dialogues: one response per user, tallied per option

Post("/mDialogue/Response", c =>
{
	var me = c.User;
	var d = store.FindOr("Dialogues", "Id", c.J("DialogueId"), "Dialogue");
	var options = (d["DialogueOptions"] as JArray ?? new JArray()).OfType<JObject>().Where(o => S(o, "IsDeleted") != "true").ToList();
	var given = c.Json.GetValue("OptionIds", StringComparison.OrdinalIgnoreCase);
	var raw = given is JArray a ? a.Select(x => (string)x) : (given == null ? "" : (string)given).Split(',');
	// An option is named by its Id.
	var chosen = raw.Select(x => x?.Trim()).Where(x => !string.IsNullOrEmpty(x))
		.Select(x => options.FirstOrDefault(o => S(o, "Id") == x))
		.Where(o => o != null).Select(o => S(o, "Id")).Distinct().ToList();
	var text = c.J("Text")?.Trim();
	var type = (int)d["PostType"];
	if (type == 3 && string.IsNullOrEmpty(text))
		throw new Refuse("Please write an answer");
	if (type != 3 && chosen.Count == 0)
		throw new Refuse("Please choose an option");
	if (type == 2 && chosen.Count > 1)
		throw new Refuse("Please choose one option only");
	store.T("DialogueResponses").RemoveAll(r => S(r, "DialogueId") == S(d, "Id") && S(r, "UserId") == S(me, "Id"));
	store.T("DialogueResponses").Add(new JObject { ["Id"] = store.NewId("dr"), ["DialogueId"] = d["Id"], ["UserId"] = me["Id"], ["Text"] = text,
		["OptionIds"] = new JArray(chosen.ToArray()), ["CreatedDate"] = store.Stamp() });
	store.Bump(d);
	return Api.Ok(store.Tally(d));
});

Get("/mDialogue/Response", c => Api.Ok(store.Tally(store.FindOr("Dialogues", "Id", c.Need("dialogueId"), "Dialogue"))));

// ---- activity feed: posts newest first in pages, with files, likes, comments, hide, report, delete

JObject PostOf(Call c) => store.FindOr("Posts", "Id", c.Q("postId") ?? c.J("PostId"), "Post");

Get("/mPost", c =>
{
	var ev = c.NeedInt("eventId").ToString();
	var limit = c.Q("limit") == null ? 10 : c.NeedInt("limit");
	var since = c.Date("since") ?? c.Date("modifiedSince");
	var earlier = c.Date("earlierThan");
	var author = c.Q("userId");
	var me = c.Me;
	var hidden = store.T("PostHides").Where(h => S(h, "UserId") == S(me, "Id")).Select(h => S(h, "PostId")).ToList();
	var page = store.T("Posts").Where(p => S(p, "EventId") == ev && (author == null || S(p, "UserId") == author) && !hidden.Contains(S(p, "Id"))
		&& (earlier == null || RowDate(p) < earlier) && (since == null || RowDate(p) > since)).OrderByDescending(RowDate).Take(limit).ToList();
	var ids = page.Select(p => S(p, "Id")).ToList();
	var deleted = store.DeletedSince("Posts", since, d => S(d, "EventId") == ev);
	if (since != null)
		deleted.AddRange(hidden);
	var env = Api.Ok(new JArray(page.Select(p => store.Post(p, me))), deleted);
	env["Files"] = new JArray(store.T("PostFiles").Where(f => ids.Contains(S(f, "PostId"))).Select(f => f.DeepClone()));
	env["Likes"] = new JArray(store.T("PostLikes").Where(l => ids.Contains(S(l, "PostsId"))).Select(l => l.DeepClone()));
	env["Comments"] = new JArray(store.T("PostComments").Where(x => ids.Contains(S(x, "PostsId"))).Select(x => x.DeepClone()));
	return env;
});

Post("/mPost", c =>
{
	var me = c.User;
	var e = store.FindOr("Events", "Id", c.J("EventId") ?? c.Q("eventId"), "Event");
	var images = new JArray((c.Json.GetValue("Images", StringComparison.OrdinalIgnoreCase) as JArray ?? new JArray()).Select(x => store.KeepImage((string)x, "post")).ToArray());
	var audios = c.Json.GetValue("Audios", StringComparison.OrdinalIgnoreCase) as JArray ?? new JArray();
	var videos = c.Json.GetValue("VideoList", StringComparison.OrdinalIgnoreCase) as JArray ?? new JArray();
	if (string.IsNullOrWhiteSpace(c.J("Desc")) && string.IsNullOrWhiteSpace(c.J("Title")) && images.Count + audios.Count + videos.Count == 0)
		throw new Refuse("A post needs text, an image, an audio or a video");
	var p = new JObject { ["Id"] = store.NewId("p"), ["EventId"] = (int)e["Id"], ["UserId"] = me["Id"], ["Title"] = c.J("Title"), ["Desc"] = c.J("Desc"),
		["Images"] = images, ["Audios"] = audios.DeepClone(), ["VideoList"] = videos.DeepClone(), ["CreatedDate"] = store.Stamp() };
	p["UpdatedDate"] = p["CreatedDate"];
	store.T("Posts").Add(p);
	store.AddPostFiles(p);
	return Api.Ok(store.Post(p, me));
});

Post("/mPost/Like", c =>
{
	var me = c.User;
	var p = PostOf(c);
	var like = c.Bool("like") ?? true;
	var had = store.T("PostLikes").RemoveAll(l => S(l, "PostsId") == S(p, "Id") && S(l, "UserId") == S(me, "Id")) > 0;
	if (like)
		store.T("PostLikes").Add(new JObject { ["Id"] = store.NewId("l"), ["PostsId"] = p["Id"], ["UserId"] = me["Id"], ["CreatedDate"] = store.Stamp() });
	if (like != had)
		store.Bump(p);
	return Api.Ok(store.Post(p, me));
});

Post("/mPost/Hide", c =>
{
	var me = c.User;
	var p = PostOf(c);
	if (S(p, "UserId") == S(me, "Id"))
		throw new Refuse("You cannot hide your own post");
	if (!store.T("PostHides").Any(h => S(h, "PostId") == S(p, "Id") && S(h, "UserId") == S(me, "Id")))
		store.T("PostHides").Add(new JObject { ["PostId"] = p["Id"], ["UserId"] = me["Id"], ["CreatedDate"] = store.Stamp() });
	var r = store.Post(p, me);
	r["IsHidden"] = true;
	return Api.Ok(r);
});

Post("/mPost/Report", c =>
{
	var me = c.User;
	var p = PostOf(c);
	if (S(p, "UserId") == S(me, "Id"))
		throw new Refuse("You cannot report your own post");
	if (store.T("PostReports").Any(x => S(x, "PostId") == S(p, "Id") && S(x, "UserId") == S(me, "Id")))
		throw new Refuse("You have already reported this post");
	store.T("PostReports").Add(new JObject { ["PostId"] = p["Id"], ["UserId"] = me["Id"], ["Reason"] = c.J("Reason"), ["CreatedDate"] = store.Stamp() });
	return Api.Ok(store.Post(p, me));
});

Delete("/mPost/Delete", c =>
{
	var me = c.User;
	var p = PostOf(c);
	if (S(p, "UserId") != S(me, "Id"))
		throw new Refuse("Only the author can delete this post");
	store.Delete("Posts", p);
	foreach (var t in new[] { "PostLikes", "PostComments" })
		store.T(t).RemoveAll(x => S(x, "PostsId") == S(p, "Id"));
	store.T("PostFiles").RemoveAll(x => S(x, "PostId") == S(p, "Id"));
	return Api.Ok(new JObject { ["Id"] = p["Id"], ["Deleted"] = true });
});

Get("/mPost/Comments", c =>
{
	var p = PostOf(c);
	var since = c.Date("since");
	var earlier = c.Date("earlierThan");
	var me = c.Me;
	var rows = store.T("PostComments").Where(x => S(x, "PostsId") == S(p, "Id") && (since == null || ParseDate(S(x, "CommentDate")) > since)
		&& (earlier == null || ParseDate(S(x, "CommentDate")) < earlier)).OrderBy(x => ParseDate(S(x, "CommentDate"))).ToList();
	if (c.Q("limit") != null)
		rows = rows.Skip(Math.Max(0, rows.Count - c.NeedInt("limit"))).ToList();
	return Api.Ok(new JArray(rows.Select(x => store.Comment(x, me))));
});

Get("/mPost/Likers", c =>
{
	var p = PostOf(c);
	return Api.Ok(new JArray(store.T("PostLikes").Where(x => S(x, "PostsId") == S(p, "Id")).Select(x => store.ByOf(S(x, "UserId"), c.Me))));
});

Post("/mPost/Comment", c =>
{
	var me = c.User;
	var p = PostOf(c);
	var text = c.J("Comment")?.Trim();
	if (string.IsNullOrEmpty(text))
		throw new Refuse("The comment is empty");
	if (text.Length > 200)
		throw new Refuse("A comment has at most 200 characters");
	var row = new JObject { ["Id"] = store.NewId("c"), ["PostsId"] = p["Id"], ["UserId"] = me["Id"], ["Comment"] = text, ["CommentDate"] = store.Stamp() };
	store.T("PostComments").Add(row);
	store.Bump(p);
	return Api.Ok(store.Comment(row, me));
});

Outside.Map(app, store);
app.Run();
return 0;
