// Stand-in for DynamicBone (third-party Unity asset): DynamicBoneCollider, a sphere (or a capsule along
// m_Direction when m_Height is more than twice m_Radius) in its transform that Collide keeps a bone's
// point out of (or inside of, with Bound.Inside).
using UnityEngine;

public class DynamicBoneCollider : MonoBehaviour
{
	public enum Direction { X, Y, Z }
	public enum Bound { Outside, Inside }

	public Vector3 m_Center = Vector3.zero;
	public float m_Radius = 0.5f;
	public float m_Height = 0f;
	public Direction m_Direction = Direction.X;
	public Bound m_Bound = Bound.Outside;

	/// <summary>Moves the point (world space, of the given radius) to the collider's surface if it is on the wrong side.</summary>
	public void Collide(ref Vector3 particlePosition, float particleRadius)
	{
		Transform t = transform;
		Vector3 a = t.TransformPoint(m_Center), b = a;
		float half = m_Height * 0.5f - m_Radius;
		if (half > 0f)
		{
			Vector3 axis = m_Direction == Direction.X ? Vector3.right : (m_Direction == Direction.Y ? Vector3.up : Vector3.forward);
			a = t.TransformPoint(m_Center - axis * half);
			b = t.TransformPoint(m_Center + axis * half);
		}
		float radius = m_Radius * (t.TransformPoint(Vector3.right) - t.TransformPoint(Vector3.zero)).magnitude;

		Vector3 ab = b - a;
		float len2 = ab.sqrMagnitude;
		Vector3 closest = len2 > 0f ? a + ab * Mathf.Clamp01(Vector3.Dot(particlePosition - a, ab) / len2) : a;
		Vector3 d = particlePosition - closest;
		float dist = d.magnitude;
		if (dist <= 0f) return;
		if (m_Bound == Bound.Outside)
		{
			float r = radius + particleRadius;
			if (dist < r) particlePosition = closest + d * (r / dist);
		}
		else
		{
			float r = Mathf.Max(0f, radius - particleRadius);
			if (dist > r) particlePosition = closest + d * (r / dist);
		}
	}
}
