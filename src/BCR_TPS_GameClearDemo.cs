/*
 * Runs a game-clear cutscene as a state machine. Play kills the target, then zooms the camera in
 * slow motion toward where the target was last hit, captures and breaks the screen, and switches
 * to a shot of the player; with no target it goes straight to the player shot. Update advances the
 * states using real time. LateUpdate keeps this object on the current root and, while the player
 * is in focus, copies the animated locator onto the camera. Setup must run before Play, and IsEnd
 * reports when the player shot has lasted its full duration.
 */
using UnityEngine;

public class BCR_TPS_GameClearDemo : MonoBehaviour
{
	// 定数
	// ----------------------------------------

	private const float CameraEnemyFocusTime = 2f;	// 通常カメラから敵を注目する画面への移行時間
	/// <summary>
	/// Real seconds between preparing the screen break and playing it.
	/// </summary>
	private const float ScreenBreakDelayTime = 0.5f;


	// インスペクタアサイン
	// ----------------------------------------

	[SerializeField] private Transform m_cameraLocator;
	[SerializeField] private Animation m_cameraAnimation;


	// プロパティ宣言
	private State m_state;
	/// <summary>
	/// Taken from real time, so the 0.1 time scale used during the enemy zoom does not stretch
	/// state durations.
	/// </summary>
	private float m_stateStartTime;
	private BCR_TPS_Manager m_manager;

	private Transform m_transform;
	private Transform m_root;
	private Camera m_camera;
	private Transform m_cameraPivot;

	private BCR_TPS_Actor m_player;			// プレイヤー
	private BCR_TPS_Actor m_target;			// ゲームクリアトリガーを引いた敵
	private Transform m_playerGameClearLocator;

	private BCR_TPS_TweenTransform m_cameraPivotTween;

	[SerializeField] private float m_clearBonusDisplayStartTime = 1f;
	[SerializeField] private float m_clearBonusDisplayInterval = 0.5f;
	[SerializeField] private float m_playerFocusDuration = 5f;


	// 構造体宣言
	// ----------------------------------------

	// ゲームクリア演出ステート
	private enum State
	{
		None,
		EnemyFocus,			// 敵を注目
		ScreenCapture,		// 画面キャプチャ
		ScreenBreak,		// 画面崩す用
		PlayerFocus,		// プレイヤーを注目
		End,
	}


	// パブリック関数宣言
	// ----------------------------------------

	// セットアップ
	public void Setup(BCR_TPS_Manager a_manager)
	{
		m_manager = a_manager;
	}


	// プライベート関数宣言
	// ----------------------------------------

	// ステートセット
	private void SetState(State a_state)
	{
		m_state = a_state;
		m_stateStartTime = BCR_TPS_Time.GetRealTime();
	}


	// ステートタイム取得
	private float GetStateTime()
	{
		return BCR_TPS_Time.GetRealTime() - m_stateStartTime;
	}


	// ゲームクリア演出を再生
	public void Play(BCR_TPS_Actor a_target, Transform a_playerGameClearLocator)
	{
		Play(a_target, a_playerGameClearLocator, BCR_TPS_MissionPlayEvaluation.Normal);
	}


	// ゲームクリア演出を再生
	public void Play(BCR_TPS_Actor a_target, Transform a_playerGameClearLocator, BCR_TPS_MissionPlayEvaluation a_missionPlayEvaluation)
	{
		// Reactivates the object that Start hid, so that Update and LateUpdate run again.
		gameObject.SetActive(true);

		m_player = m_manager.GetPlayer();
		m_playerGameClearLocator = a_playerGameClearLocator;

		var l_cameraControlloller = m_manager.GetPlayerCameraController();

		l_cameraControlloller.StartDemoMode();

		m_camera = l_cameraControlloller.GetCamera();

		var l_ui = m_manager.GetUI();
		l_ui.ResetPlayBonusNotice();
		l_ui.SetResultMode();

		m_target = a_target;

		if(m_target != null)
		{
			// The target is killed here, before its last hit position is read below.
			m_target.Kill(BCR_TPS_Actor.KillType.Event);

			var l_targetTransform = m_target.GetTransform();
			SetRoot(l_targetTransform);

			var l_cameraTransform = m_camera.GetComponent<Transform>();
			var l_cameraPosition = l_cameraTransform.position;
			var l_cameraRotation = l_cameraTransform.rotation;

			// The pivot takes the camera's current world pose before the camera is parented to it,
			// so the camera does not jump when the tween starts moving the pivot.
			m_cameraPivot.position = l_cameraPosition;
			m_cameraPivot.rotation = l_cameraRotation;

			l_cameraTransform.parent = m_cameraPivot;

			var l_lastDamageDetail = m_target.GetLastDamageDetail();

			Vector3 l_targetPosition = l_lastDamageDetail.hitPosition;
			Vector3 l_towardDirection = l_targetPosition - l_cameraPosition;

			// Stops 3 units short of the hit point along the camera-to-hit line; a hit 10 units
			// away leaves the pivot 7 units from where the camera started.
			l_targetPosition -= l_towardDirection.normalized * 3f;
			// The point and direction go into target-local space because the tweens use Space.Self
			// and the pivot's parent is kept on the target's pose by SetRoot and LateUpdate.
			l_targetPosition = l_targetTransform.InverseTransformPoint(l_targetPosition);

			l_towardDirection = l_targetTransform.InverseTransformDirection(l_towardDirection);

			// The tween advances on real delta time, so the 2-second zoom is not slowed by the
			// time scale set below.
			m_cameraPivotTween.SetDeltaTimeFunc(BCR_TPS_Time.GetRealDeltaTime);
			m_cameraPivotTween.MoveToTime(l_targetPosition, CameraEnemyFocusTime, BCR_TPS_Interpolation.Type.EaseIn2, Space.Self);
			m_cameraPivotTween.TurnToTime(Quaternion.LookRotation(l_towardDirection), CameraEnemyFocusTime, BCR_TPS_Interpolation.Type.EaseIn2, Space.Self);

			BCR_TPS_Time.SetTimeScale(0.1f);
			BCR_TPS_Audio.Instance.Play("bd_win_motion01");

			SetState(State.EnemyFocus);
		}
		else
		{
			StartPlayerFocus();
		}
	}


