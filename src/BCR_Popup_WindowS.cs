/*
 * Small popup window with a title and body label. In the Normal layout, its center button slot can
 * take a red go button with text and an icon.
 */
using UnityEngine;

public class BCR_Popup_WindowS : BCR_PopupController
{
	/// <summary>
	/// Slot index of the center button. SetupGo reads the same slot as this[2].
	/// </summary>
	public static class ButtonIndex { public const int Center = 2; }
	public enum WindowType
	{
		Normal = 0,
		ThreeBtn,
	}

	// Window
	[SerializeField][HeaderAttribute( "WindowS" )]
	private WindowType m_windowType;

	[SerializeField] OBMEREX_UILabel m_label;

	public void Setup( string _title, string _text )
	{
		SetupTitle( _title );
		m_label.text = _text;
	}

	// 赤ボタンのセットアップ
	public void SetupGo( string _buttonText, string _value, BCR_UIIcon.Type _icon )
	{
		if (m_windowType == WindowType.Normal)
		{
			// Other window types leave this slot untouched, and a slot without a go-button
			// component is skipped.
			BCR_UIWindowGoButton _go = ((Component)this[2].buttonInstance).GetComponent<BCR_UIWindowGoButton>();
			if (_go != null)
			{
				_go.Setup( _buttonText );

				// アイコン設定
				_go.SetupIconLabel( _value, _icon );
			}
		}
	}
}
