// Stand-in for the Unity engine's physics: colliders with world bounds (boxes), raycasts that hit
// the nearest enabled collider in the layer mask, trigger enter/exit reported each frame for
// overlapping pairs where one is a trigger (the UI layer does not collide with the world), and
// layers by name. Rigidbodies hold their values; there
// is no gravity or collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		// The layers the scripts ask for by name, after Unity's built-in ones.
		static readonly string[] names = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Touchable", "Player", "Enemy", "Ground", "Box", "UnderWater", "ReflectOfWater", "StaticLargeProps",
			"StaticSmallProps", "StaticUnsmoothProps", "MovingBoxObstacles", "NGUI" };

		public int value;
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : string.Empty; }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		public PhysicMaterial material;
		public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }

		/// <summary>The box in the object's local space.</summary>
		internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one); }

		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBox();
				Vector3 e = local.extents;
				var world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
					world.Encapsulate(transform.TransformPoint(corner));
				}
				return world;
			}
		}

		internal bool Live { get { return !destroyed && enabled && gameObject != null && !gameObject.destroyed && gameObject.activeInHierarchy; } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float d;
			if (!Live || !bounds.IntersectRay(ray, out d) || d > maxDistance) return false;
			hitInfo = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
			return true;
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			return Vector3.Min(Vector3.Max(position, b.min), b.max);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Bounds LocalBox() { return new Bounds(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal override Bounds LocalBox() { return new Bounds(center, Vector3.one * radius * 2); }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2;
		public int direction = 1;
		internal override Bounds LocalBox()
		{
			Vector3 size = Vector3.one * radius * 2;
			size[direction] = Math.Max(height, radius * 2);
			return new Bounds(center, size);
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;
		internal override Bounds LocalBox() { return sharedMesh != null ? sharedMesh.bounds : base.LocalBox(); }
	}

	public class PhysicMaterial : Object { }

	/// <summary>Held only: the game removes it and moves characters with their NavMeshAgent.</summary>
	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2;
		public Vector3 center = Vector3.zero;
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
	}
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1;
		public float drag;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public RigidbodyConstraints constraints;
		public bool detectCollisions = true;
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) { velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Impulse ? force / (mode == ForceMode.Impulse ? mass : 1) : force * Time.deltaTime / mass; }
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void Sleep() { velocity = Vector3.zero; }
		public void WakeUp() { }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = ~0;

		static IEnumerable<Collider> LiveColliders()
		{
			foreach (GameObject g in PlayerLoop.SceneObjects())
				if (g.activeInHierarchy)
					foreach (Collider c in g.GetComponents<Collider>())
						if (c.Live) yield return c;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit h;
				if (c.Raycast(ray, out h, maxDistance) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
			}
			return any;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, float maxDistance) { RaycastHit h; return Raycast(ray, out h, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, float.PositiveInfinity, DefaultRaycastLayers); }

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in LiveColliders())
			{
				RaycastHit h;
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out h, maxDistance)) hits.Add(h);
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			var probe = new Bounds(position, Vector3.one * radius * 2);
			return LiveColliders().Where(c => c.bounds.Intersects(probe)).ToArray();
		}

		public static void IgnoreCollision(Collider a, Collider b) { }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore) { }

		static readonly int uiLayer = LayerMask.NameToLayer("UI");
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>Called by the player loop each frame: OnTriggerEnter for pairs that began to overlap,
		/// OnTriggerExit for pairs that stopped; both objects are told, each with the other's collider.</summary>
		internal static void ReportTriggers()
		{
			List<Collider> live = LiveColliders().ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.gameObject == b.gameObject) continue;
					if ((a.gameObject.layer == uiLayer) != (b.gameObject.layer == uiLayer)) continue;
					if (!a.bounds.Intersects(b.bounds)) continue;
					var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
					now.Add(key);
				}
			}
			foreach (var pair in now)
			{
				if (touching.Contains(pair)) continue;
				Tell(pair.Item1, "OnTriggerEnter", pair.Item2);
				Tell(pair.Item2, "OnTriggerEnter", pair.Item1);
			}
			foreach (var pair in touching.ToList())
			{
				if (now.Contains(pair)) continue;
				if (pair.Item1.Live && pair.Item2.Live)
				{
					Tell(pair.Item1, "OnTriggerExit", pair.Item2);
					Tell(pair.Item2, "OnTriggerExit", pair.Item1);
				}
			}
			touching.Clear();
			foreach (var pair in now) touching.Add(pair);
		}

		static void Tell(Collider receiver, string message, Collider other)
		{
			if (!receiver.Live || !other.Live) return;
			receiver.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Reset() { touching.Clear(); }
	}
}
