// Stand-in for the Unity engine's Time, Application, Debug, Screen, QualitySettings, SystemInfo,
// the asset types that are only held (TextAsset, Texture, Material, AudioClip, Mesh, ...) and the
// script attributes. Nothing is drawn or heard; values are kept.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Only the frame steps that Advance adds go into this value, so it stays fixed until the
		/// next frame. Unity's is wall-clock time and moves even within a frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get { return scale; } set { scale = Math.Max(0, value); } }

		internal static void Advance(float frame)
		{
			frameCount++;
			unscaledDeltaTime = frame;
			unscaledTime += frame;
			deltaTime = frame * scale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			scale = 1;
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
			frameCount = 0;
		}
	}

	public enum LogType { Error, Warning, Log, Exception }

	public static class Application
	{
		/// <summary>The save folder: the PERSISTENT_DATA_PATH environment variable, else a folder in the
		/// user's local application data.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ActionRPG");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static string loadedLevelName { get; internal set; } = string.Empty;

		public static void LoadLevel(string name) { PlayerLoop.LoadLevel(name); }
		/// <summary>The last address opened, for tests to read.</summary>
		public static string openedURL;
		/// <summary>Nothing is opened; the address is logged and kept.</summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); openedURL = url; }
	}

	public sealed class Logger
	{
		public bool logEnabled = Environment.GetEnvironmentVariable("UNITY_LOG") != "0";
	}

	public static class Debug
	{
		public static readonly Logger unityLogger = new Logger();

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			if (unityLogger.logEnabled) Console.Error.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1920 by 1080, where Unity reports the real window or display size.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public static class QualitySettings
	{
		/// <summary>
		/// Always level 2, where Unity returns the level set in the project or by SetQualityLevel.
		/// </summary>
		public static int GetQualityLevel() { return 2; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Fixed figures, where Unity reports the machine's real memory sizes.
		/// </summary>
		public static int systemMemorySize { get { return 4096; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		internal TextAsset(string text) { this.text = text; }
	}

	public class Texture : Object { }
	public class Material : Object
	{
		readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
		public Color color = Color.white;
		public void SetTextureOffset(string name, Vector2 offset) { textureOffsets[name] = offset; }
	}
	public class AudioClip : Object
	{
		public float length { get; set; }
	}
	public class RuntimeAnimatorController : Object { }
	public class Mesh : Object
	{
		public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
	}

	/// <summary>Nothing is drawn, so there is nothing to batch.</summary>
	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
