// Stand-in for NGUI (third-party Unity asset): SpringPanel eases a panel's position to a target in the
// player loop, keeping its clip region in place on screen, and calls onFinished when it arrives.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIPanel mPanel;

	void Update()
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		Transform t = transform;
		Vector3 before = t.localPosition;
		float delta = RealTime.deltaTime;
		Vector3 after = Vector3.Lerp(before, target, 1f - (float)System.Math.Exp(-strength * delta));
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		t.localPosition = after;
		if (mPanel != null)
		{
			Vector3 moved = after - before;
			Vector2 co = mPanel.clipOffset;
			co.x -= moved.x;
			co.y -= moved.y;
			mPanel.clipOffset = co;
		}
		if (!enabled && onFinished != null) onFinished();
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
