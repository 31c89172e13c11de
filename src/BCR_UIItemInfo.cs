/*
 * Shows up to three of the user's items on two pages that share one spot. Page1 entries get each
 * item's ID, count and shop window prefab, and page2 entries get only the ID. Setup fills both
 * pages and always shows page1 first. For a null or empty list it instead hides both pages and the
 * button and shows the message looked up for the none case. OnButton then swaps the visible page
 * by toggling alpha, and the disable, lock and unlock calls reach the button and page1 entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BCR_UIItemInfo : MonoBehaviour {

	/// <summary>
	/// Setup indexes slots 0 to 2 on both pages, so each items array needs at least this many
	/// entries.
	/// </summary>
	const int MAX_ITEM_COUNT = 3;

	[SerializeField]
	private BCR_UIButton m_button;
	[SerializeField]
	private UILabel m_itemNoneLabel;
	[SerializeField]
	private Page1 m_page1;
	[SerializeField]
	private Page2 m_page2;

	[SerializeField]
	private GameObject m_windowitemShopPrefab;


	// Initialize
	public void	Setup ( List<BCR_UserData_Item> _items ) {

		if( _items == null ||
			_items.Count == 0 ) {

			// With both alphas at zero, OnButton returns at once.
			m_page1.root.alpha = 0;
			m_page2.root.alpha = 0;
			m_button.gameObject.SetActive(false);
			m_itemNoneLabel.gameObject.SetActive(true);
			m_itemNoneLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
				BCR_ParamMessageManager.Sheet.UI, "UI_Marshaling_ItemNone"
			);
		}
		else {
			
			m_button.gameObject.SetActive(true);
			m_itemNoneLabel.gameObject.SetActive(false);
			
			for( int i=0; i < MAX_ITEM_COUNT; i++) {
				// Slots past the list's end and null entries are hidden; two items leave slot 2
				// inactive on both pages.
				if( _items.Count > i ) {

					BCR_UserData_Item item = _items[i];
					if( item != null ) {

						m_page1.items[i].gameObject.SetActive(true);
						m_page2.items[i].gameObject.SetActive(true);
						m_page1.items[i].Setup( item.GetID(), item.GetNum(), m_windowitemShopPrefab);
						m_page2.items[i].Setup( item.GetID());
					}
					else {

						m_page1.items[i].gameObject.SetActive(false);
						m_page2.items[i].gameObject.SetActive(false);
					}
				}
				else {
					
					m_page1.items[i].gameObject.SetActive(false);
					m_page2.items[i].gameObject.SetActive(false);
				}
			}
			
			m_page1.root.alpha = 1;
			m_page2.root.alpha = 0;
		}
	}

	// Event .
	public void OnButton() {

		if( m_page1.root.alpha == 0 &&
			m_page2.root.alpha == 0 ) {

			return;
		}

		// The exact compare holds because alpha is only ever set to 0 or 1 here.
		if( m_page1.root.alpha == 1 ) {

			m_page1.root.alpha = 0;
			m_page2.root.alpha = 1;
		}
		else if( m_page2.root.alpha == 1 ) {

			m_page1.root.alpha = 1;
			m_page2.root.alpha = 0;
		}
	}

	// Is Activ To Active GameObject .
	public void	SetActive( bool _active ) {

		gameObject.SetActive(_active);
	}

	// Disable Button .
	public void	DisableButton () {

		m_button.Disable();

		// Only page1 entries are disabled, and page2 entries are left as they are.
		foreach ( BCR_UIItemNum item in m_page1.items ) {

			item.DisableButton();
		}
	}
	
	public void	LockButton () {
		
		m_button.Lock( true );

		foreach ( BCR_UIItemNum item in m_page1.items ) {

			item.LockButton();
		}
	}
	public void	UnLockButton () {
		
		m_button.UnLock();

		foreach ( BCR_UIItemNum item in m_page1.items ) {

			item.UnLockButton();
		}
	}

	[Serializable]
	public class Page1 {
		public UIWidget			root;
		public BCR_UIItemNum[]	items;
	}

	[Serializable]
	public class Page2 {
		public UIWidget					root;
		public BCR_UIItemDescription[]	items;
	}
}
