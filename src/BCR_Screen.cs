/*
 * Wraps Unity's Screen with a fixed 640×960 layout size and aspect, a status bar height estimate
 * from dpi, and resolution scaling. The first scaling call captures the device resolution, and
 * later scaling and ResetResolution work from that captured size.
 */
using UnityEngine;

/// <summary>
/// Screen拡張クラスです.
/// </summary>
public static class BCR_Screen
{
	private const int STATUS_BAR_OFFSET = 40;


	private static int m_DEFAULT_RESOLUTION_W;

	private static int m_DEFAULT_RESOLUTION_H;

	/// <summary>
	/// 現在のアスペクト比を取得.
	/// </summary>
	public static float currentAspect
	{
		get{
			return (float)Screen.width / (float)Screen.height;
		}
	}

	/// <summary>
	/// 固定のアスペクト比を取得.
	/// </summary>
	public static float fixAspect
	{
		get {
			// 640 / 960, about 0.667.
			return fixWidth / fixHeight;
		}
	}

	/// <summary>
	/// 固定のスクリーン幅を取得.
	/// </summary>
	public static float fixWidth
	{
		get {
			return 640;
		}
	}

	/// <summary>
	/// 固定のスクリーン高さ.
	/// </summary>
	public static float fixHeight
	{
		get {
			return 960;
		}
	}

	/// <summary>
	/// デバイスの解像度に合わせてステータスバーの高さを取得.
	/// </summary>
	/// <returns>ステータスバーの高さ</returns>
	public static int GetStatusBarHeight()
	{
		// 19 at up to 120 dpi, 25 up to 160, 38 up to 240, and 50 above; Unity reports a dpi of 0
		// when unknown, which lands in the lowest band.
		int h = 19;
		if (Screen.dpi <= 120) {
			h = 19;
		} else if (Screen.dpi <= 160) {
			h = 25;
		} else if (Screen.dpi <= 240) {
			h = 38;
		} else if (Screen.dpi <= 320) {
			h = 50;
		} else {
			h = 50;
		}

		return h;
	}

	/// <summary>
	/// デバイスの解像度に関係なくステータスバーの高さを取得.
	/// </summary>
	/// <returns>ステータスバーの高さ</returns>
	public static float GetStatusBarHeight2()
	{
		return (float)STATUS_BAR_OFFSET;
	}

	/// <summary>
	/// レイアウト解像度とデバイス解像度の差（レイアウト解像度に対して.）
	/// </summary>
	public static int layoutPixelOffsetHeight
	{
		get {
			return 0;
		}
	}

	/// <summary>
	/// 固定のスクリーン高さと端末のスクリーン高さとの差（端末のスクリーン高さに対して.）
	/// </summary>
	public static int devicePixelOffsetHeight
	{
		get {
			return GetStatusBarHeight();
		}
	}

	/// <summary>
	/// 端末の解像度のパーセント指定でＯＳの解像度を変更する.
	/// </summary>
	/// <param name="_persent">端末解像度に対してのパーセント.</param>
	public static void SetResolutionPersent(int _persent){
		// Only the first call captures the device resolution; later calls reuse it.
		if(m_DEFAULT_RESOLUTION_W == 0){
			m_DEFAULT_RESOLUTION_H = Screen.currentResolution.height;
			m_DEFAULT_RESOLUTION_W = Screen.currentResolution.width;
		}

		// Percent of the captured height, e.g. a height of 1920 at 50 gives 960.
		int _changeH = (int)((float)m_DEFAULT_RESOLUTION_H * ((float)_persent * 0.01f));
		
		SetResolution(_changeH);
	}

	public static void SetResolution(int _height){
		if(m_DEFAULT_RESOLUTION_W == 0){
			m_DEFAULT_RESOLUTION_H = Screen.currentResolution.height;
			m_DEFAULT_RESOLUTION_W = Screen.currentResolution.width;
		}

		// The ratio is capped at 1 so the size never exceeds the captured one: 1080×1920 asked for
		// 960 gives 540×960, asked for 2400 gives 1080×1920.
		float _per = (float)_height / (float)m_DEFAULT_RESOLUTION_H;
		if(_per > 1.0f){
			_per = 1.0f;
		}
		
		var _changeW = (int)((float)m_DEFAULT_RESOLUTION_W * _per);
		var _changeH = (int)((float)m_DEFAULT_RESOLUTION_H * _per);
		
		Screen.SetResolution(_changeW, _changeH, Screen.fullScreen , Screen.currentResolution.refreshRate);
	}

	/// <summary>
	/// The reset resolution.
	/// </summary>
	public static void ResetResolution(){
		// Does nothing until a scaling call has captured the device resolution.
		if(m_DEFAULT_RESOLUTION_W != 0){
			Screen.SetResolution (m_DEFAULT_RESOLUTION_W, m_DEFAULT_RESOLUTION_H, Screen.fullScreen , Screen.currentResolution.refreshRate);
		}
	}
}