	// 終了状態？
	public bool IsEnd()
	{
		return (m_state == State.End);
	}


	// フレームワーク関数宣言
	// ----------------------------------------

	// イニシャライズ
	private void Awake()
	{
		m_transform = GetComponent<Transform>();
		var l_cameraPivot = new GameObject("DemoCameraPivot");
		m_cameraPivot = l_cameraPivot.GetComponent<Transform>();
		m_cameraPivot.parent = m_transform;

		m_cameraPivotTween = l_cameraPivot.AddComponent<BCR_TPS_TweenTransform>();
	}


	// ゲームスタート
	private void Start()
	{
		// Hides the demo until Play; Awake has already built the pivot and tween by now.
		gameObject.SetActive(false);
	}


	// 更新
	private void Update()
	{
		switch(m_state)
		{
		case State.EnemyFocus:
			UpdateEnemyFocus();
			break;
		case State.ScreenCapture:
			UpdateScreenCapture();
			break;
		case State.ScreenBreak:
			UpdateScreenBreak();
			break;
		case State.PlayerFocus:
			UpdatePlayerFocus();
			break;
		}
	}


	// 更新（後）
	private void LateUpdate()
	{
		if(m_root != null)
		{
			// Followed in LateUpdate so this object tracks the root after the root has moved this
			// frame.
			m_transform.position = m_root.position;
			m_transform.rotation = m_root.rotation;
		}

		if(m_state == State.PlayerFocus)
		{
			var l_cameraTransform = m_camera.GetComponent<Transform>();
			l_cameraTransform.localPosition = m_cameraLocator.localPosition;
			// The locator's rotation is turned 180 degrees about Y before it is applied to the
			// camera.
			l_cameraTransform.localRotation = m_cameraLocator.localRotation * Quaternion.Euler(0f, 180f, 0f);
			// The locator's scale is read as camera settings: x is the near clip, y the far clip
			// and z the field of view.
			m_camera.nearClipPlane = m_cameraLocator.localScale.x;
			m_camera.farClipPlane = m_cameraLocator.localScale.y;
			m_camera.fieldOfView = m_cameraLocator.localScale.z;
		}
	}


	// ルート設定
	private void SetRoot(Transform a_root)
	{
		m_root = a_root;
		m_transform.position = a_root.position;
		m_transform.rotation = a_root.rotation;
	}


	// カメラを敵にズームしたところ
	private void UpdateEnemyFocus()
	{
		// The zoom is done once the pivot tween ends.
		if(m_cameraPivotTween.IsEnd())
		{
			StartScreenCapture();
		}
	}


	// 画面キャプチャ開始
	private void StartScreenCapture()
	{
		m_manager.CaptureScreen();
		SetState(State.ScreenCapture);
	}


	// 画面キャプチャ
	private void UpdateScreenCapture()
	{
		// Capture lasts one frame: the capture is taken on one frame and the break is prepared on
		// the next Update.
		StartScreenBreak();
	}


	// 画面崩し用のしかけ開始
	private void StartScreenBreak()
	{
		m_manager.PrepareScreenBreak();
		SetState(State.ScreenBreak);
	}


	// 画面くずし
	private void UpdateScreenBreak()
	{
		if(GetStateTime() >= ScreenBreakDelayTime)
		{
			m_manager.PlayScreenBreak();
			BCR_TPS_Audio.Instance.Play("bd_win_motion02");

			StartPlayerFocus();
		}
	}



	public	void	StartPlayerFocus( )
	{
		// The state is set first so that this frame's LateUpdate already applies the locator to
		// the camera.
		SetState(State.PlayerFocus);

		// スコープ覗き込み中に敵が死んだ場合は、覗き込みを解除する
		m_manager.StopAllEffect();
		m_manager.ExitEnemyAll();

		// プレイヤーを注目
		BCR_TPS_Time.SetTimeScale(1);
		// The time scale goes back to normal before the bonus notice and the result pose start.
		m_manager.NoticeGameClearBonus(m_clearBonusDisplayStartTime, m_clearBonusDisplayInterval);

		m_player.ResultPoseIn(m_playerGameClearLocator);
		SetRoot(m_player.GetTransform());

		// Keeps local values rather than world pose; LateUpdate then overwrites the local pose
		// from the locator.
		m_camera.transform.SetParent(m_cameraLocator.parent, false);

		m_cameraAnimation.Play();

		BCR_TPS_Audio.Instance.PlayMusic("jg_win01");
	}


	public	void	UpdatePlayerFocus( )
	{
		// Waits m_playerFocusDuration real seconds, 5 by default, before reporting the end.
		if( GetStateTime() < m_playerFocusDuration )
		{
			return	;
		}
		
		SetState(State.End);
	}


}
