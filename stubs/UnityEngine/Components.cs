// Stand-in for the Unity engine's built-in components that the scripts use: renderers, camera,
// lights, audio and particles hold their values (nothing is drawn or heard); the Animator keeps the
// state it was told to play (its tag is its name; clips fire no events); the NavMeshAgent moves its
// object straight toward its destination at its speed each frame (there is no mesh).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	namespace Rendering
	{
		public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public Material[] sharedMaterials = new Material[0];
		public bool receiveShadows = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public int lightmapIndex = -1;
		public bool castShadows
		{
			get { return shadowCastingMode != Rendering.ShadowCastingMode.Off; }
			set { shadowCastingMode = value ? Rendering.ShadowCastingMode.On : Rendering.ShadowCastingMode.Off; }
		}
		public Material material
		{
			get { if (sharedMaterial == null) sharedMaterial = new Material(); return sharedMaterial; }
			set { sharedMaterial = value; }
		}
		public Material[] materials { get { return sharedMaterials.Length > 0 ? sharedMaterials : new[] { material }; } set { sharedMaterials = value; } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Bounds bounds { get { return new Bounds(transform.position, lossy()); } }
		Vector3 lossy() { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer
	{
		public float time = 5;
	}
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
	}
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public bool orthographic;
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject g in PlayerLoop.SceneObjects())
				{
					if (g.tag != "MainCamera" || !g.activeInHierarchy) continue;
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			float halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * Math.Max(p.z, 1e-5f);
			float halfW = halfH * aspect;
			return new Vector3((p.x / halfW + 1) / 2 * Screen.width, (p.y / halfH + 1) / 2 * Screen.height, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			float z = screen.z;
			float halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z;
			float halfW = halfH * aspect;
			var local = new Vector3((screen.x / Screen.width * 2 - 1) * halfW, (screen.y / Screen.height * 2 - 1) * halfH, z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 world)
		{
			Vector3 s = WorldToScreenPoint(world);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public Ray ScreenPointToRay(Vector3 screen)
		{
			if (orthographic)
			{
				Vector3 o = ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
				return new Ray(o, transform.forward);
			}
			Vector3 far = ScreenToWorldPoint(new Vector3(screen.x, screen.y, 1));
			return new Ray(transform.position, far - transform.position);
		}
	}

	public enum LightType { Spot, Directional, Point }
	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public float intensity = 1;
		public float range = 10;
		public Color color = Color.white;
		public LightShadows shadows;
		public int cullingMask = -1;
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool ignoreListenerVolume;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float spatialBlend;
		public float minDistance = 1;
		public float maxDistance = 500;
		public int priority = 128;
		float playingSince = -1;
		bool paused;

		/// <summary>Playing from Play until Stop, or until a clip that does not loop has run its length.</summary>
		public bool isPlaying
		{
			get
			{
				if (playingSince < 0 || paused || clip == null) return false;
				return loop || Time.time - playingSince < clip.length || Time.time == playingSince;
			}
		}
		public float time { get { return isPlaying ? Time.time - playingSince : 0; } set { } }
		/// <summary>The clips played with PlayOneShot, most recent last; nothing is heard.</summary>
		public List<AudioClip> oneShots = new List<AudioClip>();

		public void Play() { playingSince = Time.time; paused = false; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { playingSince = -1; paused = false; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
		public void PlayOneShot(AudioClip c) { oneShots.Add(c); }
		public void PlayOneShot(AudioClip c, float volumeScale) { oneShots.Add(c); }
		internal override void CloneFixup(Component original)
		{
			oneShots = new List<AudioClip>();
		}
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public bool loop = true;
		public bool playOnAwake = true;
		public float duration = 1;
		public float startLifetime = 1;
		public float startSpeed = 1;
		public float startSize = 1;
		public Color startColor = Color.white;
		public float emissionRate = 10;
		public bool enableEmission = true;
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public void Play() { playing = true; }
		public void Play(bool withChildren) { playing = true; }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { playing = false; }
		public void Pause() { playing = false; }
		public void Clear() { }
		public void Simulate(float t) { }
		public void Emit(int count) { }
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		internal float started;
		internal float speed;
		public bool IsName(string name) { return state == name || (state != null && state.EndsWith("." + name)); }
		public bool IsTag(string tag) { return state == tag; }
		public int fullPathHash { get { return Animator.StringToHash(state ?? string.Empty); } }
		public int shortNameHash { get { return fullPathHash; } }
		public int tagHash { get { return fullPathHash; } }
		public float length { get { return 1; } }
		public float normalizedTime { get { return (Time.time - started) * speed / length; } }
		public bool loop { get { return false; } }
	}

	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1;
		public bool applyRootMotion;
		public AnimatorCullingMode cullingMode;
		public Avatar avatar;
		string currentState;
		float stateStarted;
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		internal override void CloneFixup(Component original) { parameters = new Dictionary<string, object>(parameters); }

		/// <summary>A stable hash of a state, tag or parameter name.</summary>
		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return h;
			}
		}

		/// <summary>The state last played, for a host or test to read.</summary>
		public string currentStateName { get { return currentState; } }

		public void Play(string stateName) { Play(stateName, -1, 0); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0); }
		public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; stateStarted = Time.time; }
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { state = currentState, started = stateStarted, speed = speed };
		}
		public bool IsInTransition(int layerIndex) { return false; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
		public void Rebind() { }
		public void Update(float deltaTime) { }
	}
	public class Avatar : Object { }

	public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float angularSpeed = 120;
		public float acceleration = 8;
		public float stoppingDistance;
		public float radius = 0.5f;
		public float height = 2;
		public float baseOffset;
		public bool autoBraking = true;
		public bool updatePosition = true;
		public bool updateRotation = true;
		public int avoidancePriority = 50;
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public int areaMask = -1;
		Vector3 target;
		bool pathSet;
		bool stopped;
		Vector3 currentVelocity;

		public Vector3 destination { get { return pathSet ? target : transform.position; } set { SetDestination(value); } }
		public bool hasPath { get { return pathSet; } }
		public bool pathPending { get { return false; } }
		public bool isOnNavMesh { get { return true; } }
		public bool isStopped { get { return stopped; } set { stopped = value; if (value) currentVelocity = Vector3.zero; } }
		public Vector3 velocity { get { return currentVelocity; } set { currentVelocity = value; } }
		public Vector3 desiredVelocity { get { return currentVelocity; } }
		public Vector3 nextPosition { get { return transform.position; } set { transform.position = value; } }
		public Vector3 steeringTarget { get { return destination; } }
		public float remainingDistance { get { return pathSet ? Flat(target - transform.position).magnitude : 0; } }

		static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

		public bool SetDestination(Vector3 point)
		{
			target = point;
			pathSet = true;
			return true;
		}
		public void Stop() { isStopped = true; }
		public void Stop(bool stopUpdates) { isStopped = true; }
		public void Resume() { stopped = false; }
		public void ResetPath() { pathSet = false; currentVelocity = Vector3.zero; }
		public bool Warp(Vector3 position) { transform.position = position; pathSet = false; return true; }
		public void Move(Vector3 offset) { transform.position += offset; }

		/// <summary>One frame of motion, called by the player loop.</summary>
		internal void Tick()
		{
			if (!pathSet || stopped) { if (stopped) currentVelocity = Vector3.zero; return; }
			Vector3 to = Flat(target - transform.position);
			float distance = to.magnitude;
			if (distance <= Math.Max(stoppingDistance, 0.01f))
			{
				currentVelocity = Vector3.zero;
				return;
			}
			float step = Math.Min(speed * Time.deltaTime, distance - stoppingDistance);
			Vector3 dir = to / distance;
			currentVelocity = Time.deltaTime > 0 ? dir * speed : Vector3.zero;
			if (updatePosition) transform.position += dir * Math.Max(step, 0);
			if (updateRotation) transform.rotation = Quaternion.LookRotation(dir);
		}
	}

	public enum NavMeshObstacleShape { Capsule, Box }

	public class NavMeshObstacle : Behaviour
	{
		public bool carving;
		public NavMeshObstacleShape shape = NavMeshObstacleShape.Box;
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public float radius = 0.5f;
		public float height = 1;
		public bool carveOnlyStationary = true;
	}

	public struct NavMeshHit
	{
		public Vector3 position;
		public Vector3 normal;
		public float distance;
		public bool hit;
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		/// <summary>There is no mesh, so nothing is in the way: the hit is the target.</summary>
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(sourcePosition, targetPosition), hit = false };
			return false;
		}
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, hit = true };
			return true;
		}
	}
}
