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

	public interface IResult { string Error { get; } string RawResult { get; } bool Cancelled { get; } IDictionary<string, object> ResultDictionary { get; } }
	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IGraphResult : IResult { IList<object> ResultList { get; } Texture2D Texture { get; } }
	public interface IAppLinkResult : IResult { string Url { get; } string TargetUrl { get; } string Ref { get; } IDictionary<string, object> Extras { get; } }
	public interface IAppRequestResult : IResult { string RequestID { get; } IEnumerable<string> To { get; } }
	public interface IShareResult : IResult { string PostId { get; } }

	class Result : ILoginResult, IGraphResult, IAppLinkResult, IAppRequestResult, IShareResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
		public AccessToken AccessToken { get; set; }
		public IList<object> ResultList { get; set; }
		public Texture2D Texture { get; set; }
		public string Url { get; set; } = "";
		public string TargetUrl { get; set; } = "";
		public string Ref { get; set; } = "";
		public IDictionary<string, object> Extras { get; set; }
		public string RequestID { get; set; }
		public IEnumerable<string> To { get; set; }
		public string PostId { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; internal set; }
		public string UserId { get; internal set; }
		public DateTime ExpirationTime { get; internal set; }
		public DateTime? LastRefresh { get; internal set; }
		public IEnumerable<string> Permissions { get; internal set; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; internal set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }
		public static string AppId { get; private set; } = "0";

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
		public static void ActivateApp() { Debug.Log("FB.ActivateApp"); }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(permissions, callback); }
		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(permissions, callback); }
		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var r = new Result();
			if (!IsInitialized) r.Error = "FB.Init() has not been called";
			else {
				var old = AccessToken.CurrentAccessToken;
				var id = Profile().GetProperty("id").GetString();
				AccessToken.CurrentAccessToken = r.AccessToken = new AccessToken {
					TokenString = old?.TokenString ?? Guid.NewGuid().ToString("N"), UserId = id,
					ExpirationTime = DateTime.Now.AddDays(60), LastRefresh = DateTime.Now,
					Permissions = (old?.Permissions ?? new string[0]).Union(permissions ?? new string[0]).ToList() };
				r.RawResult = JsonSerializer.Serialize(new { user_id = id, access_token = r.AccessToken.TokenString, permissions = string.Join(",", r.AccessToken.Permissions) });
			}
			Answer(callback, r);
		}
		public static void LogOut() { Debug.Log("FB.LogOut"); AccessToken.CurrentAccessToken = null; }

		// Graph API: "me?fields=a,b" answers the profile filtered to the asked fields.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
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
				foreach (var p in me) r.ResultDictionary[p.Key] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : (object)p.Value.GetRawText();
			}
			Answer(callback, r);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			var r = new Result { RequestID = Guid.NewGuid().ToString("N").Substring(0, 15), To = (to ?? new string[0]).ToList() };
			if (!IsLoggedIn) r.Error = "Not logged in";
			else r.RawResult = JsonSerializer.Serialize(new { request = r.RequestID, to = string.Join(",", r.To) });
			Answer(callback, r);
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			var r = new Result { PostId = Guid.NewGuid().ToString("N").Substring(0, 15) };
			if (!IsLoggedIn) r.Error = "Not logged in";
			else r.RawResult = JsonSerializer.Serialize(new { id = r.PostId, link = contentURL?.ToString(), title = contentTitle });
			Answer(callback, r);
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
			Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			ShareLink(link, linkName, linkDescription, picture, callback);
		}

		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) { Answer(callback, new Result { RawResult = "{}" }); }

		static JsonElement Profile()
		{
			var path = Path.Combine(AppContext.BaseDirectory, "stubs", "Facebook", "profile.json");
			using (var doc = JsonDocument.Parse(File.ReadAllText(path))) return doc.RootElement.Clone();
		}
	}
}
