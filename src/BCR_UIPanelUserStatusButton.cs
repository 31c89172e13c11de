using System;
using UnityEngine;
using BCR.Network.Task;

/// <summary>
/// Card of another player: name, level, title, character icon and last login, with either the
/// player's comment or the burst of the equipped accessory. The Setup variants add the buttons of
/// the list it is shown in: cancel for friends, OK and NG for offers, the whole card for a helper
/// choice, none for the friend request window.
/// </summary>
[RequireComponent(typeof(BCR_UIButton))]
public class BCR_UIPanelUserStatusButton : MonoBehaviour
{
	public enum View
	{
		Comment,
		Burst,
	}

	[SerializeField]
	private OBMEREX_UILabel m_nameLabel;

	[SerializeField]
	private OBMEREX_UILabel m_levelLabel;

	[SerializeField]
	private OBMEREX_UILabel m_titleLabel;

	[SerializeField]
	private OBMEREX_UILabel m_loginLabel;

	[SerializeField]
	private OBMEREX_UILabel m_messageLabel;

	[SerializeField]
	private OBMEREX_UILabel m_burstLabel;

	[SerializeField]
	private BCR_UIRequestImage m_icon;

	[SerializeField]
	private BCR_UIButton m_cancelButton;

	[SerializeField]
	private BCR_UIButton m_okButton;

	[SerializeField]
	private BCR_UIButton m_ngButton;

	private BCR_UIButton m_button;

	private SupportUser m_user;

	private Action<BCR_UIPanelUserStatusButton> m_onClick;
	private Action<BCR_UIPanelUserStatusButton> m_onCancel;
	private Action<BCR_UIPanelUserStatusButton> m_onOK;
	private Action<BCR_UIPanelUserStatusButton> m_onNG;

	public SupportUser GetSupportUser()
	{
		return m_user;
	}

	public BCR_UIButton GetButton()
	{
		if (m_button == null)
		{
			m_button = GetComponent<BCR_UIButton>();
		}
		return m_button;
	}

	/// <summary>
	/// Friend list row; _onCancel is called from its cancel button.
	/// </summary>
	public void SetupList(SupportUser _user, Action<BCR_UIPanelUserStatusButton> _onCancel, View _view)
	{
		Setup(_user, _view);
		m_onCancel = _onCancel;
		SetActiveButtons(true, false);
	}

	/// <summary>
	/// Friend offer row; _onNG and _onOK are called from its NG and OK buttons.
	/// </summary>
	public void SetupNotice(SupportUser _user, Action<BCR_UIPanelUserStatusButton> _onNG, Action<BCR_UIPanelUserStatusButton> _onOK, View _view)
	{
		Setup(_user, _view);
		m_onNG = _onNG;
		m_onOK = _onOK;
		SetActiveButtons(false, true);
	}

	/// <summary>
	/// Helper choice row; a tap on the card calls _onClick.
	/// </summary>
	public void SetupChoice(SupportUser _user, Action<BCR_UIPanelUserStatusButton> _onClick, View _view)
	{
		Setup(_user, _view);
		m_onClick = _onClick;
		GetButton().onClickBCR = OnClickButton;
		SetActiveButtons(false, false);
	}

	/// <summary>
	/// Card of the friend request window, shown with the comment.
	/// </summary>
	public void SetupSendAndAgree(SupportUser _user)
	{
		Setup(_user, View.Comment);
		SetActiveButtons(false, false);
	}

	public void SwitchView(View _view)
	{
		if (m_messageLabel != null)
		{
			m_messageLabel.gameObject.SetActive(_view == View.Comment);
		}
		if (m_burstLabel != null)
		{
			m_burstLabel.gameObject.SetActive(_view == View.Burst);
		}
	}

	/// <summary>
	/// True plays the fade tween in reverse (fade in), false forward (fade out).
	/// </summary>
	public void SetAlphaAnimation(bool _flag)
	{
		UITweener tweener = gameObject.GetComponent<UITweener>();
		if (tweener != null)
		{
			if (!_flag)
			{
				tweener.PlayForward();
			}
			else
			{
				tweener.PlayReverse();
			}
			tweener.enabled = true;
		}
	}

	private void Setup(SupportUser _user, View _view)
	{
		m_user = _user;
		m_onClick = null;
		m_onCancel = null;
		m_onOK = null;
		m_onNG = null;
		BCR_ParamMessageManager message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		BCR_ParamManager param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance;

		m_nameLabel.text = _user.name;
		m_levelLabel.text = message.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Lv").Replace("[VALUE]", _user.lv.ToString());
		if (m_messageLabel != null)
		{
			m_messageLabel.text = _user.message;
		}
		if (m_loginLabel != null)
		{
			m_loginLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetLoginTime(_user.login);
		}

		BCR_List_Title title = param.GetTitle(_user.title);
		if (title != null)
		{
			m_titleLabel.text = message.GetMessage(BCR_ParamMessageManager.Sheet.Title, title.name_key);
		}

		// The burst is that of the first equipped armour carrying one, the accessory.
		if (m_burstLabel != null)
		{
			m_burstLabel.text = string.Empty;
			if (_user.eq_armours != null)
			{
				foreach (UserArmour armour in _user.eq_armours)
				{
					BCR_List_Armour armourParam = (armour != null) ? param.GetArmour(armour.id) : null;
					if (armourParam != null && armourParam.type == (int)BCR_ViewParam.Armour.Skill)
					{
						BCR_List_Burst burst = param.GetBurst(armourParam.burst_id);
						if (burst != null)
						{
							m_burstLabel.text = message.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_ArmourBurst").Replace("[VALUE]", message.GetMessage(BCR_ParamMessageManager.Sheet.Skill, burst.key_name));
						}
						break;
					}
				}
			}
		}

		BCR_List_Character chara = param.GetCharacter(_user.chara);
		if (chara != null && m_icon != null)
		{
			m_icon.Request(chara.icon_atlas, chara.icon);
		}

		SwitchView(_view);
	}

	private void SetActiveButtons(bool _cancel, bool _notice)
	{
		if (m_cancelButton != null)
		{
			m_cancelButton.gameObject.SetActive(_cancel);
			m_cancelButton.onClickBCR = OnClickCancel;
		}
		if (m_okButton != null)
		{
			m_okButton.gameObject.SetActive(_notice);
			m_okButton.onClickBCR = OnClickOK;
		}
		if (m_ngButton != null)
		{
			m_ngButton.gameObject.SetActive(_notice);
			m_ngButton.onClickBCR = OnClickNG;
		}
	}

	private void OnClickButton(BCR_UIButton _button)
	{
		if (m_onClick != null)
		{
			m_onClick(this);
		}
	}

	private void OnClickCancel(BCR_UIButton _button)
	{
		if (m_onCancel != null)
		{
			m_onCancel(this);
		}
	}

	private void OnClickOK(BCR_UIButton _button)
	{
		if (m_onOK != null)
		{
			m_onOK(this);
		}
	}

	private void OnClickNG(BCR_UIButton _button)
	{
		if (m_onNG != null)
		{
			m_onNG(this);
		}
	}
}
