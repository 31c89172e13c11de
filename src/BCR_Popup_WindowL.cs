/*
 * Large popup window that adds body text to the base controller's title setup.
 */
using UnityEngine;

public class BCR_Popup_WindowL : BCR_PopupController
{
	[HeaderAttribute( "WindowL" )]
	public UILabel m_label;

	public void Setup( string _title, string _text )
	{
		SetupTitle( _title );
		m_label.text = _text;
	}
}
