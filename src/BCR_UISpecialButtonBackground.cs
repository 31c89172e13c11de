/*
 * Shows, hides, colours and animates the background behind a special button through the legacy
 * Animation component on the background object. Showing through SetActiveSpecialButtonBG happens
 * only while the button object itself is active, and each show repaints the listed sprites with
 * the current character's colour.
 */
using UnityEngine;
using System.Collections.Generic;
//==========================================================
/// <summary>
/// SPボタンの背景用.
/// </summary>
//==========================================================
public class BCR_UISpecialButtonBackground : MonoBehaviour {
	private const string AnimNameSpecialButtonBG      = "BCF_UI_SpecialButtonBG_anim";		// SPボタン背景
	private const string AnimNameSpecialButtonBGClose = "BCF_UI_SpecialButtonBG_Close_anim";// SPボタン背景：閉じる（クリックエフェクト）
	
	[SerializeField] private GameObject m_button;					// ボタンアクティブ管理用
	[SerializeField] private GameObject m_backgroundObj;			// 背景
	[SerializeField] private List<UISprite> m_charaColors;			// 色
	
	/// <summary>
	/// Unlike SetActiveSpecialButtonBG, this ignores whether the button is active and does not
	/// repaint the colours.
	/// </summary>
	public void SetActive(bool _active)
	{
		if (m_backgroundObj != null)
		{
			m_backgroundObj.SetActive(_active);
		}
	}
	
	public void SetCharacterColor()
	{
		Color color = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetColor();
	
		for(int i=0; i < m_charaColors.Count; ++i)
		{
			m_charaColors[i].color = color;
		}
	}
	
	// デフォルト.
	public void DefaultSepecialButtonBG()
	{
		if (m_backgroundObj != null)
		{
			SetActiveSpecialButtonBG(true);
			// Setting normalizedTime to 1 before Play puts the open animation at its last frame,
			// showing the finished state without playing it through. The animation and colouring
			// run even when the call above kept the background hidden because the button was
			// inactive.
			m_backgroundObj.animation[AnimNameSpecialButtonBG].normalizedTime = 1.0f;
			m_backgroundObj.animation.Play(AnimNameSpecialButtonBG);
			SetCharacterColor();
		}
	}

	#region アニメーション関連APIの集合化
	/// <summary>
	/// SPボタン背景
	/// </summary>
	/// <param name='_enabled'>
	/// _enabled
	/// </param>
	public void SetActiveSpecialButtonBG(bool _enabled)
	{
		if(m_backgroundObj != null)
		{
			if(_enabled == true)
			{
				// When the button is inactive or unassigned, a request to show changes nothing,
				// while a request to hide always applies.
				if( ( m_button != null ) && ( m_button.activeSelf == true ) )
				{
					m_backgroundObj.SetActive(_enabled);
					SetCharacterColor();
				}
			}
			else
			{
				m_backgroundObj.SetActive(_enabled);
			}
		}
	}
	
	/// <summary>
	/// SPボタン背景
	/// </summary>
	public void PlaySpecialButtonBG()
	{
		if(m_backgroundObj != null)
		{
			SetActiveSpecialButtonBG(true);
			m_backgroundObj.animation.Play(AnimNameSpecialButtonBG);
		}
	}

	/// <summary>
	/// SPボタン背景：閉じる（クリックエフェクト）
	/// </summary>
	public void PlayCloseSpecialButtonBG()
	{
		if(m_backgroundObj != null)
		{
			// Plays on the background in its current active state; it does not activate the
			// background first.
			m_backgroundObj.animation.Play(AnimNameSpecialButtonBGClose);
		}
	}

	/// <summary>
	/// SPボタン背景：閉じるアニメーション再生中.
	/// </summary>	
	/// <param name='_animName'>
	/// _anim name.
	/// </param>
	public bool IsPlayingCloseSpecialButtonBG(string _animName)
	{
		if(m_backgroundObj != null)
		{
			return m_backgroundObj.animation.IsPlaying(_animName);
		}
		
		return false;
	}
	/// <summary>
	/// SPボタン背景：閉じるアニメーション再生中.
	/// </summary>
	public bool IsPlayingCloseSpecialButtonBG()
	{
		return IsPlayingCloseSpecialButtonBG(AnimNameSpecialButtonBGClose);
	}
	#endregion
}
