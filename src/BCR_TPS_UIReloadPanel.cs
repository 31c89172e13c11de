using UnityEngine;

/// <summary>
/// リロードパネル. Slides in at the screen edge while the player may reload and out while a
/// reload or a burst runs; a tap on it reloads.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_UIReloadPanel")]
public class BCR_TPS_UIReloadPanel : MonoBehaviour
{
	[SerializeField] private Transform	m_panel				= null;		// the part that slides
	[SerializeField] private Collider	m_collider			= null;
	[SerializeField] private Animation	m_touchAnimation	= null;		// played when the panel is touched
	[SerializeField] private float		m_closeOffsetX		= 160.0f;	// panel x when closed; 0 when open
	[SerializeField] private float		m_slideDuration		= 0.2f;

	private bool	m_closed			= true;
	private float	m_slideFromX		= 0.0f;
	private float	m_slideStartTime	= 0.0f;

	public void Open()
	{
		StartSlide( false );
	}

	public void Close()
	{
		StartSlide( true );
	}

	public bool IsClose()
	{
		return m_closed;
	}

	public bool Raycast( Ray a_ray )
	{
		if( m_closed || !gameObject.activeInHierarchy )
		{
			return false;
		}
		RaycastHit hit;
		return m_collider.Raycast( a_ray, out hit, float.MaxValue );
	}

	public void TouchBegan( Vector2 a_position )
	{
		if( m_touchAnimation != null && m_touchAnimation.clip != null )
		{
			m_touchAnimation.Stop();
			m_touchAnimation.Play();
		}
	}

	/// <summary>
	/// The panel has moved to the other side of the screen: it slides out the other way.
	/// </summary>
	public void InversePosition()
	{
		m_closeOffsetX	= -m_closeOffsetX;
		m_slideFromX	= -m_slideFromX;
		m_panel.SetLocalPositionX( -m_panel.localPosition.x );
	}

	private void StartSlide( bool a_close )
	{
		m_closed			= a_close;
		m_slideFromX		= m_panel.localPosition.x;
		m_slideStartTime	= BCR_TPS_Time.GetRealTime();
	}

	private void Start()
	{
		m_panel.SetLocalPositionX( m_closed ? m_closeOffsetX : 0.0f );
		m_slideFromX = m_panel.localPosition.x;
	}

	private void Update()
	{
		float rate	= ( m_slideDuration > 0.0f ) ? Mathf.Clamp01( ( BCR_TPS_Time.GetRealTime() - m_slideStartTime ) / m_slideDuration ) : 1.0f;
		float toX	= m_closed ? m_closeOffsetX : 0.0f;
		m_panel.SetLocalPositionX( BCR_TPS_Interpolation.Lerp( m_slideFromX, toX, rate, BCR_TPS_Interpolation.Type.EaseOut2 ) );
	}
}
