// Stand-in for the Unity engine's built-in components that the scripts use: renderers, camera,
// lights, audio and particles hold their values (nothing is drawn or heard); the Animator keeps the
// state it was told to play (its tag is its name; clips fire no events); the NavMeshAgent moves its
// object straight toward its destination at its speed each frame (there is no mesh).
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public bool receiveShadows = true;
		public bool castShadows = true;
		public Material material
		{
			get { if (sharedMaterial == null) sharedMaterial = new Material(); return sharedMaterial; }
			set { sharedMaterial = value; }
		}
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public bool orthographic;
		public float orthographicSize = 5;
		float aspect { get { return (float)Screen.width / Screen.height; } }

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

		/// <summary>The ray from the near plane through a screen point.</summary>
		public Ray ScreenPointToRay(Vector3 screen)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
			return new Ray(near, ScreenToWorldPoint(new Vector3(screen.x, screen.y, 1)) - near);
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
		public Color color = Color.white;
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool ignoreListenerVolume;
		public bool loop;
		public bool mute;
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

		public void Play() { playingSince = Time.time; paused = false; }
		public void Stop() { playingSince = -1; paused = false; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
		/// <summary>Nothing is heard.</summary>
		public void PlayOneShot(AudioClip c) { }
	}

	public class ParticleSystem : Component
	{
		public bool loop = true;
		public bool enableEmission = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public int tagHash { get { return Animator.StringToHash(state ?? string.Empty); } }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1;
		string currentState;

		/// <summary>A stable hash of a state or tag name.</summary>
		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return h;
			}
		}

		public void Play(string stateName) { currentState = stateName; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = currentState }; }
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float acceleration = 8;
		public float stoppingDistance;
		public float radius = 0.5f;
		public bool autoBraking = true;
		public bool updateRotation = true;
		Vector3 target;
		bool pathSet;
		bool stopped;
		Vector3 currentVelocity;

		public Vector3 destination { get { return pathSet ? target : transform.position; } }
		public bool hasPath { get { return pathSet; } }
		public bool pathPending { get { return false; } }
		public bool isOnNavMesh { get { return true; } }
		public Vector3 velocity { get { return currentVelocity; } }
		public Vector3 nextPosition { get { return transform.position; } }
		public float remainingDistance { get { return pathSet ? Flat(target - transform.position).magnitude : 0; } }

		static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

		public bool SetDestination(Vector3 point)
		{
			target = point;
			pathSet = true;
			return true;
		}
		public void Stop() { stopped = true; currentVelocity = Vector3.zero; }
		public void Stop(bool stopUpdates) { Stop(); }
		public void Resume() { stopped = false; }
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
			transform.position += dir * Math.Max(step, 0);
			if (updateRotation) transform.rotation = Quaternion.LookRotation(dir);
		}
	}

	public class NavMeshObstacle : Behaviour
	{
		public bool carving;
		public bool carveOnlyStationary = true;
	}

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public static class NavMesh
	{
		/// <summary>There is no mesh, so nothing is in the way: the hit is the target.</summary>
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit { position = targetPosition };
			return false;
		}
	}
}
