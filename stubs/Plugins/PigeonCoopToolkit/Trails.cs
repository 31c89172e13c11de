// Stand-in for Pigeon Coop's Better Trails (third-party Unity asset), as the two test scripts use it: a
// trail keeps the points its object passed through (for a few seconds); Translate moves them all, and a
// SmokePlume's points also drift by its ConstantForce. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	public abstract class TrailRenderer_Base : MonoBehaviour
	{
		public float Lifetime = 1f;

		protected class Point
		{
			public Vector3 position;
			public float age;
		}

		protected List<Point> m_points = new List<Point>();

		protected virtual void Update()
		{
			float dt = Time.deltaTime;
			for (int i = m_points.Count - 1; i >= 0; --i)
			{
				m_points[i].age += dt;
				if (m_points[i].age > Lifetime) m_points.RemoveAt(i);
				else MovePoint(m_points[i], dt);
			}
			Vector3 here = transform.position;
			if (m_points.Count == 0 || m_points[m_points.Count - 1].position != here)
			{
				Point p = new Point();
				p.position = here;
				m_points.Add(p);
			}
		}

		protected virtual void MovePoint(Point p, float dt) { }

		/// <summary>Moves every point of the trail by t (when its object is moved by t).</summary>
		public void Translate(Vector3 t)
		{
			for (int i = 0; i < m_points.Count; ++i) m_points[i].position += t;
		}
	}

	public class SmokePlume : TrailRenderer_Base
	{
		public Vector3 ConstantForce = Vector3.up * 0.5f;

		protected override void MovePoint(Point p, float dt) { p.position += ConstantForce * dt; }
	}
}
