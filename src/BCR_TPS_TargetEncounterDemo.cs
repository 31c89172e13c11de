/*
 * Plays the camera demo when a target is encountered. Play pauses the game, switches the UI and
 * the camera into demo mode, and starts turning the camera toward the target, and moving it too if
 * allowed. Update then runs a small state machine: it waits for the camera tween to end, shows the
 * effect and the target name, and once the effect finishes it undoes each step in Stop. IsPlaying
 * stays true from Play until Stop, so callers can poll it until the demo is over.
 */
using UnityEngine;

public class BCR_TPS_TargetEncounterDemo : MonoBehaviour
{
	private enum State
	{
		None,          // 未使用.
		TargetFocus,   // ターゲットを注目.
		Display,       // ターゲット表示.
	}

	/// <summary>
	/// Duration shared by the camera move and the camera turn.
	/// </summary>
	[SerializeField]
	private float m_cameraTargetFocusDuration = 1.0f;

	/// <summary>
	/// Distance from the focus point at which the camera stops.
	/// </summary>
	[SerializeField]
	private float m_distance = 5.0f; // 奥に移動.

	[SerializeField]
	private BCR_TPS_Effect m_effect;

	[SerializeField]
	private UILabel m_targetNameLabel;

	private State m_state;

	private Vector3 m_focusPosition = Vector3.zero;

	private string m_targetName = string.Empty;

	private bool m_cameraMoveEnabled = true;

	public void Play(Vector3 a_focusPosition, string a_targetName, bool a_cameraMoveEnabled)
	{
		gameObject.SetActive(true);

		BCR_TPS_Manager manager = BCR_TPS_Manager.Instance;
		manager.PauseGame(true);
		BCR_TPS_UI ui = manager.GetUI();
		ui.SetTargetEncounterMode();

		BCR_TPS_PlayerCameraController playerCameraController = manager.GetPlayerCameraController();

		// カメラのデモモード開始.
		playerCameraController.StartDemoMode();

		m_focusPosition = a_focusPosition;
		m_targetName = a_targetName;
		m_cameraMoveEnabled = a_cameraMoveEnabled;

		// フォーカス開始.
		StartStateTargetFocus();
	}

	public bool IsPlaying()
	{
		return (m_state != State.None);
	}

	private void Stop()
	{
		m_state = State.None;
		m_effect.Stop();

		BCR_TPS_Manager manager = BCR_TPS_Manager.Instance;
		BCR_TPS_PlayerCameraController playerCameraController = manager.GetPlayerCameraController();

		// カメラのデモモード終了.
		playerCameraController.EndDemoMode(false);

		// UIを元に戻す.
		BCR_TPS_UI ui = manager.GetUI();
		ui.SetGameMode();

		manager.PauseGame(false);

		gameObject.SetActive(false);
	}

	private void Initialize()
	{
		// 演出をとめる.
		m_effect.Stop();

		// ゲームオブジェクトを消す.
		gameObject.SetActive(false);
	}

	private void Start()
	{
	}

	/// <summary>
	/// In None the object stops its effect and deactivates itself, so an idle demo receives only
	/// one Update.
	/// </summary>
	private void Update()
	{
		switch (m_state)
		{
			case State.None:
				Initialize();
				break;
			case State.TargetFocus:
				UpdateStateTargetFocus();
				break;
			case State.Display:
				UpdateStateDispaly();
				break;
		}
	}

	// Stateを編集する関数.
	private void StartStateTargetFocus()
	{
		// 状態を変更.
		m_state = State.TargetFocus;

		BCR_TPS_Manager manager = BCR_TPS_Manager.Instance;
		BCR_TPS_PlayerCameraController playerCamera = manager.GetPlayerCameraController();

		// 移動方向と回転を算出.
		Transform cameraTransform = playerCamera.GetTransform();
		// The camera moves along the line toward the target and stops m_distance short of it. For
		// example, with the camera at (0,0,0), the focus at (0,0,20) and a distance of 5, moveTo
		// is (0,0,15).
		Vector3 direction = m_focusPosition - cameraTransform.position;
		Quaternion rotation = Quaternion.LookRotation(direction);
		Vector3 moveTo = m_focusPosition - direction.normalized * m_distance;

		BCR_TPS_TweenTransform tweenTransform = playerCamera.GetTween();

		// The tween uses real delta time because Play has already paused the game.
		tweenTransform.SetDeltaTimeFunc(BCR_TPS_Time.GetRealDeltaTime);
			
		// When moving is disabled the camera stays in place and only turns toward the target.
		if (m_cameraMoveEnabled)
		{
			tweenTransform.MoveToTime(moveTo, m_cameraTargetFocusDuration, BCR_TPS_Interpolation.Type.EaseOut2, Space.World);
		}

		tweenTransform.TurnToTime(rotation, m_cameraTargetFocusDuration, BCR_TPS_Interpolation.Type.EaseOut2, Space.World);
	}

	// Stateを編集する関数.
	private void UpdateStateTargetFocus()
	{
		BCR_TPS_Manager manager = BCR_TPS_Manager.Instance;
		BCR_TPS_PlayerCameraController playerCamera = manager.GetPlayerCameraController();
		BCR_TPS_TweenTransform tweenTransform = playerCamera.GetTween();
		// The turn and the move have the same duration, so the end of the tween means both are
		// done.
		if (tweenTransform.IsEnd())
		{
			// 次のステートへいく.
			StartStateDispaly();
		}
	}

	// Stateを編集する関数.
	private void StartStateDispaly()
	{
		// 状態を変更.
		m_state = State.Display;

		m_effect.Play();
		m_targetNameLabel.text = m_targetName;
	}

	// Stateを編集する関数.
	private void UpdateStateDispaly()
	{
		// The demo lasts as long as the effect plays.
		if (!m_effect.IsPlaying())
		{
			Stop();
		}
	}
}
