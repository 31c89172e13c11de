using UnityEngine;

/// <summary>
/// 直線的に発射する軌跡を描くための処理.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_Linear_Trail")]
[RequireComponent(typeof (LineRenderer))]
public class BCR_TPS_LinearTrail : BCR_TPS_TrailBase
{
	/// <summary>
	/// 軌跡の持続時間.
	/// </summary>
	[SerializeField]
	private float		m_trailTime = 1.0f;

	/// <summary>
	/// キャッシュ.
	/// </summary>
	private Transform	m_transform;

	/// <summary>
	/// LineRendererキャッシュ.
	/// </summary>
	private LineRenderer	m_line;

	/// <summary>
	/// アクティブ状態
	/// </summary>
	private bool	m_active;

	/// <summary>
	/// 発射開始座標
	/// </summary>
	private Vector3	m_startPosition;

	/// <summary>
	/// 開始時間
	/// </summary>
	private float	m_startTime;

	/// <summary>
	/// 終了時間
	/// </summary>
	private float	m_endTime;

	//-------------------------------------------------------------------------
	/// <summary>
	/// 開始.
	/// </summary>
	public override void Begin( Vector3 a_relativeVelocity )
	{
		// The trail is measured from where the object stands at Begin, so the object should
		// already be at the muzzle before Begin is called.
		m_startPosition = m_transform.position;
		m_startTime = BCR_TPS_Time.GetTime();
		m_active = true;

		gameObject.SetActive( true );
	}

	/// <summary>
	/// 終了.
	/// </summary>
	public override void End()
	{
		m_active = false;
		m_endTime = BCR_TPS_Time.GetTime();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{
		m_transform = GetComponent<Transform>();
		m_line = GetComponent<LineRenderer>();
		m_active = false;
		gameObject.SetActive( false );
	}

	private void Start()
	{
	}

	/// <summary>
	/// 更新（遅め）
	/// </summary>
	private void LateUpdate()
	{
		// 現在時刻
		float	cNow = BCR_TPS_Time.GetTime();

		// 終了時間を決める.
		float	endTime = m_active ? cNow : m_endTime;

		// 開始時間を決める.
		float	startTime = Mathf.Max( cNow - m_trailTime, 0.0f );
		
		// The trail hides itself once m_trailTime has passed since End. For example, with End at
		// 3.0 and a trail time of 1.0, it disappears at 4.0.
		if ( startTime >= endTime )
		{
			// 開始時間>=終了時間になったら、消滅.
			gameObject.SetActive( false );
			return;
		}

		// 現在位置
		Vector3	currentPosition = m_transform.position;

		// 描画中の長さを出す.
		Vector3	drawingLength = ( m_startPosition - currentPosition )
						* Mathf.Clamp01( ( endTime - startTime ) / ( endTime - m_startTime ) );

		// 座標を設定.
		m_line.SetPosition( 0, currentPosition );
		m_line.SetPosition( 1, currentPosition + drawingLength );
	}
}
