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

		int value;
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;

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
			hitInfo = new RaycastHit { collider = this, distance = d };
			return true;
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
		internal override Bounds LocalBox()
		{
			Vector3 size = Vector3.one * radius * 2;
			size.y = Math.Max(height, radius * 2);
			return new Bounds(center, size);
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		internal override Bounds LocalBox() { return sharedMesh != null ? sharedMesh.bounds : base.LocalBox(); }
	}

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
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public static class Physics
	{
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
