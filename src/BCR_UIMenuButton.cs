using System;
using UnityEngine;

/// <summary>
/// One button of the slide menu, built from a BCR_List_Menu row. A tap calls back the menu, which
/// closes, and then does the row's function as the "other" menu rows do: 0 opens the web view of
/// the UI message arg, 2 moves to the scene named by arg (the customize scene on its armour top, as
/// the home's armour button opens it), 3 opens window arg.
/// </summary>
public class BCR_UIMenuButton : MonoBehaviour
{
	[SerializeField]
	private BCR_UIButton m_button;

	[SerializeField]
	private OBMEREX_UILabel m_nameLabel;

	[SerializeField]
	private UISprite m_icon;

	[SerializeField]
	private GameObject m_newObj;

	private BCR_List_Menu m_param;

	private Action<BCR_UIMenuButton> m_onClick;

	public int GetId()
	{
		return m_param.id;
	}

	public void SetUp(BCR_List_Menu _param, Action<BCR_UIMenuButton> _onClick)
	{
		m_param = _param;
		m_onClick = _onClick;
		if (m_button == null)
		{
			m_button = GetComponent<BCR_UIButton>();
		}
		m_button.onClickBCR = OnClickButton;
		if (m_nameLabel != null)
		{
			m_nameLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, _param.name_key);
		}
		if (m_icon != null)
		{
			m_icon.spriteName = _param.icon;
		}
		SetNew();
	}

	/// <summary>
	/// Shows the new mark when there is something waiting behind the button: new_function 1 counts
	/// the presents, 2 the friend offers, 3 the unread titles; any other value shows none.
	/// </summary>
	public void SetNew()
	{
		if (m_newObj == null || m_param == null)
		{
			return;
		}
		// The home data is there once the top page has been read.
		BCF_OutGame_Database.Top top = (BCF_OutGame_Database.Instance != null) ? BCF_OutGame_Database.Instance.GetTop() : null;
		int num = 0;
		switch (m_param.new_function)
		{
		case 1:
			num = (top != null) ? top.GetPresentNum() : 0;
			break;
		case 2:
			num = (top != null) ? top.GetFriendOfferNum() : 0;
			break;
		case 3:
			num = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetNewTitleNum();
			break;
		}
		m_newObj.SetActive(num > 0);
	}

	public void SetCollider(bool _enabled)
	{
		m_button.SetCollider(_enabled);
	}

	private void OnClickButton(BCR_UIButton _button)
	{
		if (BCR_NetworkInterface.IsBusy())
		{
			return;
		}
		if (m_onClick != null)
		{
			m_onClick(this);
		}
		switch (m_param.function)
		{
		case 0:
			string url = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, m_param.arg);
			BCR_PopupManager.Instance.OpenWindow5007(url, null);
			break;
		case 2:
			// arg must name a SCENE_ID member exactly.
			BCR_SceneManager.SCENE_ID sceneId = (BCR_SceneManager.SCENE_ID)Enum.Parse(typeof(BCR_SceneManager.SCENE_ID), m_param.arg);
			if (sceneId == BCR_SceneManager.SCENE_ID.CUSTOMIZE)
			{
				// The customize scene reads what to show from the customize data, as the home's armour button sets it.
				BCF_OutGame_Database.Instance.InitializeCustomize();
				BCF_OutGame_Database.Instance.GetCustomize().SetSelect(BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR, BCF_OutGame_Database.Customize.Active.TOP);
			}
			OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(sceneId, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
			break;
		case 3:
			OpenWindow(m_param.arg);
			break;
		}
	}

	/// <summary>
	/// Opens the windows that need no prefab: 2 shop, 1004 friends, 5003 gacha, 5006 daily
	/// missions. Other ids, and an arg that is no number, are ignored.
	/// </summary>
	private void OpenWindow(string _id)
	{
		int windowId;
		if (!int.TryParse(_id, out windowId))
		{
			return;
		}
		switch (windowId)
		{
		case 2:
			BCR_PopupManager.Instance.OpenWindow0002(transform.position, null);
			break;
		case 1004:
			BCR_PopupManager.Instance.OpenWindow1004(transform.position, BCR_PopupManager.Instance.Close);
			break;
		case 5003:
			BCR_PopupManager.Instance.OpenWindow5003(transform.position, BCR_PopupManager.Instance.Close, false);
			break;
		case 5006:
			BCR_PopupManager.Instance.OpenWindow5006(transform.position, BCR_PopupManager.Instance.Close);
			break;
		}
	}
}
