// Stand-in for Unity's Input, KeyCode, Time, Debug, Application, Resources, PlayerPrefs (a plain text file) and WWW (a real HTTP GET) (plain engine stand-in, not the real engine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum KeyCode
	{
		Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow
	}

	// Keys and axes are set by the host's key/hold/release/axis commands.
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }

		internal static void Press(KeyCode k, bool tap)
		{
			if (tap || !held.Contains(k)) down.Add(k);
			held.Add(k);
			if (tap) tapped.Add(k);
		}
		internal static void Release(KeyCode k) { held.Remove(k); }
		internal static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void EndFrame()
		{
			down.Clear();
			foreach (KeyCode k in tapped) held.Remove(k);
			tapped.Clear();
		}
		internal static void Clear() { held.Clear(); down.Clear(); tapped.Clear(); axes.Clear(); }
	}

	// Simulated time: every frame lasts 1/60 s.
	public static class Time
	{
		public static float time { get { return (float)EngineHost.now; } }
		public static float deltaTime { get { return EngineHost.FrameTime; } }
	}

	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { EngineHost.Out.WriteLine(Text(message)); }
		/// <summary>
		/// Warnings and errors are written exactly like plain log lines. Unity marks them with
		/// their own log level.
		/// </summary>
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Log(message); }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static string loadedLevelName { get { return EngineHost.loadedLevel; } }
		// At the end of the frame: every root not kept by DontDestroyOnLoad goes, then the scene is built.
		public static void LoadLevel(string name) { EngineHost.pendingLoad = name; }
	}

	// The assets the start registered, by path; a folder includes its subfolders.
	public static class Resources
	{
		static Object Pick(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset)) return asset;
			GameObject g = asset as GameObject;
			return g != null && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
		}
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (KeyValuePair<string, Object> kv in EngineHost.resources)
				if (string.Equals(kv.Key, path, StringComparison.OrdinalIgnoreCase)) { Object o = Pick(kv.Value, systemTypeInstance); if (o != null) return o; }
			return null;
		}
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string folder = path.Trim('/');
			List<Object> found = new List<Object>();
			foreach (KeyValuePair<string, Object> kv in EngineHost.resources)
			{
				if (folder.Length > 0 && !string.Equals(kv.Key, folder, StringComparison.OrdinalIgnoreCase)
					&& !kv.Key.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase)) continue;
				Object o = Pick(kv.Value, systemTypeInstance);
				if (o != null) found.Add(o);
			}
			return found.ToArray();
		}
		/// <summary>
		/// Nothing is unloaded here; the call only returns a new AsyncOperation, unlike Unity,
		/// which frees unreferenced assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	// A plain text file, one "type<TAB>key<TAB>value" a line, written on every change. The path comes
	// from EngineHost.Reset, else PLAYERPREFS_PATH, else ~/.arena-shooter/PlayerPrefs.txt.
	public static class PlayerPrefs
	{
		static string path;
		static Dictionary<string, object> data;

		internal static void Open(string file)
		{
			path = file ?? Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
			if (string.IsNullOrEmpty(path))
				path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".arena-shooter", "PlayerPrefs.txt");
			data = new Dictionary<string, object>();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), v = Unescape(p[2]);
				int i;
				float f;
				if (p[0] == "int" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) data[key] = i;
				else if (p[0] == "float" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) data[key] = f;
				else if (p[0] == "string") data[key] = v;
			}
		}
		static Dictionary<string, object> D { get { if (data == null) Open(null); return data; } }
		static void Set(string key, object value) { D[key] = value; Save(); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { object v; return D.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return D.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return D.ContainsKey(key); }
		public static void DeleteKey(string key) { if (D.Remove(key)) Save(); }
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in D)
			{
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			try
			{
				string dir = Path.GetDirectoryName(Path.GetFullPath(path));
				if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
				File.WriteAllText(path, sb.ToString());
			}
			catch (Exception e) { Debug.Log("PlayerPrefs: cannot save " + path + ": " + e.Message); }
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}

	// A real HTTP GET in the background; a coroutine that yields it resumes when it is done.
	public class WWW : CustomYieldInstruction
	{
		readonly string m_Url;
		volatile bool m_Done;
		string m_Text = "", m_Error;
		byte[] m_Bytes = new byte[0];

		public WWW(string url)
		{
			m_Url = url;
			Fetch();
		}

		// Awaited, not blocking a pool thread: many checks at once would starve the pool.
		async void Fetch()
		{
			try
			{
				// The proxy is read at each request: HttpClient's default proxy is fixed per process.
				string proxy = null;
				if (m_Url.StartsWith("https:", StringComparison.OrdinalIgnoreCase))
					proxy = Environment.GetEnvironmentVariable("https_proxy") ?? Environment.GetEnvironmentVariable("HTTPS_PROXY");
				if (string.IsNullOrEmpty(proxy)) proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
				using (HttpClientHandler handler = new HttpClientHandler())
				{
					handler.UseProxy = !string.IsNullOrEmpty(proxy);
					if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
					// Requests here give up after 15 seconds, and the failure message lands in
					// error. Unity's WWW has no timeout setting.
					using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(15) })
					using (HttpResponseMessage r = await client.GetAsync(m_Url))
					{
						m_Bytes = await r.Content.ReadAsByteArrayAsync();
						m_Text = Encoding.UTF8.GetString(m_Bytes);
						if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
			}
			catch (Exception e) { m_Error = e.GetBaseException().Message; }
			m_Done = true;
		}

		public string text { get { return m_Done ? m_Text : ""; } }
		// Null on success, the failure's message otherwise.
		public string error { get { return m_Done ? m_Error : null; } }
		public override bool keepWaiting { get { return !m_Done; } }

		// Form-style escaping: spaces become '+', other reserved characters %xx.
		public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s); }
	}
}
