// Stand-in for the rest of the Unity engine the scripts call (UnityEngine): log, application, screen, time,
// input, camera, resources, textures, audio, canvas and the enums. Settings come from the environment:
// BALLS3D_CACHE_DIR (Application.temporaryCachePath).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public enum SystemLanguage { Arabic, Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Indonesian, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Thai, Turkish, Vietnamese }

	public static class Application
	{
		public static int targetFrameRate;
		/// <summary>
		/// Fixed to Android here; Unity reports the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		public static string temporaryCachePath
		{
			get { return Directory.CreateDirectory(Engine.setting("BALLS3D_CACHE_DIR", Path.Combine(Path.GetTempPath(), "balls3d-cache"))).FullName; }
		}

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
	}

	public static class Time
	{
		/// <summary>
		/// A fixed step here; in Unity, deltaTime in Update is the measured time of the last frame.
		/// </summary>
		public static float deltaTime = 0.02f;
		public static float time;
	}

	public struct Touch
	{
		public Vector2 position;
	}

	// the host sets the pointer: a mouse button, or one touch on the phone
	public static class Input
	{
		public static Vector3 mousePosition;
		private static bool pressed, released;

		public static void SetPointer(bool down, Vector2 position)
		{
			released = pressed && !down;
			pressed = down;
			mousePosition = position;
		}

		internal static void endFrame() { released = false; }

		/// <summary>
		/// The button number is ignored here, unlike in Unity, where 0, 1 and 2 are separate mouse
		/// buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return pressed; }
		public static bool GetMouseButtonUp(int button) { return released; }
		public static int touchCount { get { return pressed ? 1 : 0; } }
		public static Touch GetTouch(int index) { return new Touch { position = mousePosition }; }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get {
				GameObject camera = Engine.objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy);
				return camera == null ? null : camera.GetComponent<Camera>();
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}
	}

	// loads the assets under Resources beside the build output, by path without extension
	public static class Resources
	{
		internal static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		private static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static void reset() { loaded = new Dictionary<string, Object>(); }

		public static T Load<T>(string path) where T : Object
		{
			Object asset;
			if (!loaded.TryGetValue(path, out asset)) {
				string dir = Path.Combine(root, Path.GetDirectoryName(path));
				string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
				if (files.Length == 0) return null;
				string name = Path.GetFileName(path);
				if (typeof(T) == typeof(GameObject)) {
					asset = new GameObject(name, false);
				}
				else if (typeof(T) == typeof(Sprite)) {
					Texture2D texture = new Texture2D(0, 0);
					texture.LoadImage(File.ReadAllBytes(files[0]));
					asset = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				}
				else {
					asset = (Object)Activator.CreateInstance(typeof(T));
				}
				asset.name = name;
				loaded[path] = asset;
			}
			return asset as T;
		}
	}

	public class Font : Object { }

	public class AudioClip : Object { }

	public enum TextureFormat { ARGB32, RGBA32, RGB24 }

	// no pixels are drawn: a texture knows its size and the image it was loaded from
	public class Texture2D : Object
	{
		public int width, height;
		private byte[] image = new byte[0];

		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
		{
			this.width = width;
			this.height = height;
		}

		// the size from a PNG's header
		public bool LoadImage(byte[] data)
		{
			// Only a PNG header is read here and no pixels are decoded; Unity's LoadImage also
			// accepts JPG and loads the pixels.
			if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			image = data;
			return true;
		}

		public byte[] EncodeToPNG() { return image; }
		/// <summary>
		/// Returns the loaded bytes unchanged, unlike Unity, which encodes the pixels as JPG.
		/// </summary>
		public byte[] EncodeToJPG() { return image; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1;
		public bool isPlaying;

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// Plays nothing here; in Unity the clip sounds once.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
