// Stand-in for the Facebook Unity SDK's FB class (sign-in service, not rebuilt): Init succeeds, Login signs in
// a local user that the host describes, and API and AppRequest answer from the friends the host registered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;

public static class FB
{
	// A Facebook user known to this stand-in: a friend of the local user.
	internal sealed class Person
	{
		internal string Id;
		internal string Name;
	}

	// The local user whom Login signs in; the host may change these before signing in.
	internal static string LocalUserId = "100000000000001";
	internal static string LocalUserName = "Player";
	internal static string LocalAccessToken = "local-access-token";

	// The local user's friends, in the order Facebook lists them.
	internal static readonly List<Person> Friends = new List<Person>();

	static bool initialized;
	static bool loggedIn;
	static readonly List<string> granted = new List<string>();
	static int requestCounter;

	internal static Person AddFriend(string id, string name)
	{
		var friend = Friends.FirstOrDefault(f => f.Id == id);
		if (friend == null)
		{
			friend = new Person { Id = id };
			Friends.Add(friend);
		}
		friend.Name = name;
		return friend;
	}

	// The Facebook user whose access token this is (what a server asks Facebook), or null.
	internal static string UserIdOfToken(string token)
	{
		return !string.IsNullOrEmpty(token) && token == LocalAccessToken ? LocalUserId : null;
	}

	internal static void Reset()
	{
		LocalUserId = "100000000000001";
		LocalUserName = "Player";
		LocalAccessToken = "local-access-token";
		Friends.Clear();
		initialized = false;
		loggedIn = false;
		granted.Clear();
		requestCounter = 0;
	}

	public static bool IsInitialized
	{
		get { return initialized; }
	}

	public static bool IsLoggedIn
	{
		get { return loggedIn; }
	}

	public static string UserId
	{
		get { return loggedIn ? LocalUserId : ""; }
	}

	public static string AccessToken
	{
		get { return loggedIn ? LocalAccessToken : ""; }
	}

	/// <summary>
	/// Init marks the SDK ready and calls back at once, with no app id check, while the real SDK
	/// needs its configured app settings.
	/// </summary>
	public static void Init(Action onInitComplete)
	{
		initialized = true;
		if (onInitComplete != null)
		{
			onInitComplete();
		}
	}

	/// <summary>
	/// Login signs the local user in at once with every scope asked, with no dialog and no way to
	/// cancel or decline, unlike the real SDK, which asks the person.
	/// </summary>
	public static void Login(string scope, Action<FBResult> callback)
	{
		FBResult result;
		if (!initialized)
		{
			result = FBResult.Failed("FB.Init must be called before FB.Login");
		}
		else
		{
			foreach (var name in (scope ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0 && !granted.Contains(s)))
			{
				granted.Add(name);
			}
			loggedIn = true;
			Engine.Record("Facebook: signed in as " + LocalUserName + " (" + LocalUserId + ")");
			result = FBResult.Ok(Json.Serialize(new Dictionary<string, object>
			{
				{ "is_logged_in", true },
				{ "user_id", LocalUserId },
				{ "access_token", LocalAccessToken },
				{ "granted_permissions", granted.ToList() }
			}));
		}
		if (callback != null)
		{
			callback(result);
		}
	}

	public static void Logout()
	{
		if (loggedIn)
		{
			Engine.Record("Facebook: signed out");
		}
		loggedIn = false;
		granted.Clear();
	}

