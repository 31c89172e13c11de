using UnityEngine;

/// <summary>
/// カメラフィルタ. A tint over the game screen (during a burst) that fades in and out on real
/// time.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_CameraFilter")]
public class BCR_TPS_CameraFilter : MonoBehaviour
{
	[SerializeField] private OBMEREX_MeshModifier	m_filter		= null;		// the screen overlay
	[SerializeField] private Color					m_color			= new Color( 1.0f, 1.0f, 1.0f, 0.5f );
	[SerializeField] private float					m_fadeDuration	= 0.3f;

	private float	m_rate		= 0.0f;		// 0 off, 1 fully in
	private bool	m_in		= false;

	public void In()
	{
		m_in = true;
	}

	public void Out()
	{
		m_in = false;
	}

	/// <summary>
	/// True from In until the fade out has ended.
	/// </summary>
	public bool IsActive()
	{
		return m_in || m_rate > 0.0f;
	}

	private void Start()
	{
		Apply();
	}

	private void Update()
	{
		float step	= ( m_fadeDuration > 0.0f ) ? BCR_TPS_Time.GetRealDeltaTime() / m_fadeDuration : 1.0f;
		float rate	= Mathf.Clamp01( m_rate + ( m_in ? step : -step ) );
		if( rate != m_rate )
		{
			m_rate = rate;
			Apply();
		}
	}

	private void Apply()
	{
		Color color = m_color;
		color.a *= m_rate;
		m_filter.SetColor( color );
		m_filter.gameObject.SetActive( m_rate > 0.0f );
	}
}
