/*
 * Drives a popup window's open and close: it moves the popup in from a given point to a screen
 * centre with a position tween, and plays the matching clip through a BCR_TPS_Animation.
 * PlayOpenAnimation saves the centre position, and PlayCloseAnimation later tweens back from it,
 * so an open should come before a close. Button helpers reach each button slot of the base class
 * and pass setup or reset calls to its BCR_UIButton. BCR_PopupButtonParam carries the callback,
 * text and click sound for one button.
 */
using System;
using System.Collections.Generic;
using OBMEREX;
using OBMEREX.Audio;
using UnityEngine;

[RequireComponent (typeof(BCR_TPS_Animation))]
public class BCR_PopupController : OBMEREX_PopupController
{
    [Header("BCR")]
    public BCR_PopupType        m_type;
    public OBMEREX_UILabel          m_titleLabel;
    public UIWidget             m_background;
    /// <summary>
    /// Any value above zero makes PlayOpenAnimation resize the background to this height and move
    /// the buttons and title to fit.
    /// </summary>
    public int                  m_backgroundHeightOverride;

    [Header("BCR_Audio")]
    public string               m_openAudioId;
    /// <summary>
    /// Passed as the delay argument when the open sound plays.
    /// </summary>
    public float                m_openAudioDelay;

    private BCR_TPS_Animation   m_animController;
    private UIPanel             m_panel;
    /// <summary>
    /// Read when PlayOpenAnimation asks BCR_PopupManager for the centre position, so it must be set
    /// before opening.
    /// </summary>
    private bool                m_forceStatusBarCenter;
    /// <summary>
    /// Set during open and reused by close as the starting point of the return tween. It stays at
    /// zero if close runs without an open first.
    /// </summary>
    private Vector3             m_centerPosition;

    /// <summary>
    /// Caches the animation component early and switches it to real-time playing. The open and
    /// close methods set this again after re-fetching.
    /// </summary>
    void Awake()
    {
        m_animController = GetAnimController();
        if (m_animController != null)
        {
            m_animController.m_realTimePlaying = true;
        }
    }

    public void SetForceStatusBarCetner(bool _isCenter)
    {
        m_forceStatusBarCenter = _isCenter;
    }

    /// <summary>
    /// Changes only the sound id and leaves the previous delay in place.
    /// </summary>
    public void SetOpenAudioId(string _audioId)
    {
        m_openAudioId = _audioId;
    }

    public void SetOpenAudioId(string _audioId, float _delay)
    {
        m_openAudioId = _audioId;
        m_openAudioDelay = _delay;
    }

    public BCR_PopupType GetPopupType()
    {
        return m_type;
    }

    public UIWidget GetBackground()
    {
        return m_background;
    }

    public void SetBackgroundSize(int w, int h)
    {
        if (m_background != null)
        {
            m_background.SetDimensions(w, h);
        }
    }

    public BCR_UIButton GetButton(int _index)
    {
        return GetButton<BCR_UIButton>(_index);
    }

    /// <summary>
    /// Returns null for indices below zero or at or past CountButton, and also when the button has
    /// no component of type T.
    /// </summary>
    public T GetButton<T>(int _index) where T : Component
    {
        if (_index < 0 || _index >= CountButton)
        {
            return null;
        }
        return this[_index].buttonInstance.GetComponent<T>();
    }

    /// <summary>
    /// Assigns the title only when the label's current text is non-null. The check looks at the
    /// label, not at _title.
    /// </summary>
    public void SetupTitle(string _title)
    {
        if (m_titleLabel.text != null)
        {
            m_titleLabel.text = _title;
        }
    }

    /// <summary>
    /// Reports playing while either the position tween component is enabled or the animation
    /// controller is playing. Without a tween, only the controller counts.
    /// </summary>
    public override bool IsPlayAnimation()
    {
        if (m_centerAnim == null)
        {
            return m_animController.isPlaying;
        }
        return m_centerAnim.enabled || m_animController.isPlaying;
    }

