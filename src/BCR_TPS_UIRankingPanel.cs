using UnityEngine;

/// <summary>
/// ランキングパネル. One player's row of the multi battle ranking list: name and rank, the
/// player's own row marked, and a flash when that player bursts.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_UIRankingPanel")]
public class BCR_TPS_UIRankingPanel : MonoBehaviour
{
	[SerializeField] private UILabel	m_nameLabel			= null;
	[SerializeField] private UILabel	m_rankLabel			= null;
	[SerializeField] private GameObject	m_rankRoot			= null;		// hidden while ranking is disabled
	[SerializeField] private GameObject	m_selfMark			= null;
	[SerializeField] private Animation	m_burstAnimation	= null;

	private Transform	m_transform;

	public void Setup( BCR_TPS_Actor a_character, string a_userName, bool a_self, Transform a_parent )
	{
		m_transform = GetComponent<Transform>();
		m_transform.SetParentKeepLocalTransform( a_parent );
		m_nameLabel.text = a_userName;
		m_selfMark.SetActive( a_self );
	}

	public void SetRank( int a_rank, bool a_self )
	{
		m_rankLabel.text = a_rank.ToString();
		m_selfMark.SetActive( a_self );
	}

	public void DisableRanking( bool a_disabled )
	{
		m_rankRoot.SetActive( !a_disabled );
	}

	public void Burst()
	{
		if( m_burstAnimation != null && m_burstAnimation.clip != null )
		{
			m_burstAnimation.Stop();
			m_burstAnimation.Play();
		}
	}

	public Vector3 GetPosition()
	{
		return m_transform.localPosition;
	}

	public void SetPositionX( float a_x )
	{
		m_transform.SetLocalPositionX( a_x );
	}

	public void SetPositionY( float a_y )
	{
		m_transform.SetLocalPositionY( a_y );
	}
}
