// Stand-in for NGUI (third-party Unity asset): UIRect, the base of widgets and panels. Anchors are kept
// as state only (there is no screen to lay them out on).
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(Transform target, float relative, int absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = absolute;
		}
	}

	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	public abstract float alpha { get; set; }

	public void SetAnchor(Transform t)
	{
		leftAnchor.Set(t, 0f, 0);
		rightAnchor.Set(t, 1f, 0);
		bottomAnchor.Set(t, 0f, 0);
		topAnchor.Set(t, 1f, 0);
	}

	public void SetAnchor(GameObject go)
	{
		SetAnchor(go != null ? go.transform : null);
	}

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.Set(t, 0f, left);
		rightAnchor.Set(t, 1f, right);
		bottomAnchor.Set(t, 0f, bottom);
		topAnchor.Set(t, 1f, top);
	}

	/// <summary>
	/// Both are empty in this stub, so anchors are only stored and never move or resize the rect;
	/// NGUI's versions resolve the anchor targets and lay the rect out.
	/// </summary>
	public void ResetAnchors() { }
	public void UpdateAnchors() { }
	public void ResetAndUpdateAnchors() { ResetAnchors(); UpdateAnchors(); }
}
