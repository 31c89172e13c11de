/*
 * Plays the experience-gain popup for one character, counting the XP label and gauge up from the
 * "from" character's values to the "to" character's values. Setup fills the labels with the
 * starting values and arms the state machine, then Update drives it each frame. The count waits
 * for the popup's opening animation, animates one level segment at a time until the target level
 * is passed, then opens a level-up window if the level rose. The OK button stays disabled until
 * the End state, so the end callback runs only after all animation and any level-up window.
 */
using UnityEngine;

using OBMEREX;
using OBMEREX.Audio;

public class BCR_Popup_ExpGet : MonoBehaviour
{
    /// <summary>
    /// Update acts only on Setup and ExpUp; WindowLvup waits for the level-up window's callback,
    /// and End lets the OK button finish.
    /// </summary>
    private enum State
    {
        Ready,
        Setup,
        ExpUp,
        WindowLvup,
        End,
    }

    /// <summary>
    /// Started when counting begins and stopped with a short fade in EndXPSlider.
    /// </summary>
    public const string CountAudioId = "sys_count01";

    [SerializeField]
    private BCR_Popup_WindowS m_windowS;

    [SerializeField]
    private BCR_UIRequestImage m_image;

    [SerializeField]
    private OBMEREX_UILabel m_nameLabel;

    [SerializeField]
    private OBMEREX_UILabel m_typeLabel;

    [SerializeField]
    private OBMEREX_UILabel m_lvLabel;

    [SerializeField]
    private OBMEREX_UILabel m_xp1Label;

    [SerializeField]
    private BCR_UITweenScore m_xp1Tween;

    [SerializeField]
    private OBMEREX_UILabel m_xp2Label;

    [SerializeField]
    private UISlider m_xpSlider;

    [SerializeField]
    private UISlider m_xpUpSlider;

    [SerializeField]
    private BCR_UITweenSlider m_xpUpSliderTween;

    [SerializeField]
    private OBMEREX_UILabel m_ticketLabel;

    [SerializeField]
    private GameObject m_lvupWindowPrefab;

    private State m_state = State.Ready;

    private BCR_UserData_Character m_fromCharacter = null;
    private BCR_UserData_Character m_toCharacter = null;

    /// <summary>
    /// The level whose segment is animated next; it is incremented after each segment starts, so it
    /// ends one past the target level.
    /// </summary>
    private int m_currentLv;

    private BCR_UIButton m_windowOKBtn = null;

    private System.Action m_onEnd;

    /// <summary>
    /// Must be called before the first Update that should animate, since the state stays Ready
    /// until the end of this method.
    /// </summary>
    public void Setup(string _title, bool _multi, BCR_UserData_Character _from, BCR_UserData_Character _to, System.Action _onEnd)
    {
        m_onEnd = _onEnd;

        m_fromCharacter = _from;
        m_toCharacter = _to;

        m_windowS.SetupTitle(_title);
        m_windowOKBtn = m_windowS.GetButton(BCR_Popup_WindowS.ButtonIndex.Center);
        m_windowOKBtn.onClickBCR = OnButtonEnd;
        m_windowOKBtn.Disable();

        m_nameLabel.text = _to.GetName();
        m_typeLabel.text = _to.GetBattleType();

        // Both gauges start at the starting value so the up-gauge tween grows from where the base
        // gauge sits.
        SetLevel(_from.GetLevel());
        SetXp(_from.GetExp());
        SetNextXp(_from.GetExpNextLevel());
        SetXPGauge(_from.GetExpGauge());
        SetXPUpGauge(_from.GetExpGauge());

        m_currentLv = _from.GetLevel();

        m_image.Request(_to.GetParam().icon_atlas, _to.GetParam().icon);

        m_state = State.Setup;
    }

    private void Update()
    {
        switch (m_state)
        {
            case State.ExpUp:
                UpdateBeginXPSlider();
                break;
            case State.Setup:
                UpdateSetup();
                break;
        }
    }

    private void SetLevel(int _lv)
    {
        string message = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Lv");
        m_lvLabel.text = message.Replace("[VALUE]", _lv.ToString());
    }

    private void SetXp(int _xp)
    {
        m_xp1Label.text = _xp.ToString();
    }

    private void SetNextXp(int _nextXp)
    {
        string message = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3021_EXP2");
        m_xp2Label.text = message.Replace("[VALUE]", _nextXp.ToString());
    }

    private void SetXPGauge(float _value)
    {
        m_xpSlider.value = _value;
    }

    private void SetXPUpGauge(float _value)
    {
        m_xpUpSlider.value = _value;
    }

    /// <summary>
    /// Restarts both tweens from their beginning with new ranges and tints the XP label while
    /// counting.
    /// </summary>
    private void PlayAnimation(int _fromXP, int _toXP, float _fromSlider, float _toSlider)
    {
        m_xp1Label.color = BCR_UI_DEFINE.LABEL_COLOR_GIFT;
        m_xp1Tween.ResetToBeginning();
        m_xp1Tween.from = _fromXP;
        m_xp1Tween.to = _toXP;
        m_xp1Tween.PlayForward();

        m_xpUpSliderTween.value = 0;
        m_xpUpSliderTween.ResetToBeginning();
        m_xpUpSliderTween.from = _fromSlider;
        m_xpUpSliderTween.to = _toSlider;
        m_xpUpSliderTween.PlayForward();
    }

