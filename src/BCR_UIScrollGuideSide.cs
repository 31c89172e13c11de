/*
 * Drives a pair of left and right scroll guides as one unit. The button handlers run the
 * inspector-assigned delegates and then, when m_animation is set, play the side animation. The
 * other methods forward alpha, active state, collider and scroll view settings to both guides
 * alike.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 左右ガイダンスのボタン処理を纏める
/// </summary>
public class BCR_UIScrollGuideSide : MonoBehaviour {
	
	[SerializeField]
	public bool m_animation;

	[SerializeField]
	private BCR_UIScrollGuide m_guideLeft;

	[SerializeField]
	private BCR_UIScrollGuide m_guideRight;

	public List<EventDelegate> m_onGuideLeftClick = new List<EventDelegate>();
	public List<EventDelegate> m_onGuideRightClick = new List<EventDelegate>();

	/// <summary>
	/// The delegates run before the animation starts, and the animation plays only when m_animation
	/// is true.
	/// </summary>
	public void OnButtonGuideLeft()
	{
		EventDelegate.Execute(m_onGuideLeftClick);

		if(m_animation)
		{
			PlayGuideLeft();
		}
	}
	
	public void OnButtonGuideRight()
	{
		EventDelegate.Execute(m_onGuideRightClick);

		if(m_animation)
		{
			PlayGuideRight();
		}
	}

	/// <summary>
	/// Both guides are stopped first so neither keeps a running animation; then the pressed side
	/// expands and the other side shrinks.
	/// </summary>
	public void PlayGuideLeft()
	{
		m_guideRight.StopGuideAnim();
		m_guideLeft.StopGuideAnim();
		m_guideLeft.PlayScaleExpansion(false);
		m_guideRight.PlayScaleReduction(false);
	}

	public void PlayGuideRight()
	{
		m_guideRight.StopGuideAnim();
		m_guideLeft.StopGuideAnim();
		m_guideRight.PlayScaleExpansion(false);
		m_guideLeft.PlayScaleReduction(false);
	}

	public void SetAlphaGuideRight(float _alpha)
	{
		m_guideRight.SetAlpha(_alpha);
	}

	public void SetAlphaGuideLeft(float _alpha)
	{
		m_guideLeft.SetAlpha(_alpha);
	}

	public void SetAlphaGuide(float _alpha)
	{
		m_guideRight.SetAlpha(_alpha);
		m_guideLeft.SetAlpha(_alpha);
	}

	public void SetActiveGuide(bool _active)
	{
		m_guideRight.SetActive(_active);
		m_guideLeft.SetActive(_active);
	}

	/// <summary>
	/// Turns the guides' colliders on or off, which controls whether they can be tapped.
	/// </summary>
	public void SetCollier(bool _enabled)
	{
		m_guideRight.collider.enabled = _enabled;
		m_guideLeft.collider.enabled = _enabled;
	}

	public void SetScrollView(UIScrollView _scrollView)
	{
		m_guideRight.SetDragScrollView(_scrollView);
		m_guideLeft.SetDragScrollView(_scrollView);
	}
}
