// Stand-in for the Facebook SDK for Unity (Facebook.Unity) and its MiniJSON (Facebook.MiniJSON): sign-in signs in one
// local user, "Local Player"; the Graph API answers "/me" with that user's id and name, and a placeholder picture
// address, at once through the callback. No network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.Unity
{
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
		public bool Cancelled => false;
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
		const string UserId = "100000000000001", UserName = "Local Player";
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		// A new start of the game is a new process: not initialized, signed out.
		internal static void Reset()
		{
			IsInitialized = false;
			AccessToken.CurrentAccessToken = null;
		}

		public static void Init(Action onInitComplete)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp() { }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
		{
			Result r = new Result();
			if (IsInitialized)
			{
				AccessToken.CurrentAccessToken = new AccessToken { UserId = UserId, TokenString = "local-token-" + UserId };
				r.RawResult = JsonSerializer.Serialize(new Dictionary<string, object> { ["user_id"] = UserId, ["access_token"] = AccessToken.CurrentAccessToken.TokenString });
			}
			else
				r.Error = "FB.Init has not been called";
			callback?.Invoke(r);
		}

		// "/me?fields=name" answers the id and name; "{id}/picture?" a placeholder address.
		public static void API(string query, HttpMethod method, Dictionary<string, string> formData, Action<IGraphResult> callback)
		{
			string path = query.Split('?')[0].Trim('/');
			Dictionary<string, object> answer = new Dictionary<string, object>();
			Result r = new Result();
			if (!IsLoggedIn)
				r.Error = "Not logged in";
			else if (path == "me")
			{
				answer["id"] = UserId;
				answer["name"] = UserName;
			}
			else if (path.EndsWith("/picture"))
				answer["data"] = new Dictionary<string, object> { ["url"] = "local://facebook/" + path, ["is_silhouette"] = true };
			else
				r.Error = "Unknown path: " + path;
			r.RawResult = JsonSerializer.Serialize(r.Error == null ? answer : new Dictionary<string, object> { ["error"] = r.Error });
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
			using JsonDocument doc = JsonDocument.Parse(json);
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
	}
}
