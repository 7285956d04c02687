// Stand-in for the Facebook Unity SDK (Facebook.Unity): sign-in and Graph answers from stubs/Facebook/profile.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult { string Error { get; } string RawResult { get; } }
	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IGraphResult : IResult { }
	public interface IAppLinkResult : IResult { string Url { get; } }
	public interface IAppRequestResult : IResult { }
	public interface IShareResult : IResult { }

	class Result : ILoginResult, IGraphResult, IAppLinkResult, IAppRequestResult, IShareResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public AccessToken AccessToken { get; set; }
		public string Url { get; set; } = "";
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; internal set; }
		public IEnumerable<string> Permissions { get; internal set; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; internal set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		static void Answer<T>(FacebookDelegate<T> cb, Result r) where T : IResult
		{
			Debug.Log("FB: " + typeof(T).Name + " " + (r.Error ?? r.RawResult));
			if (cb != null) Engine.Later(() => cb((T)(object)r));
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			Debug.Log("FB.Init");
			Engine.Later(0.1f, () => { IsInitialized = true; onInitComplete?.Invoke(); }); // the SDK loads for a while, past the first Start
		}

		/// <summary>
		/// Shows no login dialog, unlike the real SDK, where the user decides. Once Init has
		/// finished, every asked permission is granted and added to those of the current token.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			var r = new Result();
			if (!IsInitialized) r.Error = "FB.Init() has not been called";
			else {
				var old = AccessToken.CurrentAccessToken;
				var id = Profile().GetProperty("id").GetString();
				AccessToken.CurrentAccessToken = r.AccessToken = new AccessToken {
					TokenString = old?.TokenString ?? Guid.NewGuid().ToString("N"),
					Permissions = (old?.Permissions ?? new string[0]).Union(permissions ?? new string[0]).ToList() };
				r.RawResult = JsonSerializer.Serialize(new { user_id = id, access_token = r.AccessToken.TokenString, permissions = string.Join(",", r.AccessToken.Permissions) });
			}
			Answer(callback, r);
		}
		public static void LogOut() { Debug.Log("FB.LogOut"); AccessToken.CurrentAccessToken = null; }

		// Graph API: "me?fields=a,b" answers the profile filtered to the asked fields.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			// Only a GET on me is answered, from the local profile file. Any other path or method
			// gets an error, whereas the real SDK queries the Graph API.
			var r = new Result();
			var parts = query.TrimStart('/').Split('?');
			if (!IsLoggedIn) r.Error = "An active access token must be used to query information about the current user.";
			else if (parts[0] != "me" || method != HttpMethod.GET) r.Error = "Unsupported request: " + method + " " + query;
			else {
				var fields = parts.Length > 1 ? parts[1].Split('&').Where(p => p.StartsWith("fields=")).SelectMany(p => Uri.UnescapeDataString(p.Substring(7)).Split(',')).ToList() : new List<string> { "id", "name" };
				var me = new Dictionary<string, JsonElement>();
				foreach (var p in Profile().EnumerateObject())
					if (fields.Contains(p.Name) || p.Name == "id") me[p.Name] = p.Value.Clone();
				r.RawResult = JsonSerializer.Serialize(me);
			}
			Answer(callback, r);
		}

		/// <summary>
		/// Shows no request dialog, unlike the SDK. A logged-in call always succeeds with a made-up
		/// request id.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			var r = new Result();
			if (!IsLoggedIn) r.Error = "Not logged in";
			else r.RawResult = JsonSerializer.Serialize(new { request = Guid.NewGuid().ToString("N").Substring(0, 15), to = string.Join(",", to ?? new string[0]) });
			Answer(callback, r);
		}

		/// <summary>
		/// Opens no share dialog, unlike the SDK. A logged-in call always succeeds with a made-up
		/// post id.
		/// </summary>
		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			var r = new Result();
			if (!IsLoggedIn) r.Error = "Not logged in";
			else r.RawResult = JsonSerializer.Serialize(new { id = Guid.NewGuid().ToString("N").Substring(0, 15), link = contentURL?.ToString(), title = contentTitle });
			Answer(callback, r);
		}

		static JsonElement Profile()
		{
			var path = Path.Combine(AppContext.BaseDirectory, "stubs", "Facebook", "profile.json");
			using (var doc = JsonDocument.Parse(File.ReadAllText(path))) return doc.RootElement.Clone();
		}
	}
}
