/*
 * Shows one held-item slot. Setup shows an empty state, or the count and icon; both buttons open
 * window 3010 for the item with the given prefab. Closing that window clears m_windowOpen and
 * re-reads the count from user data, which updates the buttons and label.
 */
using UnityEngine;

public class BCR_UIPanelItemButton : MonoBehaviour
{
	[SerializeField]
	private OBMEREX_UILabel m_numLabel;

	[SerializeField]
	private BCR_UIButton m_plusButton;

	[SerializeField]
	private BCR_UIButton m_button;

	[SerializeField]
	private UISprite m_emptyImage;

	[SerializeField]
	private UISprite m_itemImage;

	[SerializeField]
	private BCR_UIRequestImage m_image;

	private BCR_UserData_Item m_item;
	private GameObject m_windowitemShopPrefab = null;
	/// <summary>
	/// This blocks a second window 3010 while one is open; OnClose clears it.
	/// </summary>
	bool m_windowOpen;

	//	アイテム情報を入力
	public void Setup(BCR_UserData_Item _item ,GameObject _window3010Prefab = null)
	{
		m_item = _item;
		m_windowitemShopPrefab = _window3010Prefab;
		// A null item or one without parameters shows only the empty image.
		if (m_item == null || m_item.GetParam() == null)
		{
			m_emptyImage.gameObject.SetActive(true);
            m_plusButton.gameObject.SetActive(false);
			m_button.gameObject.SetActive(false);
			m_numLabel.gameObject.SetActive(false);
			m_image.gameObject.SetActive(false);
	
		}
		else
		{
			m_emptyImage.gameObject.SetActive(false);
			//アイテムの持数 0:ボタンが表示されない
			m_numLabel.gameObject.SetActive(true);
			m_image.gameObject.SetActive(true);

			// This must run before the icon request; it also decides which of the two buttons
			// shows.
			SetItemCount(m_item.GetNum());

			if (m_image != null)
			{
				m_image.Request(m_item.GetParam().icon_atlas, m_item.GetParam().icon);
			}
		}
	}

	//	+ボタンリアクション	//||||||||||||||||||||||||||||||||||||
	public void OnButtonPlus()
	{
		if (m_windowOpen)
		{
			return;
		}

		if (m_windowitemShopPrefab == null)
		{
			return;
		}

		// Clicks are ignored while a network request is in progress.
		if (BCR_NetworkInterface.IsBusy())		return;
			

		if (m_item == null)
		{
			return;
		}
		// The same OnClose is passed for both callbacks, so the count refreshes however the window
		// closes.
		BCR_PopupManager.Instance.OpenWindow3010(m_windowitemShopPrefab, m_item.GetID(), OnClose, OnClose);
		m_windowOpen = true;
	}

	//	いま使うボタンリアクション	//||||||||||||||||||||||||||||||||||||
	public void OnButtonMain()
	{
		if (m_windowOpen)
		{
			return;
		}

		if (m_windowitemShopPrefab == null)
		{
			return;
		}
		if (BCR_NetworkInterface.IsBusy())		return;
		
		if (m_item == null)
		{
			return;
		}

		//　アイテム使用ポップアップを開く
		BCR_PopupManager.Instance.OpenWindow3010(m_windowitemShopPrefab, m_item.GetID(), OnClose, OnClose);
		m_windowOpen = true;
	}

	//	閉じるリアクション
	private void OnClose()
	{
		m_windowOpen = false;
		BCR_PopupManager.Instance.Close();

		// The count is re-read from user data, since the window may have changed it.
		int itemCnt = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum(m_item.GetID());

		SetItemCount(itemCnt);
	}

	//	アイテム個数により、ボタンや文字を調整する
	private void SetItemCount(int _itemCnt)
	{
		m_numLabel.text = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Battle_ItemNum").Replace("[VALUE]", _itemCnt.ToString());
		m_plusButton.gameObject.SetActive(true);
		
		// Example: 0 gives a warning colour, the main button hidden, the plus button shown and
		// alpha 0.5; 3 gives white, the main button shown, the plus button hidden and alpha 1.
		if (_itemCnt == 0)
		{
			m_numLabel.color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;

			m_button.gameObject.SetActive(false);
			m_plusButton.gameObject.SetActive(true);

			m_itemImage.alpha = 0.5f;
		}
		else
		{
			m_numLabel.color = Color.white;
			m_button.gameObject.SetActive(true);
			m_plusButton.gameObject.SetActive(false);

			m_itemImage.alpha = 1;
		}
	}

	public void DisableButton()
	{
		m_button.Disable();
	}

	private void LockButton()
	{
		m_button.Lock(true);
	}

	private void UnLockButton()
	{
		m_button.UnLock();
	}

}
