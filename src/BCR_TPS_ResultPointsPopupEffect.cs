/*
 * Pooled popup that announces one points amount for a result display. Entry stores the target,
 * amount and callback, places the popup 5 units in front of the target at its height, and hides
 * both. Play shows the popup and starts its animation, and Update hides the popup once that
 * animation stops. OnDisplayPoints, or Skip when the target is still hidden, reveals the target
 * and passes the amount to the callback.
 */
using UnityEngine;
//-----------------------------------------------
using BCR.ClientData;

[AddComponentMenu("BCR/TPS/TPS_ResultPointsPopupEffect")]
public class BCR_TPS_ResultPointsPopupEffect : MonoBehaviour
{
	//-----------------------------------------------
	// public define
	//-----------------------------------------------

	public delegate void DisplayPointsCallback(int a_points);

	//-----------------------------------------------
	// private members
	//-----------------------------------------------
	GameObject m_displayTarget;
	int m_points;
	DisplayPointsCallback m_callback;

	private void Start()
	{

	}

	private void Update()
	{
		if (this.animation.isPlaying == false) {
			this.gameObject.SetActive(false);
		}
	}

	public void Entry(GameObject a_target, int a_points, DisplayPointsCallback a_callback)
	{
		this.m_displayTarget = a_target;
		this.m_points = a_points;
		this.m_callback = a_callback;

		// 表示対象の高さを合わせた前方へ設置
		Vector3 localPosition = new Vector3(0.0f, this.m_displayTarget.transform.localPosition.y, this.m_displayTarget.transform.localPosition.z - 5.0f);
		this.transform.localPosition = localPosition;

		// 初期は非表示
		this.m_displayTarget.SetActive(false);
		this.gameObject.SetActive(false);
	}

	public void Play()
	{
		// Entry must come first; an effect that was never entered does nothing.
		if (this.m_displayTarget == null) {
			return;
		}

		// アニメーション中にポイントが上昇を完了させる
		// アニメーション中にポイント表示が出現
		BCR_TPS_Audio.Instance.Play("sys_bd_result01");

		this.gameObject.SetActive(true);
		this.animation.Play();
	}

	public void Skip()
	{
		if (this.m_displayTarget == null) {
			return;
		}

		// 演出停止
		this.animation.Stop();
		this.gameObject.SetActive(false);

		// Checking whether the target is already active stops a popup that has revealed its points
		// from reporting them twice.
		if (!this.m_displayTarget.activeSelf) {
			// ポイント表示をアクティブ
			this.m_displayTarget.gameObject.SetActive(true);
			// ポイント情報表示
			this.m_callback(this.m_points);
		}
	}

	private void OnDisplayPoints()
	{
		// ポイント表示をアクティブ
		this.m_displayTarget.gameObject.SetActive(true);
		// ポイント情報表示
		this.m_callback(m_points);
	}

	public bool IsPlaying()
	{
		return this.animation.isPlaying;
	}
}
