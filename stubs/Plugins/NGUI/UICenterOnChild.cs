// Stand-in for NGUI (third-party Unity asset): UICenterOnChild springs its scroll view so that a child
// sits in the middle of the panel, then calls onCenter (at once) and onFinished (on arrival).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public OnCenterCallback onCenter;
	public SpringPanel.OnFinished onFinished;

	public void CenterOn(Transform target)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (target == null || sv == null || sv.panel == null) return;
		Transform panelTrans = sv.panel.cachedTransform;
		Vector3[] corners = sv.panel.worldCorners;
		Vector3 panelCenter = (corners[0] + corners[2]) * 0.5f;
		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
		if (!sv.canMoveHorizontally) offset.x = 0f;
		if (!sv.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		SpringPanel.Begin(sv.panel.cachedGameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
		if (onCenter != null) onCenter(target.gameObject);
	}
}
