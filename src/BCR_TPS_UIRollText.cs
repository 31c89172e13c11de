using UnityEngine;

/// <summary>
/// ロールテキスト. When enabled, the label's text appears letter by letter, each letter rolling
/// through random letters before it settles; the text then stays for m_displayTime.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_UIRollText")]
public class BCR_TPS_UIRollText : MonoBehaviour
{
	private const string RollCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

	[SerializeField] private UILabel	m_label			= null;
	[SerializeField] private float		m_delay			= 0.0f;		// before the first letter settles
	[SerializeField] private float		m_interval		= 0.05f;	// between two letters settling
	[SerializeField] private float		m_displayTime	= 1.0f;		// after the last letter settled

	private string	m_text			= string.Empty;
	private float	m_startTime		= 0.0f;
	private int		m_settledCount	= 0;

	public bool IsRolling()
	{
		return gameObject.activeInHierarchy && m_settledCount < m_text.Length;
	}

	public bool IsActive()
	{
		return gameObject.activeInHierarchy && GetTime() < m_text.Length * m_interval + m_displayTime;
	}

	private float GetTime()
	{
		return Time.realtimeSinceStartup - m_startTime - m_delay;
	}

	private void OnEnable()
	{
		if( m_settledCount >= m_text.Length )
		{
			m_text = m_label.text;
		}
		m_startTime		= Time.realtimeSinceStartup;
		m_settledCount	= 0;
		Update();
	}

	private void OnDisable()
	{
		m_label.text	= m_text;
		m_settledCount	= m_text.Length;
	}

	private void Update()
	{
		if( m_settledCount >= m_text.Length )
		{
			return;
		}
		float time = GetTime();
		m_settledCount = ( time < 0.0f ) ? 0 : Mathf.Min( m_text.Length, ( m_interval > 0.0f ) ? (int)( time / m_interval ) : m_text.Length );

		char[] letters = m_text.ToCharArray();
		for( int i = m_settledCount ; i < letters.Length ; ++i )
		{
			if( !char.IsWhiteSpace( letters[i] ) )
			{
				letters[i] = RollCharacters[Random.Range( 0, RollCharacters.Length )];
			}
		}
		m_label.text = new string( letters );
	}
}
