using UnityEngine;

/// <summary>
/// 画面フェード。FadeOutで画面をフェード色で覆い、FadeInで覆いを外す。
/// Progress follows unscaled real time from the start of the fade, so IsEndFade turns true once the
/// fade time has passed even while the game's time scale is changed. m_widget, when set, is the
/// full-screen widget that shows the fade colour; it is hidden while nothing covers the screen.
/// </summary>
public class OBMEREX_UIFade : MonoBehaviour
{
	public enum State
	{
		None,		//!< 覆っていない
		FadeOut,	//!< 覆っていく
		Black,		//!< 覆い終わった
		FadeIn,		//!< 外していく
	}

	[SerializeField]
	private UIWidget	m_widget;

	private Color	m_color		= Color.black;
	private float	m_fadeTime	= 0.3f;
	private float	m_startTime;
	private State	m_state		= State.None;

	public void SetFadeTime( float a_time )
	{
		m_fadeTime = a_time;
	}

	public void SetFadeColor( Color a_color )
	{
		m_color = a_color;
		UpdateFade();
	}

	public void FadeOut()
	{
		m_state		= State.FadeOut;
		m_startTime	= Time.realtimeSinceStartup;
		UpdateFade();
	}

	public void FadeIn()
	{
		m_state		= State.FadeIn;
		m_startTime	= Time.realtimeSinceStartup;
		UpdateFade();
	}

	/// <summary>
	/// フェードが終わっている(フェード中でない)
	/// </summary>
	public bool IsEndFade()
	{
		UpdateFade();
		return m_state == State.None || m_state == State.Black;
	}

	/// <summary>
	/// 画面を覆っていない
	/// </summary>
	public bool IsNoneFade()
	{
		UpdateFade();
		return m_state == State.None;
	}

	private void Update()
	{
		UpdateFade();
	}

	private void UpdateFade()
	{
		float rate = ( m_fadeTime > 0.0f ) ? Mathf.Clamp01( ( Time.realtimeSinceStartup - m_startTime ) / m_fadeTime ) : 1.0f;
		float alpha = 0.0f;
		switch( m_state )
		{
		case State.FadeOut:
			alpha = rate;
			if( rate >= 1.0f )
			{
				m_state = State.Black;
			}
			break;
		case State.Black:
			alpha = 1.0f;
			break;
		case State.FadeIn:
			alpha = 1.0f - rate;
			if( rate >= 1.0f )
			{
				m_state = State.None;
			}
			break;
		}

		if( m_widget != null )
		{
			m_widget.color = new Color( m_color.r, m_color.g, m_color.b, alpha );
			m_widget.gameObject.SetActive( alpha > 0.0f );
		}
	}
}
