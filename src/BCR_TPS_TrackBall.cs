/// <summary>
/// トラックボール
/// </summary>
[UnityEngine.AddComponentMenu("BCR/TPS/TPS_TrackBall")]
public class BCR_TPS_TrackBall : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// カメラ
	/// </summary>
	public UnityEngine.Camera m_camera;

	/// <summary>回転速度</summary>
	public float m_rotationSpeedFactor = 0.5f;
	/// <summary>
	/// 減衰速度
	/// </summary>
	public float m_decelSpeedFactor = 30;

	/// <summary>
	/// 小さくなる最大のサイズ
	/// </summary>
	public float m_scaleMin = 0.5f;
	/// <summary>
	/// 大きくなる最大のサイズ
	/// </summary>
	public float m_scaleMax = 2.0f;

	//================================================================//

	/// <summary>
	/// ホールド中かどうか
	/// </summary>
	private bool m_isHold;

	/// <summary>
	/// 前フレームのタッチカウント
	/// </summary>
	private int m_prevTouchCount = 0;

	/// <summary>
	/// 回転速度
	/// </summary>
	private UnityEngine.Vector2 m_rotationSpeed = UnityEngine.Vector2.zero;

	/// <summary>
	/// ズーム操作対策用
	/// </summary>
	private UnityEngine.Vector2 m_prevZoomTouchDistance = UnityEngine.Vector2.zero;

	//================================================================//

	void Start()
	{
		if (m_camera == null)
		{
			m_camera = UnityEngine.Camera.main;
		}
	}

	void Update()
	{
		int touchCount = UnityEngine.Input.touchCount;

		if (touchCount == 1)
		{
			//1点押し
			UnityEngine.Touch t = UnityEngine.Input.GetTouch(0);

			if (t.phase == UnityEngine.TouchPhase.Began)
			{
				// A new touch stops any remaining spin and starts a drag, which the collider test
				// below may cancel.
				m_rotationSpeed = UnityEngine.Vector2.zero;
				m_isHold = true;

				// Without a collider, a drag can start anywhere on the screen.
				if (collider != null)
				{
					// コライダー上かどうかの判定
					UnityEngine.Ray ray = m_camera.ScreenPointToRay(t.position);

					UnityEngine.RaycastHit hit;

					// A touch whose ray misses this object's collider does not rotate it.
					if (collider.Raycast(ray, out hit, float.MaxValue) == false)
					{
						m_isHold = false;
					}
				}
			}
			else if (t.phase == UnityEngine.TouchPhase.Moved)
			{
				if (m_isHold)
				{
					// Vertical finger motion spins the object about world X, and horizontal motion
					// spins it about world Y with the sign flipped: factor 0.5 and a delta of (10,
					// 4) give a speed of (2, -5) degrees per frame.
					m_rotationSpeed.x = m_rotationSpeedFactor * t.deltaPosition.y;
					m_rotationSpeed.y = m_rotationSpeedFactor * -t.deltaPosition.x;
				}
			}
		}
		else if (touchCount == 2)
		{
			// 2点押し
			UnityEngine.Touch t1 = UnityEngine.Input.GetTouch(0);
			UnityEngine.Touch t2 = UnityEngine.Input.GetTouch(1);

			UnityEngine.Vector2 touchDist = t1.position - t2.position;

			// Zoom runs only when two fingers were already down in the last frame, so a distance
			// stored during an earlier pinch is not compared.
			if (touchCount == m_prevTouchCount)
			{
				// This is the change in the fingers' separation after conversion to viewport
				// units; added to a scale of 1.0, a change of 0.1 gives 1.1 before clamping to the
				// min and max.
				float zoomSpeed = m_camera.ScreenToViewportPoint(touchDist).magnitude - m_camera.ScreenToViewportPoint(m_prevZoomTouchDistance).magnitude;
				float scale = transform.localScale.x;
				scale += 1.0f * zoomSpeed;

				if (scale < m_scaleMin)
				{
					scale = m_scaleMin;
				}
				else if (scale > m_scaleMax)
				{
					scale = m_scaleMax;
				}

				// The scale stays uniform and is read back from the x axis only.
				transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
			}

			m_prevZoomTouchDistance = touchDist;
		}

		// This is stored after both branches, so lifting to one finger resets the pinch check.
		m_prevTouchCount = touchCount;

		// 回転速度
		transform.Rotate(m_rotationSpeed, UnityEngine.Space.World);

		// 速度減衰
		if (m_rotationSpeed.x != 0)
		{
			// Each axis moves toward zero by m_decelSpeedFactor per second and is clamped at zero
			// instead of overshooting: 30 per second at 60 fps removes 0.5 per frame, so a speed
			// of 5 stops after 10 frames.
			if (m_rotationSpeed.x < 0)
			{
				m_rotationSpeed.x += m_decelSpeedFactor * UnityEngine.Time.deltaTime;

				if (m_rotationSpeed.x > 0)
				{
					m_rotationSpeed.x = 0;
				}
			}
			else if (m_rotationSpeed.x > 0)
			{
				m_rotationSpeed.x -= m_decelSpeedFactor * UnityEngine.Time.deltaTime;

				if (m_rotationSpeed.x < 0)
				{
					m_rotationSpeed.x = 0;
				}
			}
		}

		if (m_rotationSpeed.y != 0)
		{
			if (m_rotationSpeed.y < 0)
			{
				m_rotationSpeed.y += m_decelSpeedFactor * UnityEngine.Time.deltaTime;

				if (m_rotationSpeed.y > 0)
				{
					m_rotationSpeed.y = 0;
				}
			}
			else if (m_rotationSpeed.y > 0)
			{
				m_rotationSpeed.y -= m_decelSpeedFactor * UnityEngine.Time.deltaTime;

				if (m_rotationSpeed.y < 0)
				{
					m_rotationSpeed.y = 0;
				}
			}
		}
	}

	//================================================================//

	public void ResetRotationSpeed()
	{
		m_rotationSpeed = UnityEngine.Vector2.zero;
	}
}
