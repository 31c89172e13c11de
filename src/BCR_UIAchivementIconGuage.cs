/*
 * Drives a gauge that shows star progress toward four reward thresholds, with one goal icon per
 * threshold. The slider range 0 to 1 is split into three equal segments of Duration, so threshold
 * i sits at i*Duration, and inside a segment each star moves the slider by Duration divided by the
 * star gap between its two thresholds. Setup places the gauge at the starting star count. Play
 * runs a fade, Update waits for it to end, PlayIconGaugeAnim tweens to the value GetTo computes,
 * OnFinishIconGaugeAnim marks the tween's end, and PlayPopupAnimation shows the stars still needed
 * until Update reaches Complete. OnValueChange plays goal effects as the slider crosses
 * thresholds, and Skip jumps straight to the final layout; once Complete is reached, the setup and
 * play methods and Skip return early.
 */
using OBMEREX;
using OBMEREX.Audio;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BCR_UIAchivementIconGuage : MonoBehaviour
{
    //-------------------------------------------------------------------------
    // 定数.
    //-------------------------------------------------------------------------
    private const string WindowMiniAnimName = "BCF_WindowMini_Open_anim"; // アイコンのアニメーション.
    private const string SliderFadeAnimName = "BCF_UI_ResultSliderFade_anim"; // スライダーフェード.
    /// <summary>
    /// A third of the slider: segment i spans i*Duration to (i+1)*Duration, and 2*Duration is where
    /// the last segment starts.
    /// </summary>
    private const float Duration = 0.3333f;

    //-------------------------------------------------------------------------
    // シリアライズフィールド(インスペクタ表示).
    //-------------------------------------------------------------------------
    [SerializeField]
    private IconGaugeType m_iconGaugeType;
    [SerializeField]
    private UISlider m_slider; // ゲージ(slider).
    [SerializeField]
    private BCR_UITweenSlider m_tweenSlider; // ゲージアニメ用.
    [SerializeField]
    private List<BCR_UIAchivementGoal> m_achivementGoals; // 報酬.
    [SerializeField]
    private UILabel m_nextLabel; // 次の目標.
    [SerializeField]
    private GameObject m_nextPopup; // 次の目標.
    [SerializeField]
    private UIPanel m_nextPopupPanel;
    [SerializeField]
    private Animation m_nextPopupAnim;

    //-------------------------------------------------------------------------
    // メンバ変数.
    //-------------------------------------------------------------------------
    private BCR_List_BattleSingle m_sb;
    private State m_state;
    /// <summary>
    /// Index of the highest threshold reached by the star count given to Setup, or -1 when none is
    /// reached; CalcValue and GetRewardStar read it.
    /// </summary>
    private int m_currentIndex = -1; // ゲージ初期のStarがどこか.
    /// <summary>
    /// Index GetIndex reports for the total after adding, written by GetTo; Play and Skip set it to
    /// -1 when they are given nothing to add.
    /// </summary>
    private int m_nextIndex = -1; // ゲージ後のStarがどこか.

    private int[] m_rewardTime; // 報酬数値(データベース).
    /// <summary>
    /// Slider step per star inside each of the three segments, filled by CalcLength.
    /// </summary>
    private float[] m_achiveLength; // 報酬までの距離(段階).
    private float[] m_gaugeValue; // Sliderの値(UISlider).

    private int m_star; // 今のStar.
    /// <summary>
    /// Stored by the first Setup only, so GetPlayGoals, PlayAchiveGoalGetAnim and Skip still
    /// measure from the very first star count after a ReSetup.
    /// </summary>
    private int m_initStar = -1; // 初期のStarを記憶しておく.
    /// <summary>
    /// Stars past the highest reached threshold, from GetIndex; zero means the total lies exactly
    /// on a threshold.
    /// </summary>
    private int m_restStar; // 余りのStar.
    /// <summary>
    /// Stars still needed for the next threshold, or 0 when the highest reached threshold is the
    /// last one.
    /// </summary>
    private int m_nextStar; // あと何個で次の目標.

    /// <summary>
    /// Stars added in this run, stored by PlayIconGaugeAnim and added to m_star by the popup, goal
    /// and ReSetup steps.
    /// </summary>
    private int m_addStar; // Star.
    private Animation m_gaugeAnim;

    //-------------------------------------------------------------------------
    // 列挙型.
    //-------------------------------------------------------------------------
    public enum IconGaugeType : int
    {
        Result,
        Battle,
    }
    private enum State : int
    {
        Ready,
        Idle,
        IconGagueFadeAnim,
        CompleteIconGaugeFadeAnim,
        IconGagueAnim,
        CompleteIconGaugeAnim,
        PopupAnim,
        Complete,
    }

    //-------------------------------------------------------------------------
    // メンバ関数.
    //-------------------------------------------------------------------------
    public bool IsPlayingPopupAnimation()
    {
        return m_state == State.PopupAnim;
    }

    public bool IsPlayingIconGaugeAnim()
    {
        bool isPlayging = m_state == State.IconGagueAnim;
        return isPlayging;
    }

    public bool IsPlayingIconGaugeFadeAnim()
    {
        // True only in CompleteIconGaugeFadeAnim, that is once Update has seen the fade stop, not
        // while the fade still plays.
        bool isPlaying = m_state == State.CompleteIconGaugeFadeAnim;
        return isPlaying;
    }

    public bool IsComplete()
    {
        bool isComplet = m_state == State.Complete;
        return isComplet;
    }

    /// <summary>
    /// ゲージが報酬を超えたかどうか.
    /// </summary>
    public bool IsReward()
    {
        // Compares the index from the last Setup with the one set by GetTo; Play and Skip set
        // m_nextIndex to -1 when nothing is added, which is no reward.
        return m_nextIndex != -1 && m_currentIndex != m_nextIndex;
    }

    public int GetNextStar()
    {
        return m_nextStar;
    }

    public IconGaugeType GetIconGaugeType()
    {
        return m_iconGaugeType;
    }

    public int GetRewardStar()
    {
        if (m_currentIndex == -1) return -1;
        // Threshold value of the goal reached at Setup, or -1 if none was reached.
        return m_rewardTime[m_currentIndex];
    }

    void Update()
    {
        // Only the fade and popup states are polled; every other transition happens inside the
        // calls or the tween callback.
        switch (m_state)
        {
            case State.IconGagueFadeAnim:
                UpdateSliderFadeAnimation();
                break;
            case State.PopupAnim:
                UpdatePopupAnimation();
                break;
            case State.Complete:
                break;
        }
    }

    public void ReSetup()
    {
        if (IsComplete()) return;

        // Re-runs Setup with the stored list and the total after adding, so the gauge starts where
        // the last run ended; m_initStar keeps its first value.
        int star = m_star + m_addStar;
        Setup(m_sb, star);
    }

    /// <summary>
    /// 更新処理開始前の初期化処理.
    /// </summary>
    public void Setup(BCR_List_BattleSingle _sb, int _star)
    {
        if (IsComplete()) return;

        m_sb = _sb;
        m_rewardTime = m_sb.reward_time;
        // Three segment steps for four thresholds.
        m_achiveLength = new float[3];

        // 一旦リセット.
        m_currentIndex = -1;

        m_star = _star;

        // Kept from the first call only; a negative value marks that no Setup has run yet.
        if (m_initStar < 0)
        {
            m_initStar = m_star;
        }

        // Without exactly four thresholds the gauge is left as it was and the state is not moved
        // to Idle.
        if (!IsCorrectRewardTimeCount())
        {
            Debug.Log("Error ReardTimeCount= " + (m_rewardTime == null ? 0 : m_rewardTime.Length));
            return;
        }

        // 次の目標までの距離を割って段階ごとのスライド量を知る.
        CalcLength();

        // 1つでも撃たれていたら.
        if (_star > 0)
        {
            // 各ゴール毎に撃たれていた場合示す.
            for (int i = 0; i < m_achivementGoals.Count; ++i)
            {
                bool isComplete = false;

                // Thresholds are read in ascending order, so m_currentIndex ends at the last one
                // reached: with {5,10,20,30} and 14 stars it is 1, and goals 0 and 1 are set up as
                // complete.
                if (_star >= m_rewardTime[i])
                {
                    m_currentIndex = i;
                    isComplete = true;
                }

                m_achivementGoals[i].Setup(m_rewardTime[i], isComplete);
            }

            // For that example CalcValue gives 1*0.3333 + (14-10)*(0.3333/10) ≈ 0.467.
            m_slider.value = CalcValue(_star);
        }
        else
        {
            m_currentIndex = -1;
            for (int i = 0; i < m_achivementGoals.Count; ++i)
            {
                m_achivementGoals[i].Setup(m_rewardTime[i], false);
            }

            m_slider.value = 0f;
        }

        // OnValueChange ignores slider changes while Idle, so later placements of the gauge from
        // Setup do not play goal effects.
        m_state = State.Idle;
    }

    /// <summary>
    /// Tweenスタート.
    /// </summary>
    public void Play(int _addStar)
    {
        if (IsComplete()) return;

        // Zero added stars skips the animation and clears m_nextIndex, so IsReward reports false.
        if (_addStar == 0)
        {
            m_nextIndex = -1;
            return;
        }

        if (!IsCorrectRewardTimeCount())
        {
            m_nextIndex = -1;
            return;
        }

        // Only the fade starts here; the gauge tween waits until PlayIconGaugeAnim is called.
        PlaySliderFadeAnimation();
    }

    /// <summary>
    /// ゲージアニメーション再生.
    /// </summary>
    public void PlayIconGaugeAnim(int _addStar)
    {
        if (IsComplete()) return;

        m_addStar = _addStar;

        // The last threshold is the maximum; a gauge already at or past it returns without
        // tweening or changing state.
        int max = m_rewardTime[m_rewardTime.Length - 1];

        // MAX値を超えていたら.
        if (m_star >= max) return;

        // The tween starts from wherever the slider currently is, normally the value Setup placed.
        float from = m_slider.value;

        // Tween設定しゲージ演出させる.
        m_tweenSlider.ResetToBeginning();
        m_tweenSlider.from = from;
        m_tweenSlider.to = GetTo(m_star, m_addStar, max);
        // The callback moves the state to CompleteIconGaugeAnim when the tween ends.
        m_tweenSlider.SetOnFinished(OnFinishIconGaugeAnim);
        m_tweenSlider.PlayForward();
        OBMEREX_AudioManager.Play("sys_result_achi01_g");

        // In this state OnValueChange plays goals with isAppear true.
        m_state = State.IconGagueAnim;
    }

    private float GetTo(int _star, int _addStar, int _max)
    {
        float to = 0.0f;

        // Side effect: m_nextIndex, m_restStar and m_nextStar are all set from the total here, and
        // IsReward, GetNextStar and the label in Skip read them afterwards.
        m_nextIndex = GetIndex(_star + _addStar, out m_restStar, out m_nextStar);

        // 次の目標まで足りないとき.
        if (m_restStar != 0)
        {
            // MAX値を超えていたら1.
            if (_star + _addStar > _max)
            {
                to = 1.0f;
            }
            else
            {
                // Between thresholds the target is the segment start plus stars past it times that
                // segment's step: with {5,10,20,30} and a total of 14, 1*0.3333 + 4*0.0333 ≈
                // 0.467, the same as CalcValue.
                to = Duration * m_nextIndex + m_achiveLength[m_nextIndex] * m_restStar;
            }
        }
        else
        {
            // 0値のとき次の目標報酬の始点に止まる.
            if (m_nextIndex == 0)
            {
                // Exactly on the first threshold, a value just above 0 is used so that the >0 test
                // in OnValueChange and Skip still counts goal 0.
                to = 0.001f;
            }
            else if (m_nextIndex == 3)
            {
                // MAX.
                to = 1.0f;
            }
            else
            {
                // Exactly on threshold 1 or 2 the target is that segment's start; 20 stars with
                // {5,10,20,30} gives 2*0.3333.
                to = m_nextIndex * Duration;
            }
        }

        return to;
    }

    /// <summary>
    /// Tween終了時のコールバック.
    /// </summary>
    private void OnFinishIconGaugeAnim()
    {
        m_state = State.CompleteIconGaugeAnim;
    }

    /// <summary>
    /// 今貰えるものの判定.
    /// </summary>
    public int GetIndex(int _star, out int _restStar, out int _nextStar)
    {
        _nextStar = 0;

        if (_star == 0)
        {
            // Zero stars means no goal: index and rest are both -1 and the next count stays 0.
            _restStar = -1;
            return -1;
        }

        // The index defaults to 0 even below the first threshold, where the rest then comes out
        // negative: 3 stars with {5,10,20,30} gives index 0, rest -2 and next 7.
        int index = 0;

        for (int i = 0; i < m_achivementGoals.Count; ++i)
        {
            if (_star >= m_rewardTime[i])
            {
                index = i;
            }
        }

        _restStar = _star - m_rewardTime[index];

        // A distance is given only when a higher threshold exists; for 14 stars it is 20-14=6.
        if (m_rewardTime.Length - 1 > index)
        {
            _nextStar = m_rewardTime[index + 1] - _star;
        }

        return index;
    }

    /// <summary>
    /// 何個でクリアか再計算し、表示させる.
    /// </summary>
    public void PlayPopupAnimation()
    {
        if (IsComplete()) return;

        int star = m_addStar + m_star; // 足した後.
        int nextStar = -1;
        bool isPopup = false;

        // 最終目標クリアしていなかったら目標までの通知(何個でクリア).
        if (m_sb.reward_time[m_sb.reward_time.Length - 1] > star)
        {
            for (int i = 0; i < m_sb.reward_time.Length; ++i)
            {
                // The first threshold above the total gives the number shown: 22 stars with
                // {5,10,20,30} gives 8.
                if (m_sb.reward_time[i] > star)
                {
                    nextStar = m_sb.reward_time[i] - star;
                    isPopup = true;
                    break;
                }
            }
        }

        // When the last threshold is already reached, no popup is shown and the state goes
        // straight to Complete.
        if (isPopup)
        {
            m_state = State.PopupAnim;

            SetNextLabel(nextStar);
            m_nextPopupPanel.gameObject.SetActive(true);
            // UpdatePopupAnimation then polls m_nextPopupAnim each frame until it stops.
            m_nextPopup.animation.Play();
        }
        else
        {
            EndPopupAnimation();
        }
    }

    private void UpdatePopupAnimation()
    {
        if (!m_nextPopupAnim.isPlaying)
        {
            EndPopupAnimation();
        }
    }

    private void EndPopupAnimation()
    {
        m_state = State.Complete;
    }

    /// <summary>
    /// アニメーション中断処理.
    /// </summary>
    public void Skip(int _addStar)
    {
        if (m_state == State.Complete) return;

        // The fade is forced to its end first, so it is finished even when nothing is added.
        SkipSliderFadeAnimation();

        // 追加値がなければリターン.
        if (_addStar == 0)
        {
            m_nextIndex = -1;
            return;
        }

        if (!IsCorrectRewardTimeCount())
        {
            m_nextIndex = -1;
            return;
        }

        int max = m_rewardTime[m_rewardTime.Length - 1];

        // MAX値を超えていたら.
        if (m_star >= max) return;

        // from->toの部分の最終値だけto.
        float to = GetTo(m_initStar, _addStar, max);

        // The target above is computed from m_initStar rather than m_star; disabling the tween
        // stops it from moving the slider any further.
        m_tweenSlider.enabled = false;
        m_slider.value = to;

        float value = m_slider.value;
        // Every goal up to the segment holding the value is put into its finished look, using the
        // same thresholds as OnValueChange.
        if (value >= 1.0f)
        {
            m_achivementGoals[3].Skip();
            m_achivementGoals[2].Skip();
            m_achivementGoals[1].Skip();
            m_achivementGoals[0].Skip();
        }
        else if (value >= 2 * Duration)
        {
            m_achivementGoals[2].Skip();
            m_achivementGoals[1].Skip();
            m_achivementGoals[0].Skip();
        }
        else if (value >= Duration)
        {
            m_achivementGoals[1].Skip();
            m_achivementGoals[0].Skip();
        }
        else if (value > 0.0f)
        {
            m_achivementGoals[0].Skip();
        }

        m_slider.value = value;

        SetNextLabel(m_nextStar);
        m_nextPopup.SetActive(true);
        m_nextPopupPanel.gameObject.SetActive(true);

        // Starts the popup's open clip if needed and moves it to its last frame, so it appears
        // fully open at once.
        if (!m_nextPopupAnim.IsPlaying(WindowMiniAnimName))
        {
            m_nextPopupAnim.Play(WindowMiniAnimName);
        }
        m_nextPopupAnim[WindowMiniAnimName].normalizedTime = 1.0f;

        // Complete is final; later Setup, Play and Skip calls return at once.
        m_state = State.Complete;
    }

    public void PlaySliderFadeAnimation()
    {
        // A repeated call during the fade does not restart the clip.
        if (m_state == State.IconGagueFadeAnim)
        {
            return;
        }

        m_state = State.IconGagueFadeAnim;
        if (m_gaugeAnim == null)
        {
            // The Animation on this GameObject is looked up lazily and cached, as in the two
            // methods below.
            m_gaugeAnim = GetComponent<Animation>();
        }
        m_gaugeAnim.Play(SliderFadeAnimName);
    }

    private void UpdateSliderFadeAnimation()
    {
        // Polled each frame from Update; when the component stops playing, the state moves to
        // CompleteIconGaugeFadeAnim.
        if (!IsSliderFadeAnimation())
        {
            m_state = State.CompleteIconGaugeFadeAnim;
        }
    }

    public bool IsSliderFadeAnimation()
    {
        if (m_state == State.IconGagueFadeAnim)
        {
            if (m_gaugeAnim == null)
            {
                m_gaugeAnim = GetComponent<Animation>();
            }
            // isPlaying covers any clip on the component, not only the fade.
            return m_gaugeAnim.isPlaying;
        }
        return false;
    }

    private void SkipSliderFadeAnimation()
    {
        if (m_gaugeAnim == null)
        {
            m_gaugeAnim = GetComponent<Animation>();
        }

        if (!m_gaugeAnim.IsPlaying(SliderFadeAnimName))
        {
            m_gaugeAnim.Play(SliderFadeAnimName);
        }
        // Puts the fade at its last frame so it shows as finished.
        m_gaugeAnim[SliderFadeAnimName].normalizedTime = 1.0f;
    }

    /// <summary>
    /// アニメーションで目標クリア表示させるものを取得する.
    /// </summary>
    public List<BCR_UIAchivementGoal> GetPlayGoals()
    {
        List<BCR_UIAchivementGoal> goals = new List<BCR_UIAchivementGoal>();
        int star = m_star + m_addStar;

        for (int i = 0; i < m_achivementGoals.Count; ++i)
        {
            // Only thresholds crossed in this run count: starting at 8 and ending at 22 with
            // {5,10,20,30} gives goals 1 and 2, while goal 0 at 5 was already passed.
            if (star >= m_rewardTime[i]
                && m_rewardTime[i] > m_initStar) // 初期値が超えていたら表示しない.
            {
                goals.Add(m_achivementGoals[i]);
            }
        }
        return goals;
    }

    /// <summary>
    /// 最後に目標クリア表示アニメーション再生.
    /// </summary>
    public void PlayAchiveGoalGetAnim()
    {
        int star = m_star + m_addStar;

        for (int i = 0; i < m_achivementGoals.Count; ++i)
        {
            if (star >= m_rewardTime[i]
                && m_rewardTime[i] > m_initStar) // 初期値が超えていたら表示しない.
            {
                // Uses the same filter as GetPlayGoals, so it plays exactly the goals that method
                // returns.
                m_achivementGoals[i].PlayGetAnim();
            }
        }
    }

    /// <summary>
    /// 何かの目標クリア表示アニメーションが再生中かどうかを返す.
    /// </summary>
    public bool IsPlayingAchiveGoalGetAnim()
    {
        // True while at least one goal reports its animation playing.
        return m_achivementGoals.Any(c =>
            {
                bool flag = true;
                return c.IsPlayAnimation() == flag;
            });
    }

    /// <summary>
    /// スターの数が数あっているかどうか.
    /// </summary>
    private bool IsCorrectRewardTimeCount()
    {
        if (m_rewardTime.IsNullOrEmpty()) return false;

        // Exactly four thresholds, matching the fixed goal indices 0 to 3 and the three segment
        // steps.
        return m_rewardTime.Length == 4;
    }

    /// <summary>
    /// UISlider用の0f～1fの数値.
    /// </summary>
    private float CalcValue(int _star)
    {
        // 初期で目標に達していない.
        if (m_currentIndex == -1)
        {
            // When no threshold is reached the gauge is empty.
            return 0f;
        }

        // すべてクリアしていたら.
        if (m_currentIndex == m_achivementGoals.Count - 1)
        {
            // At the last goal the gauge is full, since there is no segment after it.
            return 1f;
        }

        var len = m_currentIndex * Duration;
        var star = _star - m_rewardTime[m_currentIndex];
        var reward = star * m_achiveLength[m_currentIndex];

        return len + reward;
    }

    /// <summary>
    /// 段階クリアごとのゲージ割った数値を算出.
    /// </summary>
    private void CalcLength()
    {
        // For each pair of neighbouring thresholds, Duration divided by their gap is stored in the
        // lower one's slot: {5,10,20,30} gives 0.0667, 0.0333 and 0.0333.
        for (int i = 0; i < m_achivementGoals.Count; ++i)
        {
            if (i > 0)
            {
                int current = m_rewardTime[i];
                int next = m_rewardTime[i - 1];
                int len = current - next;
                float value = Duration / len;

                m_achiveLength[i - 1] = value;
            }
        }
    }

    private void SetNextLabel(int _nextStar)
    {
        var format = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Result_ScoreNum");
        // The message is a template whose [VALUE] token becomes the star count.
        m_nextLabel.text = format.Replace("[VALUE]", "" + _nextStar);
    }

    /// <summary>
    /// UISliderの値が変わったとき.
    /// </summary>
    public void OnValueChange()
    {
        float value = m_slider.value;

        // Changes made while Idle or just after the fade are ignored, so placing the gauge from
        // Setup while Idle plays no goal effects.
        if (m_state == State.Idle || m_state == State.CompleteIconGaugeFadeAnim)
        {
            return;
        }

        // isAppear is true only while the tween runs; other states, such as PopupAnim or Ready,
        // pass false.
        bool isAppear = m_state == State.IconGagueAnim;
        // Each change plays only the goal whose threshold the value has most recently reached; for
        // 0.5 that is goal 1.
        if (value >= 1.0f)
        {
            m_achivementGoals[3].Play(isAppear);
        }
        else if (value >= 2 * Duration)
        {
            m_achivementGoals[2].Play(isAppear);
        }
        else if (value >= Duration)
        {
            m_achivementGoals[1].Play(isAppear);
        }
        else if (value > 0.0f)
        {
            m_achivementGoals[0].Play(isAppear);
        }
    }
}