    /// <summary>
    /// Animation counts as running while either tween component is still enabled.
    /// </summary>
    private bool IsPlayingAnimation()
    {
        return m_xp1Tween.enabled || m_xpUpSliderTween.enabled;
    }

    /// <summary>
    /// Clicks before the End state are ignored, so the callback cannot fire mid-animation.
    /// </summary>
    private void OnButtonEnd(BCR_UIButton _btn)
    {
        if (m_state != State.End)
        {
            return;
        }

        if (m_onEnd != null)
        {
            m_onEnd();
        }
    }

    /// <summary>
    /// For a character going from level 3 to level 5, this first segment fills level 3 up to its
    /// required_exp with the gauge at 1.0 and sets m_currentLv to 4; if the level did not change,
    /// it tweens directly to the target XP and gauge.
    /// </summary>
    private void UpdateSetup()
    {
        // アニメーション開始待ち
        if (BCR_PopupManager.Instance.IsOpenAnimation() == false)
        {
            // 数値アニメーション
            if (m_currentLv == m_toCharacter.GetLevel())
            {
                PlayAnimation(m_fromCharacter.GetExp(),
                    m_toCharacter.GetExp(),
                    m_fromCharacter.GetExpGauge(),
                    m_toCharacter.GetExpGauge());
            }
            else
            {
                BCR_List_ChaExp next = BCR_ParamManager.Instance.GetChaExp(m_currentLv);
                PlayAnimation(m_fromCharacter.GetExp(),
                    next.required_exp,
                    m_fromCharacter.GetExpGauge(),
                    1.0f);
            }
            // Moves past the segment just started, so the next check looks at the following level.
            m_currentLv = m_currentLv + 1;

            // サウンド
            OBMEREX_AudioManager.Play(CountAudioId);

            BeginXPSlider();
        }
    }

    private void BeginXPSlider()
    {
        m_state = State.ExpUp;
    }

    /// <summary>
    /// Continuing the level 3 to 5 example, the first pass shows level 4 and fills it fully, the
    /// next shows level 5 and tweens to the target XP, and the third sees 6 &gt; 5 and ends.
    /// </summary>
    private void UpdateBeginXPSlider()
    {
        // アニメーション完了待ち
        if (IsPlayingAnimation() == false)
        {
            // 目標レベルを超えたら終了
            if (m_currentLv > m_toCharacter.GetLevel())
            {
                EndXPSlider();
            }
            else
            {
                BCR_List_ChaExp next = BCR_ParamManager.Instance.GetChaExp(m_currentLv);
                SetLevel(m_currentLv);
                SetNextXp(next.required_exp);
                // The base gauge is emptied because each new level's segment starts from zero.
                SetXPGauge(0.0f);

                if (m_currentLv == m_toCharacter.GetLevel())
                {
                    // 数値アニメーション
                    PlayAnimation(0,
                        m_toCharacter.GetExp(),
                        0.0f,
                        m_toCharacter.GetExpGauge());
                }
                else
                {
                    // 数値アニメーション
                    PlayAnimation(0,
                        next.required_exp,
                        0.0f,
                        1.0f);
                }
                // Incremented after every segment, so the target level's segment is followed by
                // the end check on the next frame the tweens stop.
                m_currentLv = m_currentLv + 1;
            }
        }
    }

    /// <summary>
    /// Restores the label colour and snaps the base gauge to the final value.
    /// </summary>
    private void EndXPSlider()
    {
        m_xp1Label.color = Color.white;
        SetXPGauge(m_toCharacter.GetExpGauge());

        // サウンド終了
        OBMEREX_AudioManager.Stop(CountAudioId, 0.1f);

        BeginWindowLvup();
    }

    private void BeginWindowLvup()
    {
        // The level-up window opens only when the level actually increased; otherwise the popup
        // goes straight to End.
        if (m_fromCharacter.GetLevel() < m_toCharacter.GetLevel())
        {
            m_state = State.WindowLvup;
            BCR_PopupManager.Instance.OpenWindowLvup(m_lvupWindowPrefab, m_fromCharacter, m_toCharacter, EndWindowLvup);

	        m_ticketLabel.gameObject.SetActive(true);
	        string message = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3015_Body");
	        m_ticketLabel.text = message.Replace("[VALUE1]", m_toCharacter.GetName()).Replace("[VALUE2]", string.Empty);
        }
        else
        {
            EndWindowLvup();
        }
    }

    /// <summary>
    /// Used both as the level-up window's close callback and directly when there was no level-up,
    /// so both paths enable OK the same way.
    /// </summary>
    private void EndWindowLvup()
    {
        m_windowOKBtn.Enable();
        m_state = State.End;
    }
}
