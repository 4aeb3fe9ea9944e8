// Stand-in for the Facebook SDK: a stand-in account on which Init completes, Login grants the
// asked permissions unless the host has the user refuse, API answers the permissions, the
// invitable friends that the host lists and feed and photo posts, and AppRequest answers with
// the request and its recipients, or as cancelled when the host has the user cancel.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public delegate void InitDelegate();

public delegate void HideUnityDelegate(bool isUnityShown);

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public string Error { get; private set; }
	public string Text { get; private set; }

	internal FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}
}

public class FBAppRequestsFilterGroup
{
	public string name;
	public List<string> excluded_ids;

	public FBAppRequestsFilterGroup(string name, List<string> excludedIds)
	{
		this.name = name;
		excluded_ids = excludedIds;
	}
}

public static class FB
{
	internal static readonly HashSet<string> granted = new HashSet<string>();
	static int lastId;

	public static bool IsLoggedIn { get; private set; }

	static FB()
	{
		Host.Resetting += () =>
		{
			IsLoggedIn = false;
			granted.Clear();
		};
	}

	/// <summary>
	/// onInitComplete runs at once, before Init returns, and onHideUnity and authResponse are
	/// ignored, whereas the SDK calls it only once initialisation has finished.
	/// </summary>
	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		if (Facebook.FacebookHost.UserRefusesLogin)
		{
			callback(new FBResult("{\"cancelled\":true}", "User cancelled login"));
			return;
		}
		IsLoggedIn = true;
		granted.Add("public_profile");
		foreach (string permission in scope.Split(',', StringSplitOptions.RemoveEmptyEntries))
		{
			if (!Facebook.FacebookHost.RefusedPermissions.Contains(permission.Trim()))
			{
				granted.Add(permission.Trim());
			}
		}
		callback(new FBResult(JsonSerializer.Serialize(new { access_token = "stand-in", granted_permissions = granted.ToArray() })));
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		callback(Answer(query, method, formData != null && formData.ContainsKey("message") ? formData["message"] : null));
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, WWWForm formData)
	{
		callback(Answer(query, method, formData != null && formData.fields.ContainsKey("message") ? formData.fields["message"] : null));
	}

	static FBResult Answer(string query, Facebook.HttpMethod method, string message)
	{
		if (!IsLoggedIn)
		{
			return new FBResult("{\"error\":{\"message\":\"An active access token must be used\"}}", "400 Bad Request");
		}
		string path = query.Split('?')[0];
		if (path == "/me/permissions")
		{
			return new FBResult(JsonSerializer.Serialize(new { data = granted.Select(p => new { permission = p, status = "granted" }) }));
		}
		if (path.EndsWith("/me/invitable_friends"))
		{
			return new FBResult(JsonSerializer.Serialize(new
			{
				data = Facebook.FacebookHost.Friends.Select((name, i) => new { id = "friend" + i, name = name, picture = new { data = new { url = "http://127.0.0.1/friend" + i + ".png" } } })
			}));
		}
		if (method == Facebook.HttpMethod.POST && (path == "/me/feed" || path == "/me/photos") && granted.Contains("publish_actions"))
		{
			string id = (++lastId).ToString();
			Facebook.FacebookHost.Posts.Add(path + ": " + message);
			return new FBResult(path == "/me/photos" ? JsonSerializer.Serialize(new { id = id, post_id = "me_" + id }) : JsonSerializer.Serialize(new { id = "me_" + id }));
		}
		return new FBResult("{\"error\":{\"message\":\"(#200) Permissions error\"}}", "403 Forbidden");
	}

	/// <summary>
	/// filters, excludeIds, data and title are ignored in this stub. When to is null, it sends to
	/// the host's friends in list order, up to maxRecipients, where the SDK lets the user choose in
	/// a dialog.
	/// </summary>
	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		if (Facebook.FacebookHost.UserCancelsRequest)
		{
			callback(new FBResult("{\"cancelled\":true}"));
			return;
		}
		string[] recipients = to ?? Facebook.FacebookHost.Friends.Select((name, i) => "friend" + i).Take(maxRecipients ?? int.MaxValue).ToArray();
		Facebook.FacebookHost.Requests.Add(recipients);
		callback(new FBResult(JsonSerializer.Serialize(new { request = (++lastId).ToString(), to = recipients })));
	}
}

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST
	}

	/// <summary>Not Facebook SDK API: the stand-in account's user, set and read by the host.</summary>
	public static class FacebookHost
	{
		public static bool UserRefusesLogin;
		public static bool UserCancelsRequest;
		public static readonly HashSet<string> RefusedPermissions = new HashSet<string>();
		public static readonly List<string> Friends = new List<string>();
		public static readonly List<string[]> Requests = new List<string[]>();
		public static readonly List<string> Posts = new List<string>();

		static FacebookHost()
		{
			Host.Resetting += () =>
			{
				UserRefusesLogin = false;
				UserCancelsRequest = false;
				RefusedPermissions.Clear();
				Friends.Clear();
				Requests.Clear();
				Posts.Clear();
			};
		}
	}
}

namespace Facebook.MiniJSON
{
	/// <summary>Parses JSON into Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool and null.</summary>
	public static class Json
	{
		/// <summary>
		/// A null json throws ArgumentNullException, which the catch does not handle, while
		/// MiniJSON's Deserialize returns null.
		/// </summary>
		public static object Deserialize(string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return Convert(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
				case JsonValueKind.Array:
					return e.EnumerateArray().Select(Convert).ToList();
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
