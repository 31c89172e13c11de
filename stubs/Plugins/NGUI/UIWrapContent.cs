// Stand-in for NGUI (third-party Unity asset): UIWrapContent lines its children up itemSize apart along
// its scroll view's axis and, as the panel's clip region moves, moves the children that fell out of view
// to the other end, calling onInitializeItem with their real index (vertical indices go down from 0).
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	/// <summary>
	/// This stub never reads this flag, so children stay active wherever they lie; NGUI's
	/// WrapContent hides the children outside the panel when it is set.
	/// </summary>
	public bool cullContent = true;
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected bool mHorizontal = false;
	protected List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		if (mPanel != null) mPanel.onClipMove = OnMove;
	}

	protected virtual void OnMove(UIPanel panel) { WrapContent(); }

	public void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView()) return;
		CollectChildren();
		if (mHorizontal) mChildren.Sort(delegate(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); });
		else mChildren.Sort(delegate(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); });
		ResetChildPositions();
	}

	public void SortAlphabetically()
	{
		if (!CacheScrollView()) return;
		CollectChildren();
		mChildren.Sort(delegate(Transform a, Transform b) { return string.Compare(a.name, b.name); });
		ResetChildPositions();
	}

	void CollectChildren()
	{
		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; ++i) mChildren.Add(mTrans.GetChild(i));
	}

	protected bool CacheScrollView()
	{
		mTrans = transform;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll == null) return false;
		if (mScroll.movement == UIScrollView.Movement.Horizontal) mHorizontal = true;
		else if (mScroll.movement == UIScrollView.Movement.Vertical) mHorizontal = false;
		else return false;
		return true;
	}

	void ResetChildPositions()
	{
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	public virtual void WrapContent()
	{
		if (mPanel == null || mTrans == null || mChildren.Count == 0 || itemSize == 0) return;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		Vector3 center = mTrans.InverseTransformPoint((corners[0] + corners[2]) * 0.5f);
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			if (t == null) continue;
			Vector3 pos = t.localPosition;
			bool moved = false;
			for (int guard = 0; guard < 10000; ++guard)
			{
				float d = mHorizontal ? pos.x - center.x : pos.y - center.y;
				float step = d < -extents ? extents * 2f : (d > extents ? -extents * 2f : 0f);
				if (step == 0f) break;
				Vector3 next = pos;
				if (mHorizontal) next.x += step; else next.y += step;
				int realIndex = Mathf.RoundToInt((mHorizontal ? next.x : next.y) / itemSize);
				if (minIndex != maxIndex && (realIndex < minIndex || realIndex > maxIndex)) break;
				pos = next;
				moved = true;
			}
			if (!moved) continue;
			t.localPosition = pos;
			UpdateItem(t, i);
		}
	}

	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		int realIndex = Mathf.RoundToInt((mHorizontal ? item.localPosition.x : item.localPosition.y) / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}
