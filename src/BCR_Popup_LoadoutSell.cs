/*
 * Builds the popup shown after a loadout sale: it sets the title, writes the sale cash into the
 * body template and shows a loadout button made from a prefab under a locator. The button is fed a
 * BCR_UserData_Loadout built locally from the sold loadout's ID alone, not one fetched from user
 * data.
 */
using System;
using UnityEngine;

public class BCR_Popup_LoadoutSell : MonoBehaviour
{
	[SerializeField] private BCR_Popup_WindowS	m_windowS			= null;				///< ウィンドウS
	[SerializeField] private OBMEREX_UILabel		m_label				= null;				///< ラベル
	[SerializeField] private Transform			m_loadoutLocator	= null;				///< ロードアウトの配置位置
	[SerializeField] private GameObject			m_loadoutPrefab		= null;				///< ロードアウトのプレハブ

	/// <summary>
	/// セットアップ .
	/// </summary>
	/// <param name="_title">タイトル.</param>
	/// <param name="_loadoutSell">ロードアウト売却パラメータ.</param>
	public void Setup( string _title, BCR.Network.Task.LoadoutSell _loadoutSell )
	{
		m_windowS.SetupTitle( _title );

		//--------------------

		BCR.Network.Task.UserLoadout userLoadout= new BCR.Network.Task.UserLoadout();
		// Only the ID is copied from the sale result; abilities are null, time is 0, and the
		// loadout is constructed with a null second argument.
		userLoadout.id							= _loadoutSell.id;
		userLoadout.abilitys					= null;
		userLoadout.time						= 0;

		BCR_UserData_Loadout loadout			= new BCR_UserData_Loadout( userLoadout, null );
		
		//--------------------

		string labelmessage	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_3020_Body" );
		// [VALUE] is replaced by the sale cash formatted with ToStringBCR.
		m_label.text		= labelmessage.Replace( "[VALUE]", _loadoutSell.cash.ToStringBCR() );

		GameObject loadoutObject	= Instantiate( m_loadoutPrefab ) as GameObject;
		OBMEREX_Utility_Function.SetLayerInChildren( loadoutObject, BCR_PopupManager.Instance.GetLayerMask() );

		// Parented under the locator and reset to its origin at unit scale.
		loadoutObject.transform.parent			= m_loadoutLocator;
		loadoutObject.transform.localPosition	= Vector3.zero;
		loadoutObject.transform.localScale		= Vector3.one;
		
		BCR_UIPanelLoadoutButton loadoutButton	= loadoutObject.GetComponent<BCR_UIPanelLoadoutButton>();
		// The third argument is 1 here, where the add popup passes 0.
		loadoutButton.Setup( loadout, false, 1 );
	}

}