    /// <summary>
    /// Example: with a background 400 high and an override of 500, h is 100 and moveY is 50. The
    /// background grows to 500, the parents of the first three buttons move down 50 and the title
    /// moves up 50. On a later call the height already equals 500, so h is 0 and nothing moves.
    /// </summary>
    public override Animation PlayOpenAnimation(Vector3 _pos)
    {
        if (m_backgroundHeightOverride > 0)
        {
            int h = m_backgroundHeightOverride - m_background.height;
            float moveY = h * 0.5f;
            SetBackgroundSize(m_background.width, m_backgroundHeightOverride);
            // Expects at least three buttons that each carry a BCR_UIButton, since GetButton is
            // used on indices 0 to 2 without a check.
            for (int i = 0; i < 3; i++)
            {
                GetButton(i).transform.parent.transform.AddLocalPositionY(-moveY);
            }
            m_titleLabel.transform.AddLocalPositionY(moveY);
        }

        // The current z is kept so that the tween target stays at the popup's depth while x goes
        // to 0 and y goes to the centre.
        float z = base.transform.position.z;
        base.transform.position = _pos;
        m_centerPosition = BCR_PopupManager.Instance.GetCenterPosition(m_forceStatusBarCenter);
        // The tween lasts as long as the open clip, so movement and animation finish together.
        m_centerAnim = TweenPosition.Begin(gameObject, m_openAnim.anim.length, new Vector3(0.0f, m_centerPosition.y, z), true);

        animation.clip = m_openAnim.anim;
        m_animController = GetAnimController();
        m_animController.m_realTimePlaying = true;
        // The reverse flag chooses between playing the clip forward and playing it backwards.
        if (!m_openAnim.reverse)
        {
            m_animController.Play(animation.clip.name);
        }
        else
        {
            m_animController.PlayReverse(animation.clip.name);
        }

        // Plays at volume 1.0 with the stored delay, and only when an id has been set.
        if(!string.IsNullOrEmpty(m_openAudioId))
            OBMEREX.Audio.OBMEREX_AudioManager.Play(m_openAudioId, 1.0f, m_openAudioDelay, 0.0f);

        return animation;
    }

    /// <summary>
    /// Starts from the centre saved by the last open and tweens back to _pos over the close clip's
    /// length.
    /// </summary>
    public override Animation PlayCloseAnimation(Vector3 _pos)
    {
        base.transform.position = new Vector3(0.0f, m_centerPosition.y, base.transform.position.z);
        m_centerAnim = TweenPosition.Begin(gameObject, m_closeAnim.anim.length, _pos, true);
        animation.clip = m_closeAnim.anim;
        m_animController = GetAnimController();
        m_animController.m_realTimePlaying = true;
        if (!m_closeAnim.reverse)
        {
            m_animController.Play(animation.clip.name);
        }
        else
        {
            m_animController.PlayReverse(animation.clip.name);
        }
        // The close callback runs as the close animation starts, not when it ends.
        if (onCloseWindow != null)
        {
            onCloseWindow();
        }
        return animation;
    }

    /// <summary>
    /// Parameter i goes to button slot i. Slots without a BCR_UIButton are skipped, and their
    /// parameter is ignored.
    /// </summary>
    public virtual void SetupButton(List<BCR_PopupButtonParam> _params)
    {
        for (int i = 0; i < _params.Count; i++)
        {
            BCR_PopupButtonParam param = _params[i];
            if (this[i] != null && this[i].buttonInstance != null)
            {
                BCR_UIButton button = this[i].buttonInstance.GetComponent<BCR_UIButton>();
                if (button != null)
                {
                    button.Setup(param);
                }
            }
        }
    }

    /// <summary>
    /// Walks every button entry and calls ResetToBeginning on each one that has a BCR_UIButton.
    /// </summary>
    public void ResetToBeginnngButton()
    {
        foreach (PopupButton info in m_buttons)
        {
            if (info.buttonInstance != null)
            {
                BCR_UIButton button = info.buttonInstance.GetComponent<BCR_UIButton>();
                if (button != null)
                {
                    button.ResetToBeginning();
                }
            }
        }
    }

    /// <summary>
    /// Same walk as ResetToBeginnngButton, but calls ResetToBegginningImmidiate on each button.
    /// </summary>
    public void ResetToBeginnngButtonImmidiate()
    {
        foreach (PopupButton info in m_buttons)
        {
            if (info.buttonInstance != null)
            {
                BCR_UIButton button = info.buttonInstance.GetComponent<BCR_UIButton>();
                if (button != null)
                {
                    button.ResetToBegginningImmidiate();
                }
            }
        }
    }

    /// <summary>
    /// Finds the first UIPanel in this object or its children only once and caches it. If none
    /// exists, the call does nothing.
    /// </summary>
    public void SetDirty()
    {
        if (m_panel == null)
        {
            m_panel = GetComponentInChildren<UIPanel>();
        }
        if (m_panel != null)
        {
            m_panel.SetDirty();
        }
    }

    /// <summary>
    /// Fetches the BCR_TPS_Animation on first use and returns the cached one after that.
    /// </summary>
    private BCR_TPS_Animation GetAnimController()
    {
        if (m_animController == null)
        {
            m_animController = GetComponent<BCR_TPS_Animation>();
        }
        return m_animController;
    }
}

/// <summary>
/// Describes one popup button for SetupButton. The parameterless constructor leaves onClick and
/// text null and clickAudio at NotSet.
/// </summary>
public class BCR_PopupButtonParam
{
    public Action onClick;
    public string text;
    public BCR_UIButton.Audio clickAudio = BCR_UIButton.Audio.NotSet;

    public BCR_PopupButtonParam()
    {
    }

    public BCR_PopupButtonParam(Action _onClick, string _text, BCR_UIButton.Audio _clickAudio)
    {
        onClick = _onClick;
        text = _text;
        clickAudio = _clickAudio;
    }
}
