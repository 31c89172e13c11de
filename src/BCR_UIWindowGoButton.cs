/*
 * Sets up a go button. The main text goes to BCR_UIButton, with an optional "new" badge showing a
 * count and an optional icon plus value label. Each Setup overload hides the badge and the value
 * group and places the main label. SetupNew and SetupIconLabel switch those parts back on, so they
 * must be called after Setup, or Setup hides them again.
 */
using System;
using UnityEngine;
using System.Linq;

public class BCR_UIWindowGoButton : MonoBehaviour
{
    //--------------------------------------------------------------------------------
    // メンバー変数定義.
    //--------------------------------------------------------------------------------

    [SerializeField]
    private BCR_UIButton m_button;

    [SerializeField]
    private GameObject m_newObj;

    [SerializeField]
    private OBMEREX_UILabel m_numLabel;

    [SerializeField]
    private BCR_UIIcon m_icon;

    [SerializeField]
    private GameObject m_goldObj;

    [SerializeField]
    private OBMEREX_UILabel m_goldLabel;

    [SerializeField]
    private BCR_UIIcon m_goldIcon;

    [SerializeField]
    private OBMEREX_UILabel m_mainLabel;
    
    /// <summary>
    /// Main label offset set in the inspector. It is used when an icon or value label sits beside
    /// the text, while plain Setup overloads use zero or a passed position.
    /// </summary>
    [SerializeField]
    private Vector3 m_labelPosition;

    //--------------------------------------------------------------------------------
    // 公開関数の定義 (このクラスの外部から呼び出される関数).
    //--------------------------------------------------------------------------------

    public Vector3 GetLabelPosition()
    {
        return m_labelPosition;
    }

    public BCR_UIButton GetButton()
    {
        return m_button;
    }

    //--------------------------------------------------------------------------------
    // 公開関数の定義 (MonoBehaviourの仕様に依存した関数).
    //--------------------------------------------------------------------------------

    private void Awake()
    {
        // The value label starts out black until SetupIconLabel sets its colour.
        m_goldLabel.color = Color.black;
    }

    //--------------------------------------------------------------------------------
    // 公開関数の定義.
    //--------------------------------------------------------------------------------

    public void SetupText( string _text )
    {
        m_button.Setup( _text );
    }

    public void SetupText( string _text, Color _labelColor)
    {
        m_button.Setup( _text, _labelColor );
    }

     /// <summary>
     /// The overloads without a position put the main label at local zero.
     /// </summary>
     public void Setup( string _text )
    {
        SetupLabelPosition( Vector3.zero );
        m_newObj.SetActive( false );
        m_goldObj.SetActive( false );
        SetupText( _text );
    }

    public void Setup(string _text, Color _labelColor)
    {
        SetupLabelPosition(Vector3.zero);
        m_newObj.SetActive(false);
        m_goldObj.SetActive(false);
        SetupText(_text, _labelColor);
    }

    public void Setup( string _text, Vector3 _labelPos )
    {
        SetupLabelPosition( _labelPos );
        m_newObj.SetActive( false );
        m_goldObj.SetActive( false );
        SetupText( _text );
    }

    public void Setup(string _text, Vector3 _labelPos, Color _labelColor)
    {
        SetupLabelPosition(_labelPos);
        m_newObj.SetActive(false);
        m_goldObj.SetActive(false);
        SetupText(_text, _labelColor);
    }

    /// <summary>
    /// Only this overload sets m_icon; the others leave it as it was last set.
    /// </summary>
    public void Setup( string _text, BCR_UIIcon.Type _iconType )
    {
        m_goldObj.SetActive( false );
        m_newObj.SetActive( false );
        // Same effect as calling SetupLabelPosition(m_labelPosition).
        m_mainLabel.transform.localPosition = m_labelPosition;
        m_icon.Setup( _iconType );
        SetupText( _text );
    }
    
    public void SetupNew( int _num )
    {
        m_newObj.SetActive( true );
        // Shows the count as plain digits, for example 3 becomes "3".
        m_numLabel.text = _num.ToString();
    }

    public void SetupIconLabel( string _value, BCR_UIIcon.Type _iconType )
    {
        m_goldObj.SetActive( true );
        // Moves the main label to its offset position to make room for the value group.
        SetupLabelPosition( m_labelPosition );

        m_goldIcon.Setup( _iconType );
        m_goldLabel.text = _value;

        // A value containing NGUI's colour-end tag "[-]" gets a white base colour, and any other
        // value gets black. SetupButtonLabelColor tints m_goldLabel.
        if(_value.Contains("[-]"))
        {
            SetupButtonLabelColor(Color.white);
        }
        else
        {
            SetupButtonLabelColor(Color.black);
        }
    }

    /// <summary>
    /// Takes the colour as given, with no check for colour tags.
    /// </summary>
    public void SetupIconLabel( string _value, BCR_UIIcon.Type _iconType, Color _labelColor )
    {
        m_goldObj.SetActive( true );
        SetupLabelPosition( m_labelPosition );

        m_goldIcon.Setup( _iconType );
        m_goldLabel.text = _value;

        SetupButtonLabelColor( _labelColor);
    }

    public void SetupButtonLabelColor(Color _color)
    {
        m_goldLabel.color = _color;
    }

    public void SetupLabelPosition( Vector3 _labelPos )
    {
        // The position is local, so it is relative to the label's parent.
        m_mainLabel.transform.localPosition = _labelPos;
    }
}
