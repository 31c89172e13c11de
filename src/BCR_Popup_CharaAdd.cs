/*
 * A character-acquired popup. It sets the title, fills the body's [VALUE] with the character's
 * localized name, requests the character icon, and gives the window an open-sound id built from
 * the character id.
 */
#region Namespaces

using UnityEngine;
using OBMEREX;

#endregion Namespaces

/// <summary>
/// キャラ獲得ポップアップ.
/// </summary>
public class BCR_Popup_CharaAdd : MonoBehaviour
{
	#region Serialize Fields

	[SerializeField]
	private BCR_Popup_WindowS	m_windowS;
	[SerializeField]
	private BCR_UIRequestImage	m_image;
	[SerializeField]
	private OBMEREX_UILabel			m_label;

	#endregion Serialize Fields

	#region Public Functions

	/// <summary>
	/// 設定.
	/// </summary>
	/// <param name="_title"></param>
	public void	Setup( string _title, int _characterId )
	{
		m_windowS.SetupTitle( _title );

		string		body		= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_3027_Body" );

		// キャラID.
		var			list		= OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter( _characterId );
		// The character record supplies the name key as well as the icon atlas and sprite.
		var			charaName	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Character, list.key_name );

		// ボディメッセージを設定.
		m_label.text			= body.Replace( "[VALUE]", charaName );

		// 画像.
		m_image.Request( list.icon_atlas, list.icon );

		// 音.
		var			id			= "jg_og01_" + _characterId.ToString();
		// The window is given the sound id rather than playing it here. For example, character 3
		// gives jg_og01_3.
		m_windowS.SetOpenAudioId( id );
	}

	#endregion Public Functions
}
