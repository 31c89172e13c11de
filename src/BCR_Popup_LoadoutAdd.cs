/*
 * Lists the given loadouts in a scrollable grid inside a popup window. Setup sets the title,
 * builds one button per loadout from a prefab, keeps the buttons in m_loadouts and repositions the
 * grid once at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class BCR_Popup_LoadoutAdd : MonoBehaviour
{
	[SerializeField] private BCR_Popup_WindowL		m_windowL		= null;		///< ウィンドウL
	[SerializeField] private UIScrollView			m_scrollView	= null;		///< スクロールビュー
	[SerializeField] private UIGrid					m_grid			= null;		///< グリッド
	[SerializeField] private GameObject				m_loadoutPrefab	= null;		///< ロードアウトプレハブ
	/// <summary>
	/// Holds the buttons made by the latest Setup, in the order of the given list.
	/// </summary>
	private List<BCR_UIPanelLoadoutButton>			m_loadouts		= null;		///< ロードアウト達
	
	/// <summary>
	/// セットアップ .
	/// </summary>
	/// <param name="_title">タイトル.</param>
	/// <param name="_stageId">ステージID.</param>
	/// <param name="_loadouts">ロードアウト達.</param>
	public void Setup( string _title, int _stageId, List<BCR_UserData_Loadout> _loadouts )
	{
		m_windowL.SetupTitle( _title );

		m_loadouts = new List<BCR_UIPanelLoadoutButton>();

		foreach ( BCR_UserData_Loadout loadout in _loadouts )
		{
			BCR_UIPanelLoadoutButton loadoutButton = CreateLoadoutButton( loadout );
			m_loadouts.Add( loadoutButton );
		}

		// Reposition runs once after all children are added, not per button.
		m_grid.Reposition();
	}

	/// <summary>
	/// ロードアウトボタンを作る.
	/// </summary>
	/// <returns>ロードアウトボタンコンポーネント.</returns>
	/// <param name="_loadout">ロードアウトデータ.</param>
	private BCR_UIPanelLoadoutButton CreateLoadoutButton( BCR_UserData_Loadout _loadout )
	{
		GameObject newObject = Instantiate( m_loadoutPrefab ) as GameObject;
		// Moves the copy and its children to the popup manager's layer.
		OBMEREX_Utility_Function.SetLayerInChildren( newObject, BCR_PopupManager.Instance.GetLayerMask() );

		newObject.transform.parent = m_grid.transform;
		newObject.transform.SetLocalPosition( 0, 0, 0 );
		newObject.transform.SetLocalScale( 1, 1, 1 );
		// UIDragScrollView lets a drag that starts on the button scroll the view.
		newObject.AddComponent<UIDragScrollView>();
		
		BCR_UIPanelLoadoutButton loadoutButton = newObject.GetComponent<BCR_UIPanelLoadoutButton>();
		// Passes false and 0 as the extra setup arguments; the sell popup passes 1 instead.
		loadoutButton.Setup( _loadout, false, 0 );

		return loadoutButton;
	}
}
