/*
 * Keeps one static slot per camera role and offers helpers to fetch, enable and letterbox those
 * cameras and to map points between them. Each component stores its Camera in the slot for its
 * serialized m_type during Awake and disables it, so nothing renders until SetEnable is called.
 * SetEnable(bool) and AdjustAspectRatio walk all three slots, so every role must have registered
 * first. A getter for a role that has not registered returns null.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("BCR/TPS/TPS_Camera")]
/// <summary>
/// BCR.TPS_CameraClass
/// TPS カメラ制御クラス
/// </summary>
public class BCR_TPS_Camera : MonoBehaviour
{
	public enum Type
	{
		World	= 0,	//!< 背景、物理演算に関わるモノを表示するカメラ
		Effect	= 1,	//!< エフェクト表示用カメラ
		UI		= 2,	//!< UI表示用カメラ
	}

	private const int CameraMax = 3;	//!< カメラの数。

	// カメラの比率を調整する
	// 端末の横縦比の下限値
	private const float AspectRatioMin = 0.5622189f;	// 端末の横縦比の下限値
	// 端末の横縦比の上限値（非iosデバイスの4:3以下を対象とする）
	private const float AspectRatioMax = 3f / 4f;	// 端末の横縦比の上限値


	/// <summary>
	/// Indexed by (int)Type. A later Awake with the same type replaces the earlier camera.
	/// </summary>
	private static Camera[]	s_cameraList = { null, null, null };

	[SerializeField]
	private Type m_type;	//!< カメラのタイプ。

	/// <summary>
	/// ワールド表示カメラの取得
	/// </summary>
	/// <returns>ワールド表示カメラ</returns>
	static public Camera GetWorldCamera()
	{
		return s_cameraList[(int)Type.World];
	}
	/// <summary>
	/// エフェクト表示カメラの取得
	/// </summary>
	/// <returns>エフェクト表示カメラ</returns>
	static public Camera GetEffectCamera()
	{
		return s_cameraList[(int)Type.Effect];
	}
	/// <summary>
	/// UI表示カメラの取得
	/// </summary>
	/// <returns>UI表示カメラ</returns>
	static public Camera GetUICamera()
	{
		return s_cameraList[(int)Type.UI];
	}
	static public void SetEnable(bool a_enabled)
	{
		for (int i = 0; i < s_cameraList.Length; ++i)
		{
			s_cameraList[i].enabled = a_enabled;
		}
	}
	static public void SetEnable(Type a_type, bool a_enabled)
	{
		s_cameraList[(int)a_type].enabled = a_enabled;
	}
	/// <summary>
	/// シーンカメラのパラメータを反映させる。
	/// </summary>
	/// <param name="a_sceneCamera">シーンカメラ</param>
	static public void ApplySceneCameraParameter(Camera a_sceneCamera)
	{
		// Only the world camera takes these four values; the effect and UI cameras keep their own
		// settings.
		Camera worldCamera = GetWorldCamera();
		worldCamera.backgroundColor = a_sceneCamera.backgroundColor;
		worldCamera.fieldOfView = a_sceneCamera.fieldOfView;
		worldCamera.nearClipPlane = a_sceneCamera.nearClipPlane;
		worldCamera.farClipPlane = a_sceneCamera.farClipPlane;
	}
	/// <summary>
	/// ワールドカメラの視野角を適用させる
	/// </summary>
	/// <param name="a_viewAngle">適用する視野角</param>
	static public void SetViewAngle(float a_viewAngle)
	{
		Camera worldCamera = GetWorldCamera();
		worldCamera.fieldOfView = a_viewAngle;
	}
	/// <summary>
	/// カメラの表示範囲を調整する。
	/// </summary>
	static public void AdjustAspectRatio()
	{
		// Letterboxes all three cameras so the visible width/height ratio stays between
		// AspectRatioMin and AspectRatioMax. Example: a 1200x1200 screen gives 1.0, which is above
		// the maximum, so width becomes 1200*0.75/1200 = 0.75 and the rect is (0.125, 0, 0.75, 1).
		// A 1000x2000 screen gives 0.5, which is below the minimum, so height becomes about 0.889
		// with y about 0.055. Ratios inside the range keep the full rect.
		float scwidth = (float)Screen.width / (float)Screen.height;

		float width = 1f;
		float height = 1f;

		// 高さに合わせて小さくする
		if (scwidth < AspectRatioMin)
		{
			height = (Screen.width / AspectRatioMin) / Screen.height;
		}
		// 横幅に合わせて小さくする
		else if (scwidth > AspectRatioMax)
		{
			width = (Screen.height * AspectRatioMax) / Screen.width;
		}

		for (int i = 0; i < s_cameraList.Length; ++i)
		{
			s_cameraList[i].rect = new Rect((1 - width) / 2, (1f - height) / 2, width, height);
		}
	}
	/// <summary>
	/// UI表示を行うカメラの描画範囲の適用
	/// </summary>
	static public Rect GetUIRenderRect()
	{
		Camera uiCamera = GetUICamera();		// UI描画用カメラを取得
		Rect rect = new Rect();
		// Half-height is the orthographic size, and half-width scales it by the full screen
		// aspect. For example, size 1 on 1280x720 gives x from about -1.78 to 1.78. The camera
		// rect set by AdjustAspectRatio is not used here.
		rect.yMax = uiCamera.orthographicSize;
		rect.yMin = -uiCamera.orthographicSize;

		rect.xMax = (uiCamera.orthographicSize * Screen.width) / Screen.height;
		rect.xMin = -rect.xMax;

		return rect;
	}
	/// <summary>
	/// ワールド座標をUIのスクリーン座標に変換する
	/// </summary>
	/// <param name="a_point">変換するワールド座標</param>
	/// <returns>UIのスクリーン座標</returns>
	static public Vector3 WorldToUIPoint(Vector3 a_point)
	{
		Camera worldCamera = GetWorldCamera();
		Camera uiCamera = GetUICamera();
		Vector3 result =
			uiCamera.ScreenToWorldPoint(	//11.ワールド座標から画面座標に変換した座標を、画面座標からワールド座標に変換する。
				worldCamera.WorldToScreenPoint(a_point)		//10.ワールド座標を画面座標に変換する。
			);
		// 表示領域外にいると、#11のスクリーン変換時に符号が反転してしまう不備を解消
		// ※補足：TPSのMainScene上でスクリーン座標を求めてみるとわかる。
		if( result.z < 0.0f ) {
			result.x *= -1.0f;
			result.y *= -1.0f;
		}
		return result;
	}
	/// <summary>
	/// ワールド座標をエフェクトのスクリーン座標に変換する
	/// </summary>
	/// <param name="a_point">変換するワールド座標</param>
	/// <returns>エフェクトのスクリーン座標</returns>
	static public Vector3 WorldToEffectPoint(Vector3 a_point)
	{
		Camera worldCamera = GetWorldCamera();
		Camera effectCamera = GetEffectCamera();
		// Same screen-space round trip as WorldToUIPoint, but without the sign correction for a
		// negative z.
		return effectCamera.ScreenToWorldPoint(worldCamera.WorldToScreenPoint(a_point));
	}
	void Awake()
	{
		Camera camera = GetComponent<Camera>();
		s_cameraList[(int)m_type] = camera;
		camera.enabled = false;
	}
}
