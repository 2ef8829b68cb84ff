// Stand-in for the Unity engine (Debug, Time, PlayerPrefs, Application, Screen, Input, SystemInfo,
// QualitySettings), written for this project. Logs go to standard output; PlayerPrefs is a JSON file under
// Application.persistentDataPath; the device is this machine.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		/// <summary>
		/// Always true here, whereas in Unity it is true only in the editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

		static void Write(LogType type, object message)
		{
			var text = message == null ? "Null" : message.ToString();
			var exception = message as Exception;
			if (exception != null) text = exception.GetType().Name + ": " + exception.Message;
			var prefix = type == LogType.Log ? "" : "[" + type + "] ";
			Console.Out.WriteLine(prefix + (exception != null ? exception.ToString() : text));
			Application.RaiseLog(text, exception != null ? exception.StackTrace ?? "" : "", type);
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static int frameCount { get; private set; }

		internal static void Advance(float delta)
		{
			frameCount++;
			deltaTime = Math.Min(delta, maximumDeltaTime);
			time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = 0f; frameCount = 0; fixedDeltaTime = 0.02f; maximumDeltaTime = 1f / 3f; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
					values = System.IO.File.Exists(File) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, object>();
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		// a key holding another type reads as the default, as in Unity
		public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return Values.TryGetValue(key, out v) && (v is double || v is float) ? Convert.ToSingle(v) : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void Save()
		{
			if (values == null) return;
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(values, Formatting.Indented));
		}
		internal static void Forget() { values = null; }
	}

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

		public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
		public static string streamingAssetsPath { get { return Path.Combine(Path.GetDirectoryName(EngineHost.ResourcesRoot ?? "Assets/Resources"), "StreamingAssets"); } }
		/// <summary>
		/// A fixed "1.0", whereas Unity returns the version set for the build.
		/// </summary>
		public static string version { get { return "1.0"; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
		/// <summary>
		/// Only logs the address, whereas Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		// nothing is drawn, so the screenshot is a blank screen-sized picture
		public static void CaptureScreenshot(string filename)
		{
			var path = Path.Combine(persistentDataPath, filename);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			System.IO.File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
		}
	}

	/// <summary>
	/// A fixed portrait size of 1080 by 1920, whereas Unity reports the real window or display.
	/// </summary>
	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
		public float maximumPossiblePressure { get; set; }
	}

	// no keys or clicks; a finger is on the screen only where the host or a test presses a UI object (the
	// EventSystem's Select): down for the coming frame, lifted the frame after
	public static class Input
	{
		static readonly List<Touch> touches = new List<Touch>();
		static readonly List<Touch> pressed = new List<Touch>();

		public static bool multiTouchEnabled { get; set; } = true;
		public static bool touchPressureSupported { get { return false; } }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touches.Count) throw new ArgumentException("Index out of bounds.");
			return touches[index];
		}
		internal static void Press(Vector2 position) { pressed.Add(new Touch { position = position, phase = TouchPhase.Began }); }
		// each frame the lifted touches go, the ones down lift and the new presses come down
		internal static void NextFrame()
		{
			touches.RemoveAll(t => t.phase == TouchPhase.Ended);
			for (int i = 0; i < touches.Count; i++) touches[i] = new Touch { position = touches[i].position, phase = TouchPhase.Ended };
			touches.AddRange(pressed);
			pressed.Clear();
		}
		internal static void Reset() { touches.Clear(); pressed.Clear(); }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Megabytes the garbage collector counts as available to this process, which can be less
		/// than the machine's physical memory that Unity reports.
		/// </summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
	}

	// the project's quality levels; a new process starts at the highest
	public static class QualitySettings
	{
		static int level = names.Length - 1;
		public static string[] names { get { return new[] { "LOW", "MID", "HIGH" }; } }
		public static int vSyncCount { get; set; } = 1;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; Debug.Log("Quality level: " + names[index]); }
		internal static void Reset() { level = names.Length - 1; }
	}

	public static class AndroidJNIHelper
	{
		public static bool debug { get; set; }
	}
}
