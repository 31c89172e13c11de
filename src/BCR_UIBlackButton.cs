/*
 * Switches a button between three display modes: text with a count, an icon, or text alone.
 * SetupIcon and SetupCharacter record the mode and call SetActive(Type), which activates the
 * object and turns the icon root, the button's label and the count label on or off. They then fill
 * in the content. The BCR_UIButton is fetched on first use and cached, so GetButton works even
 * before Start.
 */
using System;

using UnityEngine;

[RequireComponent( typeof( BCR_UIButton ) )]
public class BCR_UIBlackButton : MonoBehaviour
{
	public enum Type
	{
		Character = 0,
		Icon,
		Normal
	}

	public BCR_UIButton GetButton()
	{
		if( m_button == null )
			m_button = GetComponent<BCR_UIButton>();
		return m_button;
	}

	public Type GetButtonType()
	{
		return m_type;
	}

	public BCR_UIIcon GetIcon()
	{
		return m_icon;
	}

	// Use this for initialization
	void Start()
	{
		m_button = GetButton();
	}

	public void SetupIcon( BCR_UIIcon.Type _iconType )
	{
		m_type = Type.Icon;
		SetActive( m_type );
		m_icon.Setup( _iconType );
	}

	public void SetupCharacter( string _text, int _num )
	{
		m_type = Type.Character;
		SetActive( m_type );
		// m_button is already filled here because SetActive(Type) just called GetButton.
		if( m_button != null )
			m_button.Setup( _text );
		if( m_numLabel != null )
			m_numLabel.text = _num.ToString();
	}

	public void SetActive( Type _type )
	{
		// The whole object is made active first, so choosing any mode also shows a hidden button.
		SetActive( true );
		
		m_type             = _type;
		BCR_UIButton btn   = GetButton();
		UILabel      label = btn != null ? btn.GetLabel() : null;
		
		switch( m_type )
		{
		case Type.Character:
			if( m_iconRoot != null )
				m_iconRoot.SetActive( false );
			if( label != null )
				label.gameObject.SetActive( true );
			if( m_numLabel != null )
				m_numLabel.gameObject.SetActive( true );
			break;
		case Type.Icon:
			if( m_iconRoot != null )
				m_iconRoot.SetActive( true );
			if( label != null )
				label.gameObject.SetActive( false );
			if( m_numLabel != null )
				m_numLabel.gameObject.SetActive( false );
			break;
		case Type.Normal:
			if( m_iconRoot != null )
				m_iconRoot.SetActive( false );
			if( label != null )
				label.gameObject.SetActive( true );
			if( m_numLabel != null )
				m_numLabel.gameObject.SetActive( false );
			break;
		}
	}

	/// <summary>
	/// The active state changes only when it differs, but the text is always overwritten.
	/// </summary>
	public void SetActiveNum( bool _active, string _num = "" )
	{
		if( m_numLabel != null
		&&  m_numLabel.gameObject.activeSelf != _active )
			m_numLabel.gameObject.SetActive( _active );
		if( m_numLabel != null )
			m_numLabel.text = _num;
	}

	public void SetActive( bool _active )
	{
		gameObject.SetActive( _active );
	}

	[SerializeField] private Type m_type;
	[SerializeField] private GameObject m_iconRoot;
	[SerializeField] private BCR_UIIcon m_icon;
	[SerializeField] private OBMEREX_UILabel m_numLabel;
	/// <summary>
	/// Null until GetButton first runs, whether from Start, SetActive(Type) or an outside caller.
	/// </summary>
	private BCR_UIButton m_button;
}
