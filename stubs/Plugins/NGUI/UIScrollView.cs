// Stand-in for NGUI (third-party Unity asset): UIScrollView moves its content by moving its panel's
// transform and clip offset (MoveRelative, SetDragAmount, ResetPosition), and keeps its scroll bars in
// step. There is no pointer here, so no drag ever starts and the drag callbacks are only kept.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public bool restrictWithinPanel = true;
	public bool smoothDragStart = true;
	public float momentumAmount = 35f;
	/// <summary>Space the callers subtract below the content when they place the bottom of a scroll bar.</summary>
	public float boundsOffsetMin = 0f;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public UICenterOnChild centerOnChild;

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;
	public OnDragNotification onStoppedMoving;

	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	void Start() { UpdateScrollbars(); }

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	Vector2 viewSize { get { return panel != null ? panel.GetViewSize() : new Vector2(Screen.width, Screen.height); } }

	/// <summary>The centre of the visible region in this object's space.</summary>
	Vector2 viewCenter
	{
		get
		{
			if (panel == null) return Vector2.zero;
			Vector4 cr = panel.clipping != UIDrawCall.Clipping.None ? panel.baseClipRegion : Vector4.zero;
			return new Vector2(cr.x + panel.clipOffset.x, cr.y + panel.clipOffset.y);
		}
	}

	public bool shouldMoveVertically { get { return canMoveVertically && bounds.size.y > viewSize.y; } }

	public virtual void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			panel.clipOffset = co;
		}
		UpdateScrollbars();
	}

	public void MoveAbsolute(Vector3 absolute)
	{
		Vector3 a = transform.InverseTransformPoint(absolute);
		Vector3 b = transform.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	/// <summary>Shows the content at (x, y): 0 is its left/top edge, 1 its right/bottom edge.</summary>
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Bounds b = bounds;
		Vector2 view = viewSize;
		Vector2 center = viewCenter;
		Vector3 rel = Vector3.zero;
		if (canMoveHorizontally)
		{
			float left = b.min.x + view.x * 0.5f, right = Mathf.Max(left, b.max.x - view.x * 0.5f);
			rel.x = center.x - Mathf.Lerp(left, right, x);
		}
		if (canMoveVertically)
		{
			float top = b.max.y - view.y * 0.5f, bottom = Mathf.Min(top, b.min.y + view.y * 0.5f);
			rel.y = center.y - Mathf.Lerp(top, bottom, y);
		}
		if (rel != Vector3.zero) MoveRelative(rel);
		else if (updateScrollbars) UpdateScrollbars();
	}

	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, true);
	}

	/// <summary>Moves the content to where the scroll bars' values say.</summary>
	public void UpdatePosition()
	{
		if (horizontalScrollBar == null && verticalScrollBar == null) return;
		SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : 0f,
			verticalScrollBar != null ? verticalScrollBar.value : 0f, false);
	}

	bool mUpdatingBars;

	/// <summary>Sets the scroll bars' value and size from where the content stands.</summary>
	public void UpdateScrollbars()
	{
		if (mUpdatingBars || (horizontalScrollBar == null && verticalScrollBar == null)) return;
		mUpdatingBars = true;
		Bounds b = bounds;
		Vector2 view = viewSize;
		Vector2 center = viewCenter;
		if (horizontalScrollBar != null)
			SetBar(horizontalScrollBar, b.size.x, view.x, b.min.x + view.x * 0.5f, b.max.x - view.x * 0.5f, center.x);
		if (verticalScrollBar != null)
			SetBar(verticalScrollBar, b.size.y, view.y, b.max.y - view.y * 0.5f, b.min.y + view.y * 0.5f, center.y);
		mUpdatingBars = false;
	}

	static void SetBar(UIProgressBar bar, float content, float view, float start, float end, float at)
	{
		bar.value = content > view ? Mathf.InverseLerp(start, end, at) : 0f;
		UIScrollBar sb = bar as UIScrollBar;
		if (sb != null) sb.barSize = content > 0f ? Mathf.Clamp01(view / content) : 1f;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
