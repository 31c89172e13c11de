/*
 * Shows a team name looked up in the Battle message sheet with a color string placed in front of
 * it, requests the team image texture, and plays a popup sound each time Setup runs.
 */
#region Namespaces

using UnityEngine;
using OBMEREX;

#endregion Namespaces

/// <summary>
/// セッション用のパッチについて表示するテキスト.
/// </summary>
public class BCR_PopupMassiveEVTeam : MonoBehaviour
{
	#region Serialize Fields

	[SerializeField]
	private BCR_Popup_WindowS	m_windowS;
	[SerializeField]
	private BCR_UIRequestImage	m_image;
	[SerializeField]
	private OBMEREX_UILabel			m_name;

	#endregion Serialize Fields

	/// <summary>
	/// 設定.
	/// </summary>
	public void Setup( string _name, string _img, string _color )
	{
		var msgManager	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		var color		= _color;
		var	image		= _img;
		var name		= msgManager.GetMessage( BCR_ParamMessageManager.Sheet.Battle, _name );
		m_image.RequestTexture( image );
		// The color string is joined directly in front of the looked-up name, so an empty color
		// leaves the name as it was looked up.
		m_name.text		= color + name;

		OBMEREX.Audio.OBMEREX_AudioManager.Play( "sys_popup00" );
	}
}