	public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback, Dictionary<string, string> formData = null)
	{
		var result = Answer(query ?? "", method, formData);
		if (callback != null)
		{
			callback(result);
		}
	}

	/// <summary>
	/// The request goes out with no dialog, while the real SDK shows one where the person picks or
	/// confirms recipients. Here recipients must be given, and each must be a registered friend.
	/// </summary>
	public static void AppRequest(string message, string[] to = null, int maxRecipients = 0, string title = "", string data = "", Action<FBResult> callback = null)
	{
		FBResult result;
		if (!initialized || !loggedIn)
		{
			result = FBResult.Failed("app requests need a signed-in user");
		}
		else
		{
			result = SendRequest(message, to, maxRecipients, title);
		}
		if (callback != null)
		{
			callback(result);
		}
	}

	static FBResult Answer(string query, Facebook.HttpMethod method, Dictionary<string, string> formData)
	{
		if (!initialized)
		{
			return FBResult.Failed("FB.Init must be called before FB.API");
		}
		if (!loggedIn)
		{
			return FBResult.Failed("an active access token is needed to query the Graph API");
		}

		var path = query;
		var parameters = new Dictionary<string, string>();
		var mark = query.IndexOf('?');
		if (mark >= 0)
		{
			path = query.Substring(0, mark);
			foreach (var pair in query.Substring(mark + 1).Split('&').Where(p => p.Length > 0))
			{
				var equals = pair.IndexOf('=');
				var key = Uri.UnescapeDataString(equals >= 0 ? pair.Substring(0, equals) : pair);
				parameters[key] = equals >= 0 ? Uri.UnescapeDataString(pair.Substring(equals + 1)) : "";
			}
		}
		if (formData != null)
		{
			foreach (var pair in formData)
			{
				parameters[pair.Key] = pair.Value;
			}
		}

		var parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
		// Only me or a friend id, with no edge or with the picture, friends, permissions or
		// apprequests edge, is answered. Any other path fails as unsupported, while the real Graph
		// API serves many more.
		if (parts.Length == 0 || parts.Length > 2)
		{
			return Unsupported(method, path);
		}
		var id = parts[0] == "me" ? LocalUserId : parts[0];
		var isLocal = id == LocalUserId;
		var person = isLocal ? null : Friends.FirstOrDefault(f => f.Id == id);
		if (!isLocal && person == null)
		{
			return FBResult.Failed("no Facebook object with id '" + parts[0] + "' can be seen by this user");
		}
		var edge = parts.Length == 2 ? parts[1] : null;

		if (method == Facebook.HttpMethod.GET && edge == null)
		{
			return FBResult.Ok(Json.Serialize(isLocal ? Describe(LocalUserId, LocalUserName) : Describe(person.Id, person.Name)));
		}
		if (method == Facebook.HttpMethod.GET && edge == "picture")
		{
			return new FBResult("", null, Picture(id, parameters));
		}
		if (method == Facebook.HttpMethod.GET && edge == "friends" && isLocal)
		{
			var list = Friends.Select(f => (object)Describe(f.Id, f.Name)).ToList();
			return FBResult.Ok(Json.Serialize(new Dictionary<string, object>
			{
				{ "data", list },
				{ "summary", new Dictionary<string, object> { { "total_count", list.Count } } }
			}));
		}
		if (method == Facebook.HttpMethod.GET && edge == "permissions" && isLocal)
		{
			var list = granted.Select(p => (object)new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }).ToList();
			return FBResult.Ok(Json.Serialize(new Dictionary<string, object> { { "data", list } }));
		}
		if (method == Facebook.HttpMethod.POST && edge == "apprequests" && isLocal)
		{
			string message, to, title;
			parameters.TryGetValue("message", out message);
			parameters.TryGetValue("to", out to);
			parameters.TryGetValue("title", out title);
			var recipients = string.IsNullOrEmpty(to) ? new string[0] : to.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
			return SendRequest(message, recipients, 0, title ?? "");
		}
		return Unsupported(method, path);
	}

	static FBResult Unsupported(Facebook.HttpMethod method, string path)
	{
		return FBResult.Failed("unsupported " + method + " request to '" + path + "'");
	}

	// The user's id and name: the only fields a user of this stand-in has.
	static Dictionary<string, object> Describe(string id, string name)
	{
		return new Dictionary<string, object> { { "id", id }, { "name", name } };
	}

	// A blank placeholder picture, sized as asked (Facebook's "type" sizes, or width and height).
	static Texture Picture(string id, Dictionary<string, string> parameters)
	{
		int size;
		string type;
		parameters.TryGetValue("type", out type);
		switch (type)
		{
			case "large":
				size = 200;
				break;
			case "normal":
				size = 100;
				break;
			default:
				size = 50;
				break;
		}
		var width = size;
		var height = size;
		string value;
		int number;
		if (parameters.TryGetValue("width", out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) && number > 0)
		{
			width = number;
			height = parameters.ContainsKey("height") ? height : number;
		}
		if (parameters.TryGetValue("height", out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) && number > 0)
		{
			height = number;
			width = parameters.ContainsKey("width") ? width : number;
		}
		return new Texture { name = "facebook picture of " + id, width = width, height = height };
	}

	static FBResult SendRequest(string message, string[] to, int maxRecipients, string title)
	{
		if (string.IsNullOrEmpty(message))
		{
			return FBResult.Failed("an app request needs a message");
		}
		var recipients = (to ?? new string[0]).Where(s => !string.IsNullOrEmpty(s)).Distinct().ToArray();
		if (recipients.Length == 0)
		{
			return FBResult.Failed("an app request needs at least one recipient");
		}
		if (maxRecipients > 0 && recipients.Length > maxRecipients)
		{
			return FBResult.Failed("an app request may go to at most " + maxRecipients + " people");
		}
		var stranger = recipients.FirstOrDefault(r => Friends.All(f => f.Id != r));
		if (stranger != null)
		{
			return FBResult.Failed("'" + stranger + "' is not a friend of this user");
		}
		requestCounter++;
		var names = recipients.Select(r => Friends.First(f => f.Id == r).Name);
		Engine.Record("Facebook: app request" + (string.IsNullOrEmpty(title) ? "" : " \"" + title + "\"")
			+ " sent to " + string.Join(", ", names) + ": " + message);
		return FBResult.Ok(Json.Serialize(new Dictionary<string, object>
		{
			{ "request", (1000000000 + requestCounter).ToString(CultureInfo.InvariantCulture) },
			{ "to", recipients.ToList() }
		}));
	}
}
