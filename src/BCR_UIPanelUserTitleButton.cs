using System;
using UnityEngine;

/// <summary>
/// One row of the title list: the title's name, help and icon, the progress towards a title not
/// earned yet, the new mark of an earned title not read yet, and the frame of the chosen title.
/// </summary>
public class BCR_UIPanelUserTitleButton : MonoBehaviour
{
	[SerializeField]
	private OBMEREX_UILabel m_nameLabel;

	[SerializeField]
	private OBMEREX_UILabel m_helpLabel;

	[SerializeField]
	private OBMEREX_UILabel m_progressLabel;

	[SerializeField]
	private UISprite m_icon;

	[SerializeField]
	private GameObject m_frame;

	[SerializeField]
	private GameObject m_lockObj;

	[SerializeField]
	private GameObject m_newObj;

	private BCR_Popup_UserTitle.TitleData m_data;

	public BCR_List_Title GetTitle()
	{
		return (m_data != null) ? m_data.param : null;
	}

	public void Setup(BCR_Popup_UserTitle.TitleData _data, Action<BCR_UIPanelUserTitleButton> _onClick)
	{
		m_data = _data;
		BCR_ParamMessageManager message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		if (m_nameLabel != null)
		{
			m_nameLabel.text = message.GetMessage(BCR_ParamMessageManager.Sheet.Title, _data.param.name_key);
		}
		if (m_helpLabel != null)
		{
			m_helpLabel.text = message.GetMessage(BCR_ParamMessageManager.Sheet.Title, _data.param.help_key);
		}
		if (m_icon != null)
		{
			m_icon.spriteName = _data.param.icon;
		}
		if (m_progressLabel != null)
		{
			// A title without progress from the server counts as 0, e.g. "0/10".
			int progress = (_data.progress != null) ? _data.progress.progress : 0;
			m_progressLabel.text = _data.isGet ? string.Empty : progress.ToString() + "/" + _data.param.terms_goal.ToString();
		}
		if (m_lockObj != null)
		{
			m_lockObj.SetActive(!_data.isGet);
		}
		if (m_newObj != null)
		{
			m_newObj.SetActive(_data.isGet && !OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsReadTitle(_data.param.id));
		}
	}

	public void SetActiveFrame(bool _active)
	{
		if (m_frame != null)
		{
			m_frame.SetActive(_active);
		}
	}
}
