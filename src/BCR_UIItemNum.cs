using System;
using UnityEngine;

[RequireComponent(typeof(BCR_UIRequestImage))]
public class BCR_UIItemNum : MonoBehaviour
{
	/// <summary>
	/// The icon.
	/// </summary>
	[SerializeField]
	private UISprite m_icon;

	/// <summary>
	/// The label.
	/// </summary>
	[SerializeField]
	private OBMEREX_UILabel m_label;

	/// <summary>
	/// The m_button
	/// </summary>
	[SerializeField]
	private BCR_UIButton m_button;

	/// <summary>
	/// The color of the m_label.
	/// </summary>
	[SerializeField]
	private Color m_labelColor;

	/// <summary>
	/// The request.
	/// </summary>
	private BCR_UIRequestImage m_request;

	/// <summary>
	/// The item.
	/// </summary>
	private BCR_List_Item m_item;

	/// <summary>
	/// The m window open.
	/// </summary>
	private bool m_windowOpen;

	/// <summary>
	/// The item shop prefab.
	/// </summary>
	private GameObject m_windowitemShopPrefab;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		this.m_request = base.GetComponent<BCR_UIRequestImage>();
	}

	/// <summary>
	/// Setup the specified _itemID, _itemCnt and _window3010Prefab.
	/// </summary>
	/// <param name="_itemID">Item I.</param>
	/// <param name="_itemCnt">Item cnt.</param>
	/// <param name="_window3010Prefab">Window3010 prefab.</param>
	public void Setup(int _itemID, int _itemCnt, GameObject _window3010Prefab = null)
	{
		this.m_item = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItem(_itemID);
		if (this.m_item == null)
		{
			// An unknown item returns early, so the count, shop prefab and m_item are left as they
			// were.
			Debug.LogWarning("not found parameter itemID=" + _itemID);
			return;
		}
		this.m_windowitemShopPrefab = _window3010Prefab;
		this.SetItemCount(_itemCnt);
		// Setup can run before Start, so the image component is fetched here too.
		if (this.m_request == null)
		{
			this.m_request = base.GetComponent<BCR_UIRequestImage>();
		}
		if (this.m_request != null)
		{
			this.m_request.Request(this.m_item.icon_atlas, this.m_item.icon);
		}
	}

	/// <summary>
	/// Raises the button action.
	/// </summary>
	public void OnButton()
	{
		// One shop window at a time; with no prefab or item the button does nothing.
		if (this.m_windowOpen)
		{
			return;
		}
		if (this.m_windowitemShopPrefab == null)
		{
			return;
		}
		if (this.m_item == null)
		{
			return;
		}
		// Close and the other callback both go to OnClose, which clears the open flag and reloads
		// the count from user data.
		BCR_PopupManager.Instance.OpenWindow3010(this.m_windowitemShopPrefab, this.m_item.id, new Action(this.OnClose), new Action(this.OnClose));
		this.m_windowOpen = true;
	}

	/// <summary>
	/// Sets the item count.
	/// </summary>
	/// <param name="_itemCnt">Item count.</param>
	private void SetItemCount(int _itemCnt)
	{
		// The label shows the count and the item limit in the UI_Common_ItemNum text; e.g. 0 and
		// 99 fill [VALUE1] and [VALUE2].
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_ItemNum");
		int constValue = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_ITEM);
		this.m_label.text = message.Replace("[VALUE1]", _itemCnt.ToString()).Replace("[VALUE2]", constValue.ToString());
		// Only a zero count shows the shop button and the set label colour; any other count shows
		// white and hides the button.
		if (_itemCnt == 0)
		{
			this.m_label.color = this.m_labelColor;
			this.m_button.gameObject.SetActive(true);
		}
		else
		{
			this.m_label.color = Color.white;
			this.m_button.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Raises the close event.
	/// </summary>
	private void OnClose()
	{
		this.m_windowOpen = false;
		BCR_PopupManager.Instance.Close();
		// OnClose runs only after a window opened, which needs m_item to be set.
		int itemNum = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum(this.m_item.id);
		this.SetItemCount(itemNum);
	}

	/// <summary>
	/// Disables the button.
	/// </summary>
	public void DisableButton()
	{
		this.m_button.Disable();
	}


	/// <summary>
	/// Locks the button.
	/// </summary>
	public void LockButton()
	{
		this.m_button.Lock(true);
	}

	/// <summary>
	/// Uns the lock button.
	/// </summary>
	public void UnLockButton()
	{
		this.m_button.UnLock();
	}
}
