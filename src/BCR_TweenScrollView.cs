using UnityEngine;

/// <summary>
/// Moves a scroll view's panel to a local position over the tween's duration. The clip offset
/// moves the other way, as a scroll does, so the clipped area stays where it is on screen.
/// </summary>
public class BCR_TweenScrollView : UITweener
{
	public Vector3 from;
	public Vector3 to;

	private UIPanel m_panel;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (m_panel == null)
		{
			m_panel = GetComponent<UIPanel>();
		}
		Vector3 before = transform.localPosition;
		Vector3 after = from * (1f - factor) + to * factor;
		transform.localPosition = after;
		if (m_panel != null)
		{
			Vector2 offset = m_panel.clipOffset;
			offset.x -= after.x - before.x;
			offset.y -= after.y - before.y;
			m_panel.clipOffset = offset;
		}
	}

	/// <summary>
	/// Starts a tween on _go from its current local position to _pos.
	/// </summary>
	public static BCR_TweenScrollView Begin(GameObject _go, float _duration, Vector3 _pos)
	{
		BCR_TweenScrollView comp = UITweener.Begin<BCR_TweenScrollView>(_go, _duration);
		comp.from = _go.transform.localPosition;
		comp.to = _pos;
		return comp;
	}
}
