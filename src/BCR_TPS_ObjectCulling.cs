/*
 * Shows or hides a fixed set of collider objects depending on whether their world-space boxes
 * overlap a box that follows this object's transform. Awake caches each target's world bounds once
 * and then disables the component. While SetEnable(true) keeps it enabled, Update moves m_bounds
 * into world space each frame and sets each target active or inactive to match the overlap.
 * SetEnable(false) stops this and reactivates every target. Cached target bounds are written only
 * in Awake, so targets that move keep their original boxes.
 */
using UnityEngine;

/// <summary>  
/// 指定した境界箱内にカリング対象が収まっているか調べ、  
/// 含まれていれば対象を表示状態に、含まれていなければ非表示状態にする。  
/// </summary>  
public class BCR_TPS_ObjectCulling : MonoBehaviour
{
		[SerializeField]
		private Collider[] m_cullingTargetList;
		[SerializeField]
		private Bounds m_bounds = new Bounds(Vector3.zero, Vector3.one);
	    
		private Transform m_transform;
	    
		private class CullingInfo
		{
				public Bounds bounds;
				public GameObject target;
		}
	    
		/// <summary>
		/// Parallel to m_cullingTargetList, with the same length and order, and built in Awake.
		/// </summary>
		private CullingInfo[] m_cullingInfoList;
	    
		public void SetEnable(bool a_enabled)
		{
				if (a_enabled)
				{
						enabled = true;
				}
				else
				{
						enabled = false;
						// The guard checks the serialized list, but the loop runs over the cached
						// info built from it.
						if (m_cullingTargetList != null)
						{
								for (var i = 0; i < m_cullingInfoList.Length; i++)
								{
										var cullingInfo = m_cullingInfoList[i];
										cullingInfo.target.SetActive(true);
								}
						}
				}
		}

		void Awake()
		{
				m_transform = GetComponent<Transform>();
				m_cullingInfoList = new CullingInfo[m_cullingTargetList.Length];
				for (var i = 0; i < m_cullingTargetList.Length; i++)
				{
						var cullTarget = m_cullingTargetList[i];
						var cullTargetTransform = cullTarget.GetComponent<Transform>();
						var cullingInfo = new CullingInfo();
						// An active, enabled collider gives its world bounds directly; otherwise
						// the box is derived from the collider's shape and transform.
						cullingInfo.bounds =
								cullTarget.gameObject.activeInHierarchy && cullTarget.enabled
										? cullTarget.bounds
										: CalcWorldBounds(GetLocalBounds(cullTarget), cullTargetTransform);
						cullingInfo.target = cullTarget.gameObject;
						m_cullingInfoList[i] = cullingInfo;
				}
				// Culling stays off until SetEnable(true) is called.
				enabled = false;
		}

		void Start()
		{
		}

		void Update()
		{
				if (m_cullingTargetList != null)
				{
						var bounds = CalcWorldBounds(m_bounds, m_transform);
						for (var i = 0; i < m_cullingInfoList.Length; i++)
						{
								var cullingInfo = m_cullingInfoList[i];
								bool isVisible = bounds.Intersects(cullingInfo.bounds);
								// SetActive is called only when the state actually changes.
								if (cullingInfo.target.activeSelf != isVisible)
								{
										cullingInfo.target.SetActive(isVisible);
								}
						}
				}
		}

		/// <summary>
		/// Maps all eight corners of the box through the transform and returns the axis-aligned box
		/// that encloses them. Example: a unit cube rotated 45 degrees about y spans about 1.414 in
		/// x and z.
		/// </summary>
		private Bounds CalcWorldBounds(Bounds a_bounds, Transform a_transform)
		{
				var min = a_bounds.min;
				var max = a_bounds.max;
				m_workX[0] = min.x;
				m_workX[1] = max.x;
				m_workY[0] = min.y;
				m_workY[1] = max.y;
				m_workZ[0] = min.z;
				m_workZ[1] = max.z;
		    
				// Starting from extreme values lets the first corner set both min and max.
				min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
				max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		    
				for (var Ao = 0; Ao < 2; Ao++)
				{
						for (var i = 0; i < 2; i++)
						{
								for (var j = 0; j < 2; j++)
								{
										var point = a_transform.TransformPoint(new Vector3(m_workX[j], m_workY[i], m_workZ[Ao]));
										min = Vector3.Min(point, min);
										max = Vector3.Max(point, max);
								}
						}
				}

				var bounds = new Bounds();
				bounds.SetMinMax(min, max);
				return bounds;
		}

		private static Bounds GetLocalBounds(Collider a_collider)
		{
				var box = a_collider as BoxCollider;
				if (box != null)
				{
						return new Bounds(box.center, box.size);
				}
				var sphere = a_collider as SphereCollider;
				if (sphere != null)
				{
						return new Bounds(sphere.center, Vector3.one * (sphere.radius * 2f));
				}
				var capsule = a_collider as CapsuleCollider;
				if (capsule != null)
				{
						var size = Vector3.one * (capsule.radius * 2f);
						// A capsule's size along its axis is its height, but never less than its
						// diameter. Example: radius 0.5, height 0.6 and direction 1 give a y size
						// of max(0.6, 1) = 1.
						size[capsule.direction] = Mathf.Max(capsule.height, capsule.radius * 2f);
						return new Bounds(capsule.center, size);
				}
				var meshCollider = a_collider as MeshCollider;
				if (meshCollider != null && meshCollider.sharedMesh != null)
				{
						// Mesh bounds are in the mesh's local space, so they go through the
						// transform like the other shapes.
						return meshCollider.sharedMesh.bounds;
				}
				// Other collider types fall back to the collider's own bounds.
				return a_collider.bounds;
		}

		/// <summary>
		/// Scratch arrays reused by CalcWorldBounds, with index 0 holding the minimum and index 1
		/// the maximum on each axis.
		/// </summary>
		private float[] m_workX = new float[2];
		private float[] m_workY = new float[2];
		private float[] m_workZ = new float[2];
}
