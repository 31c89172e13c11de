/*
 * Provides a lazily created singleton that owns pause state and time scale, and keeps its own real
 * and unscaled clocks. Each static accessor goes through Instance, which creates a "_DuelTime"
 * object on first use. LateUpdate advances the clocks once per frame. Pause and SetTimeScale both
 * write Time.timeScale, and the stored m_timeScale is what resuming restores.
 */
using UnityEngine;

/// <summary>
/// TPS_Time
/// </summary>

[AddComponentMenu("BCR/TPS/TPS_Time")]
public class BCR_TPS_Time : MonoBehaviour {
	private static BCR_TPS_Time s_instance = null;
	private static BCR_TPS_Time Instance {
		get {
			if(s_instance == null) {
				var go = new GameObject("_DuelTime");

				s_instance = go.AddComponent<BCR_TPS_Time>();
			}

			return s_instance;
		}

		set {
			s_instance = value;
		}
	}

	// 止めているか？
	private bool m_paused;

	// 時間の進み方
	private float m_timeScale;

	// 前回のアップデートからの時間
	private float m_realDeltaTime;

	// 前回のアップデートでの実時間
	private float m_lastUpdateRealTime;

	private float m_unscaledTime;

	public static float GetDeltaTime() {
		return Instance.m_paused ? 0.0f : Time.deltaTime;
	}

	public static float GetRealTime() {
		return Instance.m_lastUpdateRealTime;
	}

	public static float GetRealDeltaTime() {
		return Instance.m_realDeltaTime;
	}

	public static void SetTimeScale( float a_timeScale ) {
		Instance._SetTimeScale( a_timeScale );
	}

	private void _SetTimeScale( float a_timeScale ) {
		m_timeScale			= a_timeScale;
		Time.timeScale		= a_timeScale;
		
		// Physics steps are scaled with the time scale so they stay in proportion. A scale of 0.5
		// gives 0.01 seconds, and zero or a negative value keeps 0.02.
		float dt			= 0.020f;
		if( a_timeScale > 0.0f )	{ dt *= a_timeScale; }

		Time.fixedDeltaTime	= dt;
	}

	public static float GetTimeScale() {
		return Time.timeScale;
	}

	//---------------------------------------------
	//! ゲーム時間を取得します
	//---------------------------------------------
	public static float GetTime() {
		return Time.time;
	}

	//---------------------------------------------
	//! ゲーム時間を取得します
	//---------------------------------------------
	public static float GetUnscaledTime() {
		return Instance.m_unscaledTime;
	}

	public static float GetUnscaledDeltaTime() {
		// Unity reports a zero deltaTime when timeScale is zero, so this guard avoids dividing by
		// zero.
		return ( Time.deltaTime > 0.0f ) ? Time.deltaTime / Time.timeScale : 0.0f;
	}

	public static void Pause( bool a_paused ) {
		Instance._Pause( a_paused );
	}

	private void _Pause( bool a_paused ) {
		m_paused = a_paused;

		if( m_paused ) {
			Time.timeScale = 0.0f;
		}
		else {
			// Resuming reapplies the scale that was stored before pausing, including its
			// fixedDeltaTime.
			SetTimeScale( m_timeScale );
		}
	}

	public static void Initialize() {
		Instance._Initialize();
	}

	private void Awake() {
		_Initialize();
	}

	private void LateUpdate() {
		float realtime	= Time.realtimeSinceStartup;
		m_realDeltaTime = realtime - m_lastUpdateRealTime;
		m_lastUpdateRealTime = realtime;

		float scale	= GetTimeScale();
		if( scale > 0.0f ){
			// The clock only advances while the scale is positive, so it stays frozen during a
			// pause.
			m_unscaledTime += Time.deltaTime / scale;
		}
	}

	private void OnDestroy() {
		if( Instance == this ) {
			Instance = null;
		}
	}

	private void OnApplicationPause( bool a_paused ) {
		if( a_paused == false ) {
			// Resetting the reference time keeps the next LateUpdate from counting the time spent
			// suspended as one large realDeltaTime.
			m_lastUpdateRealTime = Time.realtimeSinceStartup;
		}
	}

	private void _Initialize() {
		_SetTimeScale( 1.0f );
		m_paused			 = false;
		m_lastUpdateRealTime = Time.realtimeSinceStartup;
		m_realDeltaTime		 = 0.0f;
		m_unscaledTime		 = 0.0f;
	}
}
