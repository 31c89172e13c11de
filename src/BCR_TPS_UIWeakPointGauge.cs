using UnityEngine;

/// <summary>
/// 弱点ゲージ. Follows a weak point on the screen and shows the rate its owner reports each frame.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_UIWeakPointGauge")]
public class BCR_TPS_UIWeakPointGauge : MonoBehaviour
{
	public delegate float RateFunction();

	[SerializeField] private UISprite	m_gauge				= null;
	/// <summary>
	/// Played by Break; the gauge hides when it ends.
	/// </summary>
	[SerializeField] private Animation	m_breakAnimation	= null;

	private Transform		m_transform;
	private Transform		m_target;
	private RateFunction	m_rateFunction;
	private bool			m_breaking;

	public void Play( Transform a_target, RateFunction a_rateFunction )
	{
		m_target		= a_target;
		m_rateFunction	= a_rateFunction;
		m_breaking		= false;
		gameObject.SetActive( true );
		m_gauge.fillAmount = Mathf.Clamp01( a_rateFunction() );
		LateUpdate();
	}

	public void Stop()
	{
		m_target		= null;
		m_rateFunction	= null;
		m_breaking		= false;
		gameObject.SetActive( false );
	}

	public void Break()
	{
		m_rateFunction		= null;
		m_gauge.fillAmount	= 0.0f;
		m_breaking			= true;
		if( m_breakAnimation != null && m_breakAnimation.clip != null )
		{
			m_breakAnimation.Play();
		}
	}

	private void Awake()
	{
		m_transform = GetComponent<Transform>();
	}

	private void Update()
	{
		if( m_rateFunction != null && m_target != null )
		{
			m_gauge.fillAmount = Mathf.Clamp01( m_rateFunction() );
		}
		else if( !m_breaking || m_breakAnimation == null || !m_breakAnimation.isPlaying )
		{
			Stop();
		}
	}

	private void LateUpdate()
	{
		if( m_target == null )
		{
			return;
		}
		// Same placement as the other HUD markers: the target's screen point on the UI plane.
		Vector3 position = BCR_TPS_Camera.WorldToUIPoint( m_target.position );
		if( m_transform.parent != null )
		{
			position = m_transform.parent.InverseTransformPoint( position );
		}
		position.z = 0.0f;
		m_transform.localPosition = position;
	}
}
