// Stand-in for the engine's runtime services: Time, Input, Screen, Debug, Application,
// PlayerPrefs (kept in a file), SystemInfo and the immediate-mode GUI.Button.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Fixed by the host: 1/60 s a frame.</summary>
		public static float deltaTime { get; internal set; } = 1f / 60f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		static bool _tapNext, _tapNow;
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>The host taps: the button is down in the next frame only.</summary>
		internal static void Tap() { _tapNext = true; }
		internal static void BeginFrame() { _tapNow = _tapNext; _tapNext = false; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _tapNow; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		IPhonePlayer,
		Android,
	}

	public static class Application
	{
		static string _dataPath, _persistentDataPath, _temporaryCachePath;
		public static bool isPlaying { get; internal set; } = true;
		/// <summary>A desktop player: neither Android nor iPhone.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>The repository's Assets folder (found above the program unless the host sets it).</summary>
		public static string dataPath
		{
			get
			{
				if (_dataPath == null)
				{
					for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null && _dataPath == null; d = d.Parent)
						if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) _dataPath = Path.Combine(d.FullName, "Assets");
				}
				return _dataPath;
			}
			internal set { _dataPath = value; }
		}
		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
		public static string persistentDataPath { get { return Folder(ref _persistentDataPath, "persistent"); } internal set { _persistentDataPath = value; } }
		public static string temporaryCachePath { get { return Folder(ref _temporaryCachePath, "cache"); } internal set { _temporaryCachePath = value; } }

		/// <summary>A folder under the user's home, created when missing.</summary>
		static string Folder(ref string path, string leaf)
		{
			if (path == null) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".weldanex-game", leaf);
			Directory.CreateDirectory(path);
			return path;
		}
	}

	/// <summary>Saved values, kept in PlayerPrefs.json under persistentDataPath so they last between runs.</summary>
	public static class PlayerPrefs
	{
		static string _loadedFrom;
		static Dictionary<string, string> _values;

		static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (_loadedFrom != file)
				{
					_loadedFrom = file;
					_values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return _values;
			}
		}

		static void Write() { File.WriteAllText(_loadedFrom, JsonSerializer.Serialize(_values)); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v;
			int i;
			return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
		}
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); Write(); }
		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}
		public static void SetString(string key, string value) { Values[key] = value; Write(); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Write(); }
		public static void Save() { if (Values != null) Write(); }
	}

	public static class SystemInfo
	{
		/// <summary>Stable for the machine: a hash of its name and user.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public static class GUI
	{
		static readonly HashSet<string> _pressNext = new HashSet<string>(), _pressNow = new HashSet<string>();
		/// <summary>The host presses a button of that text: it is true in the next frame's OnGUI.</summary>
		internal static void Press(string text) { _pressNext.Add(text); }
		internal static void BeginFrame() { _pressNow.Clear(); _pressNow.UnionWith(_pressNext); _pressNext.Clear(); }
		public static bool Button(Rect position, string text) { return _pressNow.Contains(text); }
	}
}
