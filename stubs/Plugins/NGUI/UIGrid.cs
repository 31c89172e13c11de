// Stand-in for NGUI (third-party Unity asset): UIGrid and UITable lay their children out (sorted as
// asked) in cells when repositioned, and once at Start.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public Comparison<Transform> onCustomSort;

	protected virtual void Start() { Reposition(); }

	internal static List<Transform> Children(Transform parent, bool hideInactive)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform t = parent.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}

	internal static void Sort(List<Transform> list, int sorting, Comparison<Transform> custom)
	{
		switch (sorting)
		{
			case 1: list.Sort(delegate(Transform a, Transform b) { return string.Compare(a.name, b.name); }); break;
			case 2: list.Sort(delegate(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }); break;
			case 3: list.Sort(delegate(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }); break;
			case 4: if (custom != null) list.Sort(custom); break;
		}
	}

	public virtual void Reposition()
	{
		List<Transform> list = Children(transform, hideInactive);
		Sort(list, (int)sorting, onCustomSort);
		int x = 0, y = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : UIWidgetContainer
{
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;

	protected virtual void Start() { Reposition(); }

	/// <summary>Cells as wide as their column's widest child and as tall as their row's tallest.</summary>
	public virtual void Reposition()
	{
		List<Transform> list = UIGrid.Children(transform, hideInactive);
		UIGrid.Sort(list, (int)sorting, null);
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[list.Count];
		float[] widths = new float[cols];
		float[] heights = new float[Mathf.Max(1, rows)];
		for (int i = 0; i < list.Count; ++i)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i]);
			widths[i % cols] = Mathf.Max(widths[i % cols], bounds[i].size.x);
			heights[i / cols] = Mathf.Max(heights[i / cols], bounds[i].size.y);
		}
		for (int i = 0; i < list.Count; ++i)
		{
			float x = padding.x, y = padding.y;
			for (int c = 0; c < i % cols; ++c) x += widths[c] + padding.x * 2f;
			for (int r = 0; r < i / cols; ++r) y += heights[r] + padding.y * 2f;
			Transform t = list[i];
			Bounds b = bounds[i];
			float py = direction == Direction.Down ? -y - b.max.y : y - b.min.y;
			t.localPosition = new Vector3(x - b.min.x, py, t.localPosition.z);
		}
	}
}
