// Stand-in for Unity's PlayerPrefs and WWW (UnityEngine).
// PlayerPrefs: one file, playerprefs.json, in the folder BALLS3D_PREFS_DIR names (default: the user's local data
// folder, balls3d), so values survive a restart. WWW: a real HTTP GET; BALLS3D_HOSTS ("host=base-url,...") maps a
// host name to a base URL on this machine, else the request goes out as written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static string file
		{
			get {
				string home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "balls3d");
				return Path.Combine(Engine.setting("BALLS3D_PREFS_DIR", home), "playerprefs.json");
			}
		}

		private static Dictionary<string, string> load()
		{
			return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return load().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> values = load();
			values[key] = value;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, JsonSerializer.Serialize(values));
		}
	}

	// the request is done by the time the coroutine yields it
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private readonly byte[] bytes = new byte[0];
		public readonly string text = "";
		public readonly string error;

		public WWW(string url)
		{
			foreach (string pair in Engine.setting("BALLS3D_HOSTS", "").Split(',', StringSplitOptions.RemoveEmptyEntries)) {
				string[] hostBase = pair.Split('=', 2);
				foreach (string scheme in new[] { "https://", "http://" }) {
					if (url.StartsWith(scheme + hostBase[0] + "/")) url = hostBase[1].TrimEnd('/') + url.Substring(scheme.Length + hostBase[0].Length);
				}
			}
			try {
				bytes = client.GetByteArrayAsync(url).Result;
				text = Encoding.UTF8.GetString(bytes);
			}
			catch (Exception e) {
				error = e.GetBaseException().Message;
				Debug.Log("WWW: " + url + ": " + error);
			}
		}

		public Texture2D texture
		{
			get {
				Texture2D texture = new Texture2D(8, 8);
				texture.LoadImage(bytes);
				return texture;
			}
		}
	}
}
