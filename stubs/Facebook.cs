// Stand-in for the Facebook SDK for Unity (Facebook.Unity) and its MiniJSON (Facebook.MiniJSON): sign-in signs in one
// local user (name from GAME_FB_USER, default "Local Player"); the Graph API answers that user's "/me" fields, a
// placeholder picture address and an empty friends list, at once through the callback. No network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public enum HttpMethod { GET }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }

	class Result : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; internal set; }
		public string UserId { get; internal set; }
	}

	public static class FB
	{
		const string UserId = "100000000000001";
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp() { }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			if (IsInitialized)
				AccessToken.CurrentAccessToken = new AccessToken { UserId = UserId, TokenString = "local-token-" + UserId };
			var r = new Result { Error = IsInitialized ? null : "FB.Init has not been called" };
			r.RawResult = Json.Serialize(IsLoggedIn ? new Dictionary<string, object> { ["user_id"] = UserId, ["access_token"] = AccessToken.CurrentAccessToken.TokenString } : new Dictionary<string, object> { ["error"] = r.Error });
			callback?.Invoke(r);
		}

		public static void API(string query, HttpMethod method, IDictionary<string, string> formData, FacebookDelegate<IGraphResult> callback)
		{
			string[] q = query.Split('?');
			string path = q[0].Trim('/');
			var answer = new Dictionary<string, object>();
			string name = Environment.GetEnvironmentVariable("GAME_FB_USER");
			name = string.IsNullOrEmpty(name) ? "Local Player" : name;
			var user = new Dictionary<string, object> { ["id"] = UserId, ["name"] = name, ["first_name"] = name.Split(' ')[0], ["last_name"] = name.Split(' ').Last() };
			var r = new Result();
			if (!IsLoggedIn)
				r.Error = "Not logged in";
			else if (path == "me" || path == UserId)
			{
				string fields = q.Length > 1 ? q[1].Split('&').Select(p => p.Split('=')).Where(p => p[0] == "fields").Select(p => p.Last()).FirstOrDefault() : null;
				foreach (string f in (fields ?? "id,name").Split(',').Append("id"))
					if (user.TryGetValue(f, out object v))
						answer[f] = v;
			}
			else if (path.EndsWith("/picture"))
				answer["data"] = new Dictionary<string, object> { ["url"] = "local://facebook/" + path, ["width"] = 100L, ["height"] = 100L, ["is_silhouette"] = true };
			else if (path.EndsWith("/friends"))
				answer["data"] = new List<object>();
			else
				r.Error = "Unknown path: " + path;
			r.RawResult = Json.Serialize(r.Error == null ? answer : new Dictionary<string, object> { ["error"] = r.Error });
			callback?.Invoke(r);
		}
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			using var doc = JsonDocument.Parse(json);
			return Convert(doc.RootElement);
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string Serialize(object obj)
		{
			return JsonSerializer.Serialize(obj);
		}
	}
}
