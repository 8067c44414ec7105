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
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float fixedDeltaTime { get { return PlayerLoop.frameTime * scale; } set { } }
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

	public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }
	public enum LogType { Error, Assert, Warning, Log, Exception }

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
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isEditor { get { return false; } }
		/// <summary>The last address given to OpenURL; nothing is opened.</summary>
		public static string lastOpenedURL { get; private set; }
		public static event Action<string, string, LogType> logMessageReceived;

		public static void LoadLevel(string name) { PlayerLoop.LoadLevel(name); }
		public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL " + url); }
		public static void Quit() { }

		internal static void RaiseLog(string message, string stack, LogType type)
		{
			Action<string, string, LogType> handler = logMessageReceived;
			if (handler != null) handler(message, stack, type);
		}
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
			Application.RaiseLog(text, string.Empty, type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class QualitySettings
	{
		static int level = 2;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public static class SystemInfo
	{
		public static int systemMemorySize { get { return 4096; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text ?? string.Empty); } }
		public TextAsset() { text = string.Empty; }
		public TextAsset(string text) { this.text = text; }
	}

	public class Texture : Object
	{
		public int width { get; set; } = 4;
		public int height { get; set; } = 4;
	}
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; foreach (var p in source.properties) properties[p.Key] = p.Value; name = source.name; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { object v; return properties.TryGetValue("_MainTex_ST", out v) ? (Vector2)v : Vector2.one; } set { properties["_MainTex_ST"] = value; } }
		public void SetColor(string name, Color c) { properties[name] = c; }
		public Color GetColor(string name) { object v; return properties.TryGetValue(name, out v) ? (Color)v : Color.white; }
		public void SetFloat(string name, float f) { properties[name] = f; }
		public float GetFloat(string name) { object v; return properties.TryGetValue(name, out v) ? (float)v : 0; }
		public void SetTexture(string name, Texture t) { properties[name] = t; }
		public Texture GetTexture(string name) { object v; return properties.TryGetValue(name, out v) ? (Texture)v : null; }
		public void SetTextureOffset(string name, Vector2 o) { properties[name + "_Offset"] = o; }
		public Vector2 GetTextureOffset(string name) { object v; return properties.TryGetValue(name + "_Offset", out v) ? (Vector2)v : Vector2.zero; }
		public bool HasProperty(string name) { return true; }
	}
	public class AudioClip : Object
	{
		public float length { get; set; }
	}
	public class RuntimeAnimatorController : Object { }
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
		public void CombineMeshes(CombineInstance[] combine) { }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { }
		public void Clear() { }
	}
	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}
	public struct Matrix4x4 { }

	/// <summary>Nothing is drawn, so there is nothing to batch.</summary>
	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
}
