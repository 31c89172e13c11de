/*
 * Fills a small popup announcing a loadout for a character: the title, the loadout icon, and a
 * body text built from a message template.
 */
using System;
using UnityEngine;

public class BCR_Popup_LoadoutGet : MonoBehaviour
{
	[SerializeField] private BCR_Popup_WindowS	m_windowS		= null;					///< ウィンドウ
	[SerializeField] private OBMEREX_UILabel		m_bodyLabel		= null;					///< ボディラベル
	[SerializeField] private BCR_UIRequestImage	m_image			= null;					///< リクエストイメージ

	/// <summary>
	/// セットアップ.
	/// </summary>
	/// <param name="_title">_title.</param>
	/// <param name="_characterName">_character name.</param>
	/// <param name="_loadout">_loadout parameter.</param>
	public void Setup( string _title, string _characterName, BCR_List_Loadout _loadout )
	{
		m_windowS.SetupTitle( _title );

		string loadoutName = string.Empty;

		// A null loadout skips the icon and leaves the name empty, so [VALUE2] is replaced by an
		// empty string.
		if ( _loadout != null )
		{
			m_image.Request( _loadout.asset_icon_atlas, _loadout.asset_icon );
			loadoutName	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Loadout, _loadout.name_key );
		}

		string bodyMessage	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_2011_Body" );
		// [VALUE1] takes the character name and [VALUE2] the localized loadout name.
		m_bodyLabel.text	= bodyMessage.Replace( "[VALUE1]", _characterName ).Replace( "[VALUE2]", loadoutName );
	}
}
