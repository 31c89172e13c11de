using UnityEngine;
using System;

[RequireComponent(typeof(BCR_UIButton))]
public class BCR_UIWhiteButton : MonoBehaviour
{
    // types of a button - normal with text, button with a single icon, or custom button
    public enum Type
    {
        /// <summary>
        /// Normal is zero, so a newly added component starts as a text button.
        /// </summary>
        Normal = 0,
        Icon,
        Custom,
    }

    /// <summary>
    /// Set in the inspector. The setup methods never change it, so it can differ from what the
    /// button shows.
    /// </summary>
    [SerializeField]
    private Type m_type;

    [SerializeField]
    private BCR_UIIcon m_icon;

    [SerializeField]
    private OBMEREX_UILabel m_valueLabel;

    // cached button component
    private BCR_UIButton m_button;

    private void Start()
    {
        m_button = GetComponent<BCR_UIButton>();
    }

    private void SetValue(float _value)
    {
        if(m_valueLabel.text != null)
        {
            m_valueLabel.text = _value.ToString();
        }
    }

    // get type of this button
    public Type GetButtonType()
    {
        return m_type;
    }

    // get button associated to this script
    public BCR_UIButton GetButton()
    {
        // Start runs only before this object's first frame, so setup calls made right after
        // instantiation would find no cached button. It is fetched on demand.
        if(m_button == null)
        {
            m_button = GetComponent<BCR_UIButton>();
        }

        return m_button;
    }

    // get icon component
    public BCR_UIIcon GetIcon()
    {
        return m_icon;
    }

    // get value component
    public OBMEREX_UILabel GetValueLabel()
    {
        return m_valueLabel;
    }


    // setup button - normal state, button with text, without icon
    public void SetupNormal(string _text)
    {
        m_button = GetButton();

        if(m_button != null)
        {
            m_button.Setup(_text);
        }
    }

    // setup button icon - button without text, showing the given icon
    public void SetupIcon(BCR_UIIcon.Type _iconType)
    {
        m_button = GetButton();

        if(m_button != null)
        {
            // An empty string clears the text so only the icon shows. With no icon assigned, the
            // button stays blank.
            m_button.Setup(String.Empty);
        }

        if(m_icon != null)
        {
            m_icon.Setup(_iconType);
        }
    }

    // activate or deactivate the game object of this element
    public void SetActive(bool _active)
    {
        gameObject.SetActive(_active);
    }

    // set button state of the UI element
    public void SetButtonState(UIButtonColor.State _state)
    {
        m_button = GetButton();

        if(m_button != null)
        {
            m_button.SetState(_state, true);
        }
    }
}
