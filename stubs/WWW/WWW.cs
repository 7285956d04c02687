// Stand-in for Unity's WWW, Caching and AssetBundle: real HTTP GETs (host rewritten to UNITY_WWW_BASE), bundles as JSON prefab arrays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cts = new CancellationTokenSource();
		volatile bool done;
		volatile float prog;
		byte[] data;
		string err;

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1 : prog; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? data ?? new byte[0] : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public override bool keepWaiting { get { return !done; } }
		public Texture2D texture { get { var t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }
		public AssetBundle assetBundle { get { return done && err == null ? new AssetBundle(text) : null; } }

		public WWW(string url) : this(url, null) { }

		WWW(string url, string cacheFile)
		{
			this.url = url;
			if (cacheFile != null && File.Exists(cacheFile)) { data = File.ReadAllBytes(cacheFile); done = true; return; }
			Busy(1);
			var target = Rewrite(url);
			// A thread of its own, so a busy thread pool does not hold the bytes back.
			new Thread(() => {
				try {
					using (var resp = client.Send(new HttpRequestMessage(HttpMethod.Get, target), HttpCompletionOption.ResponseHeadersRead, cts.Token)) {
						long total = resp.Content.Headers.ContentLength ?? -1;
						var ms = new MemoryStream();
						using (var s = resp.Content.ReadAsStream(cts.Token)) {
							var buf = new byte[8192];
							int n;
							while ((n = s.Read(buf, 0, buf.Length)) > 0) {
								ms.Write(buf, 0, n);
								if (total > 0) prog = Math.Min(0.99f, (float)ms.Length / total);
							}
						}
						data = ms.ToArray();
						if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
						else if (cacheFile != null) { Directory.CreateDirectory(Path.GetDirectoryName(cacheFile)); File.WriteAllBytes(cacheFile, data); }
					}
				} catch (Exception ex) {
					err = ex is OperationCanceledException ? "aborted" : ex.InnerException?.Message ?? ex.Message;
				}
				done = true;
				Busy(-1);
			}) { IsBackground = true }.Start();
		}

		static void Busy(int d) { lock (client) Engine.WwwInFlight = Math.Max(0, Engine.WwwInFlight + d); }

		// Scheme and host (with port) go to UNITY_WWW_BASE when set; path and query stay.
		static string Rewrite(string url)
		{
			var b = Environment.GetEnvironmentVariable("UNITY_WWW_BASE");
			Uri u;
			if (string.IsNullOrEmpty(b) || !Uri.TryCreate(url, UriKind.Absolute, out u) || !u.Scheme.StartsWith("http")) return url;
			return b.TrimEnd('/') + u.PathAndQuery;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, Caching.PathOf(url, version)); }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public void LoadImageIntoTexture(Texture2D tex) { if (bytes.Length > 0) tex.LoadImage(bytes); }
		public void Dispose() { if (!done) cts.Cancel(); }
	}

	public static class Caching
	{
		static string Dir { get { return Path.Combine(Application.persistentDataPath, "cache", "bundles"); } }
		// Keyed by the URL's path, as the host part is rewritten to UNITY_WWW_BASE anyway.
		internal static string PathOf(string url, int version)
		{
			Uri u;
			var h = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Uri.TryCreate(url, UriKind.Absolute, out u) ? u.AbsolutePath : url)));
			return Path.Combine(Dir, h + "_" + version);
		}
		public static bool IsVersionCached(string url, int version) { return File.Exists(PathOf(url, version)); }
		public static bool CleanCache()
		{
			// This always reports true; Unity's CleanCache returns false while cached content is
			// in use.
			if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
			return true;
		}
	}

	// A bundle file is a JSON array of prefabs (the Resources prefab form); LoadAsset builds the one of that name.
	public class AssetBundle : Object
	{
		readonly Dictionary<string, string> prefabs = new Dictionary<string, string>();
		readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

		internal AssetBundle(string json)
		{
			using (var doc = JsonDocument.Parse(json))
				foreach (var e in doc.RootElement.EnumerateArray()) prefabs[e.GetProperty("name").GetString()] = e.GetRawText();
		}

		public Object LoadAsset(string name)
		{
			GameObject go;
			if (!loaded.TryGetValue(name, out go) && prefabs.ContainsKey(name)) loaded[name] = go = Prefabs.FromJson(prefabs[name]);
			return go == null ? null : go;
		}
	}
}
