// Stand-in for the Unity engine: cameras, renderers, lights, particles and the drawing helpers.
// Nothing is drawn: the state reads back what was written, and the camera projects points for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags] public enum DepthTextureMode { None = 0, Depth = 1 }
	public enum TransparencySortMode { Default = 0, Orthographic = 2 }
	public enum LightShadows { None = 0, Hard = 1 }
	public enum LightType { Point = 2 }
	public enum FogMode { Linear = 1 }
	public enum ColorSpace { Linear = 1 }
	public enum LightmapsMode { NonDirectional = 0 }
	public enum TextAnchor { UpperRight = 2, MiddleLeft = 3 }
	public enum TextAlignment { Right = 2 }

	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public float depth { get; set; }
		public DepthTextureMode depthTextureMode { get; set; }
		public TransparencySortMode transparencySortMode { get; set; }
		public RenderTexture targetTexture { get; set; }

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.s_objects)
					if (!go.m_destroyed && go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}
		// Only set while a camera renders (OnWillRenderObject...); nothing renders here.
		public static Camera current { get { return null; } }

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
				Rect r = rect;
				return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
			}
		}
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		float m_aspect = -1f;
		public float aspect { get { Rect p = pixelRect; return m_aspect > 0f ? m_aspect : p.height > 0 ? p.width / p.height : 1f; } set { m_aspect = value; } }

		float HalfHeight(float z) { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			if (h == 0f) return new Vector3(0.5f, 0.5f, l.z);
			return new Vector3(0.5f + l.x / (2f * h * aspect), 0.5f + l.y / (2f * h), l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 l = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect r = pixelRect;
			return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 v = ScreenToViewportPoint(s);
			v.z = nearClipPlane;
			Vector3 o = ViewportToWorldPoint(v);
			return new Ray(o, orthographic ? transform.forward : o - transform.position);
		}
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 flip = Matrix4x4.identity;
				flip.m22 = -1f;
				return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
		}
		public Matrix4x4 projectionMatrix
		{
			get
			{
				float n = nearClipPlane, f = farClipPlane;
				Matrix4x4 m = new Matrix4x4();
				if (orthographic)
				{
					m.m00 = 1f / (orthographicSize * aspect); m.m11 = 1f / orthographicSize;
					m.m22 = -2f / (f - n); m.m23 = -(f + n) / (f - n); m.m33 = 1f;
				}
				else
				{
					float c = 1f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
					m.m00 = c / aspect; m.m11 = c; m.m22 = -(f + n) / (f - n); m.m23 = -2f * f * n / (f - n); m.m32 = -1f;
				}
				return m;
			}
		}
	}

	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		internal override void OnCloned() { m_materials = (Material[])m_materials.Clone(); }
		public bool enabled { get; set; } = true;
		public bool useLightProbes { get; set; }
		/// <summary>
		/// A point at the transform's position here; Unity gives the world box of what the renderer
		/// draws.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		// Missing art: a renderer nobody gave a material has a blank one.
		Material[] Materials { get { if (m_materials.Length == 0) m_materials = new Material[] { new Material() }; return m_materials; } }
		public Material sharedMaterial { get { return Materials[0]; } set { m_materials = new Material[] { value }; } }
		public Material[] sharedMaterials { get { return Materials; } set { m_materials = value ?? new Material[0]; } }
		/// <summary>
		/// The same object as sharedMaterial, so a change reaches every holder of it; Unity's
		/// material getter gives this renderer its own copy.
		/// </summary>
		public Material material { get { return Materials[0]; } set { sharedMaterial = value; } }
		/// <summary>
		/// Only the array is copied and its materials are the shared ones, whereas Unity copies
		/// each material for this renderer.
		/// </summary>
		public Material[] materials { get { return (Material[])Materials.Clone(); } set { sharedMaterials = value; } }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Bounds localBounds { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
	}
	public class SpriteRenderer : Renderer { public Color color { get; set; } = Color.white; }
	public class TrailRenderer : Renderer { public float time { get; set; } = 5f; }
	public class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];
		public void SetVertexCount(int count) { Array.Resize(ref m_positions, count); }
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < m_positions.Length) m_positions[index] = position; }
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_mesh;
		/// <summary>
		/// Returns the mesh as stored, so it stays shared with any other holder; Unity duplicates a
		/// shared mesh on the first read of mesh.
		/// </summary>
		public Mesh mesh { get { if (m_mesh == null) m_mesh = new Mesh(); return m_mesh; } set { m_mesh = value; } }
	}

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public Color color { get; set; } = Color.white;
		public LightType type { get; set; } = LightType.Point;
		public LightShadows shadows { get; set; }
	}

	public sealed class LightProbes : Object { }

	// No particles are simulated: the system is playing or not, and holds what was emitted or set.
	public sealed class ParticleSystem : Component
	{
		public struct Particle { public float size { get; set; } }
		Particle[] m_particles = new Particle[0];
		bool m_playing;
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get { return m_playing; } }
		public int particleCount { get { return m_particles.Length; } }
		public void Play() { m_playing = true; }
		public void Stop() { m_playing = false; }
		public void Clear() { m_particles = new Particle[0]; }
		public void Simulate(float t) { }
		/// <summary>
		/// New particles have every field at its default, size 0, not the system's start values as
		/// in Unity.
		/// </summary>
		public void Emit(int count) { Array.Resize(ref m_particles, m_particles.Length + Math.Max(0, count)); }
		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, m_particles.Length);
			Array.Copy(m_particles, particles, n);
			return n;
		}
		public void SetParticles(Particle[] particles, int size)
		{
			m_particles = new Particle[Math.Max(0, Math.Min(size, particles.Length))];
			Array.Copy(particles, m_particles, m_particles.Length);
		}
	}

	public sealed class Projector : Behaviour { public Material material { get; set; } }
	public sealed class Terrain : Behaviour
	{
		public float detailObjectDistance { get; set; } = 80f;
		public float detailObjectDensity { get; set; } = 1f;
	}
	public sealed class GUILayer : Behaviour { }
	public class GUIElement : Behaviour { }
	public sealed class GUIText : GUIElement
	{
		public string text { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public Color color { get; set; }
		public Vector2 pixelOffset { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
	}

	public static class Gizmos
	{
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class GL { public static bool wireframe { get; set; } }
	public static class RenderSettings { public static Color ambientLight { get; set; } }
}
