using System;
using UnityEngine;

/// <summary>
/// One ability of a loadout's or character's ability line: its icon, covered until learned, a
/// standby mark on the next one of the line to learn, and the connector to the next ability. A tap
/// calls back with the button.
/// </summary>
[RequireComponent(typeof(BCR_UIButton))]
public class BCR_UIPanelAbilityButton : MonoBehaviour
{
	[SerializeField]
	private UISprite m_icon;

	[SerializeField]
	private GameObject m_lockObj;

	[SerializeField]
	private GameObject m_standbyObj;

	[SerializeField]
	private GameObject m_senLine;

	[SerializeField]
	private Animation m_learnAnimation;

	private int m_lineNo;
	private int m_lineIndex;
	private BCR_List_Ability m_param;
	private BCR_UserData_Loadout m_loadout;
	private BCR_UserData_Character m_character;

	/// <summary>
	/// Ability _lineIndex (from 0) of line _lineNo (from 1) of a loadout.
	/// </summary>
	public void Setup(int _lineNo, int _lineIndex, BCR_List_Ability _param, BCR_UserData_Loadout _loadout, bool _showSenLine, Action<BCR_UIButton> _onClick)
	{
		m_loadout = _loadout;
		m_character = null;
		Setup(_lineNo, _lineIndex, _param, _showSenLine, _onClick);
	}

	/// <summary>
	/// Ability _lineIndex (from 0) of line _lineNo (from 1) of a character's physical abilities.
	/// </summary>
	public void Setup(int _lineNo, int _lineIndex, BCR_List_Ability _param, BCR_UserData_Character _character, bool _showSenLine, Action<BCR_UIButton> _onClick)
	{
		m_loadout = null;
		m_character = _character;
		Setup(_lineNo, _lineIndex, _param, _showSenLine, _onClick);
	}

	public BCR_List_Ability GetAbilityParam()
	{
		return m_param;
	}

	public int GetLineNo()
	{
		return m_lineNo;
	}

	public int GetLineIndex()
	{
		return m_lineIndex;
	}

	/// <summary>
	/// _next false: whether this ability is learned. _next true: whether it is the one of its line
	/// to learn next, all before it being learned and it not.
	/// </summary>
	public bool IsLearingAbility(bool _next)
	{
		if (_next)
		{
			return !IsLearned(m_lineIndex + 1) && IsLearned(m_lineIndex);
		}
		return IsLearned(m_lineIndex + 1);
	}

	/// <summary>
	/// Shows the ability as learned and plays the learn animation; the data follows with the next
	/// UpdateButton.
	/// </summary>
	public void Learn()
	{
		SetActive(m_lockObj, false);
		SetActive(m_standbyObj, false);
		if (m_learnAnimation != null)
		{
			m_learnAnimation.Play();
		}
	}

	public bool IsAnimation()
	{
		return m_learnAnimation != null && m_learnAnimation.isPlaying;
	}

	/// <summary>
	/// Shows the state from the user data. The loadout is read again, since an unlock replaces it.
	/// </summary>
	public void UpdateButton()
	{
		if (m_loadout != null)
		{
			BCR_UserData_Loadout loadout = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().GetLoadout(m_loadout.GetID());
			if (loadout != null)
			{
				m_loadout = loadout;
			}
		}
		else
		{
			m_character = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();
		}
		SetActive(m_lockObj, !IsLearingAbility(false));
		SetActive(m_standbyObj, IsLearingAbility(true));
	}

	private void Setup(int _lineNo, int _lineIndex, BCR_List_Ability _param, bool _showSenLine, Action<BCR_UIButton> _onClick)
	{
		m_lineNo = _lineNo;
		m_lineIndex = _lineIndex;
		m_param = _param;
		GetComponent<BCR_UIButton>().onClickBCR = _onClick;
		if (m_icon != null)
		{
			m_icon.spriteName = _param.icon;
		}
		SetActive(m_senLine, _showSenLine);
		SetActive(m_lockObj, !IsLearingAbility(false));
		SetActive(m_standbyObj, IsLearingAbility(true));
	}

	/// <summary>
	/// Whether the first _count abilities of the line are learned.
	/// </summary>
	private bool IsLearned(int _count)
	{
		if (m_loadout != null)
		{
			return m_loadout.IsLearningAbility(m_lineNo, _count);
		}
		return m_character != null && m_character.IsLearningAbility(m_lineNo, _count);
	}

	private static void SetActive(GameObject _obj, bool _active)
	{
		if (_obj != null)
		{
			_obj.SetActive(_active);
		}
	}
}
