/*
 * Scales this object uniformly each frame so that a layout sized m_width by m_height units fills
 * the UI camera's orthographic view, matching either the view's height or its width.
 */
using UnityEngine;

// UIカメラのサイズに合わせて、オブジェクトのスケールを変えるコンポーネント
[AddComponentMenu("BCR/TPS/TPS_UIAdjust")]
public class BCR_TPS_UIAdjust : MonoBehaviour
{
	/// <summary>
	/// スケーリングのアンカー
	/// </summary>
	public enum Anchor
	{
		Vertical,	//!< 縦にアンカー
		Horizontal,	//!< 横にアンカー
	}

	public Camera	m_uiCamera;					//!< UI画面に設定しているカメラ
	public Anchor	m_anchor	= Anchor.Vertical;	//!< スケーリングのアンカー
	public float	m_width		= 640.0f;
	public float	m_height	= 1136.0f;

	//-----------------------------------------------------------------
	/*!
		@brief  毎回処理
		@param  なし
		@retval	なし
	*/
	//-----------------------------------------------------------------
	void Update()
	{
		// Without a camera the scale is left as it is.
		if (m_uiCamera == null) return;

		switch (m_anchor) {
		case Anchor.Vertical:
			{
				// The orthographic size is half the view height, so a size of 568 gives 1136 /
				// 1136 = 1.0, and a size of 284 gives 0.5.
				float scale		= m_uiCamera.orthographicSize * 2.0f / m_height;
				transform.localScale = new Vector3(scale, scale, scale);
			}
			break;

		case Anchor.Horizontal:
			{
				// The view width is the height times the aspect, so a size of 568 and an aspect of
				// 0.5625 give 639, and 639 / 640 gives a scale of about 0.998.
				float scale		= m_uiCamera.orthographicSize * 2.0f * m_uiCamera.aspect / m_width;
				transform.localScale = new Vector3(scale, scale, scale);
			}
			break;
		}
	}
}
