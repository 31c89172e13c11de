using UnityEngine;

/// <summary>
/// 救助ボタン. Shown while a team-mate is dead; the player rescues them by tapping it the
/// requested number of times while staying.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_UIRescueButton")]
public class BCR_TPS_UIRescueButton : MonoBehaviour
{
	[SerializeField] private Collider	m_collider			= null;
	[SerializeField] private UILabel	m_nameLabel			= null;
	[SerializeField] private UILabel	m_tapCountLabel		= null;

	private bool	m_requested			= false;
	private int		m_remainTapCount	= 0;
	private bool	m_inputEnabled		= true;

	public void Setup( string a_userName )
	{
		m_nameLabel.text = a_userName;
		CancelRescueRequest();
	}

	public void RequestRescue( int a_tapCount )
	{
		m_requested			= true;
		m_remainTapCount	= a_tapCount;
		UpdateView();
	}

	public void CancelRescueRequest()
	{
		m_requested			= false;
		m_remainTapCount	= 0;
		UpdateView();
	}

	public bool HasRescueRequest()
	{
		return m_requested;
	}

	/// <summary>
	/// One tap.
	/// </summary>
	public void Rescue()
	{
		if( m_requested && m_inputEnabled && m_remainTapCount > 0 )
		{
			--m_remainTapCount;
			UpdateView();
		}
	}

	public bool IsRescueComplete()
	{
		return m_remainTapCount <= 0;
	}

	/// <summary>
	/// The rescue has been sent; the button goes away.
	/// </summary>
	public void CompleteRescue()
	{
		m_requested = false;
		UpdateView();
	}

	public void SetInputEnable( bool a_enabled )
	{
		m_inputEnabled = a_enabled;
	}

	public bool Raycast( Ray a_ray )
	{
		if( !m_requested || !m_inputEnabled || !gameObject.activeInHierarchy )
		{
			return false;
		}
		RaycastHit hit;
		return m_collider.Raycast( a_ray, out hit, float.MaxValue );
	}

	private void UpdateView()
	{
		m_tapCountLabel.text = m_remainTapCount.ToString();
		gameObject.SetActive( m_requested );
	}
}
