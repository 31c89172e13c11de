// Stand-in for the Unity engine: colliders, rigidbodies and physics queries. Nothing is simulated:
// bodies keep what was written to them and rays hit nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Impulse = 1, Acceleration = 5 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1 }

	// A collider of no shape (blank art) is hit by nothing; a box is hit where a ray crosses it.
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		/// <summary>
		/// For a plain collider and for the sphere, capsule and mesh colliders, bounds here are a
		/// point at the transform's position, where Unity gives the shape's world box.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Vector3 ClosestPointOnBounds(Vector3 position) { Bounds b = bounds; return Vector3.Max(b.min, Vector3.Min(b.max, position)); }
		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
		// The ray in the box's local space, crossed with the box's slabs; the distance is measured in the world.
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 a = center - size * 0.5f, b = center + size * 0.5f;
			float tmin = 0f, tmax = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < a[i] || o[i] > b[i]) return false; continue; }
				float t1 = (a[i] - o[i]) / d[i], t2 = (b[i] - o[i]) / d[i];
				if (Mathf.Min(t1, t2) > tmin) { tmin = Mathf.Min(t1, t2); axis = i; }
				tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
			}
			if (tmax < tmin || tmin > maxDistance) return false;
			Vector3 n = Vector3.zero;
			if (axis >= 0) n[axis] = d[axis] > 0 ? -1f : 1f;
			hitInfo.point = ray.origin + ray.direction * tmin;
			hitInfo.normal = axis >= 0 ? transform.TransformDirection(n) : -ray.direction;
			hitInfo.distance = tmin;
			hitInfo.collider = this;
			return true;
		}
	}

	// Shapes the code reads but nothing hits: a ray hits only a box.
	public class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; }
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
	}
	public class MeshCollider : Collider { public Mesh sharedMesh { get; set; } }

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force, ForceMode mode) { }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode) { }
	}

	public sealed class CharacterJoint : Component { }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider otherCollider { get; set; }
	}

	public class Collision
	{
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public Vector3 relativeVelocity { get; set; }
		public Collider collider { get; set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		/// <summary>
		/// Hits nothing, boxes included: only a collider's own Raycast tests a box, while Unity's
		/// query hits any collider in the mask.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask) { return new RaycastHit[0]; }
		public static void IgnoreCollision(Collider collider1, Collider collider2) { }
	}

	// Unity's built-in layers; the project's own layers get the free numbers from 8 on, in the order asked.
	public struct LayerMask
	{
		static List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }
		public static int NameToLayer(string layerName)
		{
			int i = s_names.IndexOf(layerName);
			if (i >= 0) return i;
			if (s_names.Count >= 32 || string.IsNullOrEmpty(layerName)) return -1;
			// Unity gives -1 for a name the project has not defined; here a name not yet listed
			// becomes the next layer while fewer than 32 exist.
			s_names.Add(layerName);
			return s_names.Count - 1;
		}
	}
}
