// Stand-in for NGUI (third-party Unity asset): NGUIMath's widget bounds, used by the scroll view and table.
using UnityEngine;

internal static class NGUIMath
{
	/// <summary>
	/// The box around every widget under content, in relativeTo's local space (widgets are taken as
	/// centred on their object); zero when there is none.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			Transform t = w.transform;
			float hx = w.width * 0.5f, hy = w.height * 0.5f;
			for (int c = 0; c < 4; ++c)
			{
				Vector3 corner = new Vector3((c & 1) == 0 ? -hx : hx, (c & 2) == 0 ? -hy : hy, 0f);
				Vector3 p = relativeTo.InverseTransformPoint(t.TransformPoint(corner));
				if (!any) { min = p; max = p; any = true; continue; }
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}
