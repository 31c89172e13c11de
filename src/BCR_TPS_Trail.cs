using UnityEngine;

/// <summary>
/// TrailRendererを使った軌跡描画用クラス.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_Trail")]
[RequireComponent(typeof (TrailRenderer))]
public class BCR_TPS_Trail : BCR_TPS_TrailBase
{
	/// <summary>
	/// トレイル.
	/// </summary>
	private TrailRenderer	m_trail;

	/// <summary>
	/// アクティブ状態
	/// </summary>
	private bool m_active;
	
	/// <summary>
	/// 終了時刻.
	/// </summary>
	private float m_endTime;

	//-------------------------------------------------------------------------
	/// <summary>
	/// 開始.
	/// </summary>
	public override void Begin( Vector3 a_relativeVelocity )
	{
		if ( !gameObject.activeSelf )
		{
			gameObject.SetActive( true );
		}
		else
		{
			// ReSpawningの時に、Bulletに残像が残らないように
			// TrailRendererを一度非アクティブにする.
			m_trail.enabled	= false;
			m_trail.enabled	= true;
		}
		m_active = true;
	}

	/// <summary>
	/// 終了.
	/// </summary>
	public override void End()
	{
		m_active	= false;
		// The trail object stays active for one full TrailRenderer time after End, so the tail it
		// already drew can fade out.
		m_endTime	= BCR_TPS_Time.GetTime() + m_trail.time;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{
		m_trail = GetComponent<TrailRenderer>();
	}

	private void Start()
	{
	}

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
		if ( !m_active && BCR_TPS_Time.GetTime() >= m_endTime )
		{
			gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// 更新（遅め）.
	/// </summary>
	private void LateUpdate()
	{
	}
}
