using System;
using UnityEngine;

/// <summary>
/// One ability of a loadout's ability line on the customize build-up screen. Like
/// BCR_UIPanelAbilityButton, plus the selection frame, the standby animation of the next ability
/// to learn, a learn animation the player can skip with a tap, and the pending sum: the values of
/// the abilities from the next one to learn (as the line was made) up to this one, plus the values of
/// those learned since.
/// </summary>
[RequireComponent(typeof(BCR_UIButton))]
public class BCR_UIPanelAbilityButtonCustomize : MonoBehaviour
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
	private GameObject m_selectObj;

	[SerializeField]
	private Animation m_learnAnimation;

	[SerializeField]
	private Animation m_standbyAnimation;

	private int m_lineNo;
	private int m_lineIndex;
	private BCR_List_Ability m_param;
	private BCR_UserData_Loadout m_loadout;
	private float m_prebSum;
	private bool m_skip;

	/// <summary>
	/// Ability _lineIndex (from 0) of line _lineNo (from 1), whose ability ids are _line.
	/// </summary>
	public void Setup(int _lineNo, int _lineIndex, BCR_List_Ability _param, int[] _line, BCR_UserData_Loadout _loadout, bool _showSenLine, Action<BCR_UIButton> _onClick)
	{
		m_lineNo = _lineNo;
		m_lineIndex = _lineIndex;
		m_param = _param;
		m_loadout = _loadout;
		m_prebSum = 0f;
		m_skip = false;
		GetComponent<BCR_UIButton>().onClickBCR = _onClick;
		if (m_icon != null)
		{
			m_icon.spriteName = _param.icon;
		}
		SetActive(m_senLine, _showSenLine);
		SetActive(m_selectObj, false);
		SetActive(m_standbyObj, false);
		SetActive(m_lockObj, !IsLearingAbility(false));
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
	/// to learn next. Both are false before Setup.
	/// </summary>
	public bool IsLearingAbility(bool _next)
	{
		if (m_loadout == null)
		{
			return false;
		}
		if (_next)
		{
			return !m_loadout.IsLearningAbility(m_lineNo, m_lineIndex + 1) && m_loadout.IsLearningAbility(m_lineNo, m_lineIndex);
		}
		return m_loadout.IsLearningAbility(m_lineNo, m_lineIndex + 1);
	}

	public bool IsLearningPossible()
	{
		return IsLearingAbility(true);
	}

	public float GetPrebSum()
	{
		return m_prebSum;
	}

	/// <summary>
	/// Adds the value of an ability not learned yet, up to and including this one.
	/// </summary>
	public void SetPrebSum(float _value)
	{
		m_prebSum += _value;
	}

	/// <summary>
	/// An ability before this one was learned: its value is added.
	/// </summary>
	public void SetPrebSumNextStandby(float _value)
	{
		m_prebSum += _value;
	}

	/// <summary>
	/// Called once the list is built; the next ability to learn waits on standby.
	/// </summary>
	public void InitializeEnd()
	{
		if (IsLearningPossible())
		{
			Standby();
		}
	}

	/// <summary>
	/// This ability becomes the next one to learn.
	/// </summary>
	public void Standby()
	{
		SetActive(m_standbyObj, true);
		if (m_standbyAnimation != null)
		{
			m_standbyAnimation.Play();
		}
	}

	public bool IsLearningAnimationStandby()
	{
		return m_standbyAnimation != null && m_standbyAnimation.isPlaying;
	}

	public void OnSelectPanel()
	{
		SetActive(m_selectObj, true);
	}

	public void OnTapPanel()
	{
		SetActive(m_selectObj, false);
	}

	/// <summary>
	/// Shows the ability as learned and plays the learn animation.
	/// </summary>
	public void Learn()
	{
		m_skip = false;
		SetActive(m_lockObj, false);
		SetActive(m_standbyObj, false);
		if (m_learnAnimation != null)
		{
			m_learnAnimation.Play();
		}
	}

	public bool IsLearningAnimation()
	{
		return m_learnAnimation != null && m_learnAnimation.isPlaying;
	}

	/// <summary>
	/// A tap during the learn animation stops it; true from then on until the next Learn.
	/// </summary>
	public bool IsSkipAnimation()
	{
		if (!m_skip && IsLearningAnimation() && Input.GetMouseButtonUp(0))
		{
			m_learnAnimation.Stop();
			m_skip = true;
		}
		return m_skip;
	}

	public bool IsSkip()
	{
		return m_skip;
	}

	/// <summary>
	/// Reads the loadout again, since an unlock replaces it in the user data.
	/// </summary>
	public void UpdateLoadout()
	{
		BCR_UserData_Loadout loadout = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().GetLoadout(m_loadout.GetID());
		if (loadout != null)
		{
			m_loadout = loadout;
		}
	}

	private static void SetActive(GameObject _obj, bool _active)
	{
		if (_obj != null)
		{
			_obj.SetActive(_active);
		}
	}
}
