// Stand-in for NGUI (third-party Unity asset): UIPanel keeps its alpha, depth and clipping region; the
// clip offset moves with its scroll view (see UIScrollView.MoveRelative).
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	static List<UIPanel> s_list = new List<UIPanel>();

	/// <summary>Called when the clip offset changes (UIWrapContent listens to it).</summary>
	public OnClippingMoved onClipMove;

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	/// <summary>The depth one above the deepest panel that is enabled.</summary>
	public static int nextUnusedDepth
	{
		get
		{
			int highest = int.MinValue;
			for (int i = 0; i < s_list.Count; ++i)
				if (s_list[i] != null) highest = Mathf.Max(highest, s_list[i].depth);
			return highest == int.MinValue ? 0 : highest + 1;
		}
	}

	/// <summary>The clip region's size, or the screen's when the panel does not clip.</summary>
	public Vector2 GetViewSize()
	{
		if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
		return new Vector2(Screen.width, Screen.height);
	}

	/// <summary>Bottom-left, top-left, top-right, bottom-right of the visible region, in world space.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector2 size = GetViewSize();
			float cx = mClipOffset.x + (mClipping != UIDrawCall.Clipping.None ? mClipRange.x : 0f);
			float cy = mClipOffset.y + (mClipping != UIDrawCall.Clipping.None ? mClipRange.y : 0f);
			float x0 = cx - size.x * 0.5f, x1 = cx + size.x * 0.5f;
			float y0 = cy - size.y * 0.5f, y1 = cy + size.y * 0.5f;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}

	public void Refresh() { }
	public void SetDirty() { }

	protected virtual void OnEnable() { if (!s_list.Contains(this)) s_list.Add(this); }
	protected virtual void OnDisable() { s_list.Remove(this); }
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }

	public delegate void OnRenderCallback(Material mat);
}
