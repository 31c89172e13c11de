/*
 * Drives one row of a result reward list. Setup fills the labels and icons from a reward entry,
 * PlayAnimation starts a slide and fade, and Update moves a small state machine from AnimSlide to
 * Complete. Rewards of the MBPoint division add an AnimLabel phase that counts a score up from
 * zero with a points effect, and report its start and end through two callbacks. Skip snaps every
 * running tween to its end and sets a flag, so the next Update finishes the row without replaying
 * the count. Setup must run before PlayAnimation or Skip, because both read the stored data.
 */
using UnityEngine;
using System;
using OBMEREX.Audio;

public class BCR_UIResultRewardItem : BCR_UIReward
{
    /// <summary>
    /// Clip names on m_ptsGetAnim: the first plays while the score counts, the second when the
    /// count ends or is skipped.
    /// </summary>
    private const string AnimationPtsGet = "BCF_EFF_PtsGet_anim";
    private const string AnimationPtsGetEnd = "BCF_EFF_PtsGetEnd_anim";

    [SerializeField] private BCR_UIButton           m_button;
    [SerializeField] private OBMEREX_UILabel            m_rewardLabel;      // 報酬テキスト
    [SerializeField] private BCR_UIRequestImage     m_image;            // 報酬画像
    [SerializeField] private BCR_UIRequestImage     m_imageBG;          // 報酬BG画像
    [SerializeField] private OBMEREX_UILabel            m_timeLabel;        // 受取日時テキスト
    [SerializeField] private OBMEREX_UILabel            m_commentLabel;     // コメントテキスト
    [SerializeField] private UISprite               m_baseImage;
    [SerializeField] private BoxCollider            m_boxCollider;
    [SerializeField] private TweenPosition          m_tweenPosition;    // スライドアニメ
    [SerializeField] private TweenAlpha             m_tweenAlpha;         // フェードアニメ
    [SerializeField] private BCR_UITweenScore       m_tweenScore;
    [SerializeField] private GameObject             m_ptsGetObj;
    [SerializeField] private Animation              m_ptsGetAnim;

    /// <summary>
    /// Starts at Ready (0); PlayAnimation sets AnimSlide, PlayAnimationLabel sets AnimLabel, and
    /// Complete() sets Complete.
    /// </summary>
    private State                               m_state;
    private BCR_UIResultReward.Data             m_data;             // 報酬データ

    /// <summary>
    /// Handle returned when the count sound starts, kept so SkipAnimationLabel can stop that sound
    /// early.
    /// </summary>
    private OBMEREX_AudioObject m_sysCount04Obj;
    public Action<float> onBeginAnimLabel;
    public Action onEndAnimLabel;

    // 開始遅延時間
    private float                   m_playAudioTime = -1f;
    /// <summary>
    /// Set only by Skip and not cleared in this class, so once skipped, PlayAnimationLabel always
    /// finishes at once.
    /// </summary>
    private bool m_isSkip;

    public enum State {
        Ready       = 0,    // 準備中
        Idle        = 1,    // 待機
        AnimSlide   = 2,    // スライドアニメ
        AnimLabel   = 3,    // ラベル変更アニメ
        Complete    = 4,    // 完了
    }
    
    public bool IsIdle() 
    { 
        return this.m_state == State.Idle; 
    }

    public bool IsComplete()
    {
        return this.m_state == State.Complete;
    }

    public BCR_UIResultReward.Data GetRewardData()
    {
        return this.m_data;
    }

    public float GetTweenDuration() 
    {
        // Returns 0 when no position tween is assigned instead of dereferencing null.
        return this.m_tweenPosition != null ? this.m_tweenPosition.duration : 0f;
    }

    /// <summary>
    /// Only AnimSlide and AnimLabel do work here; Ready, Idle and Complete rows are left untouched
    /// each frame.
    /// </summary>
    void Update()
    {
        switch( this.m_state )
        {
            case State.AnimSlide:
            {
                // With a delay of 0.3 started at realtime 10.0, the sound fires on the first frame
                // at or after 10.3, and then the timestamp resets to -1.
                if (m_playAudioTime != -1f && Time.realtimeSinceStartup >= m_playAudioTime) {
                    OBMEREX_AudioManager.Play("sys_result_reward");
                    m_playAudioTime = -1f;
                }
                // IsPlaying turns false once both tweens have disabled themselves, either by
                // finishing or because Skip disabled them.
                if( this.IsPlaying() == false ) {
                    if (this.m_data.rewardDivision == BCR_UIResultReward.Division.MBPoint)
                    {
                        this.PlayAnimationLabel();
                    }
                    else
                    {
                        this.Complete();
                    }
                }
            }
            break;

            case State.AnimLabel:
            {
                // The state becomes Complete before onEndAnimLabel runs, so a listener that checks
                // IsComplete already sees true.
                if( this.IsPlayingAnimationLabel() == false ) {
                    m_ptsGetAnim.Play(AnimationPtsGetEnd);
                    this.Complete();
                    if (this.onEndAnimLabel != null)
                    {
                        this.onEndAnimLabel.Invoke();
                    }
                }
            }
            break;
        }
    }

    /// <summary>
    /// The base Setup must run first, because the reward text, atlas and icon name read just below
    /// come from it.
    /// </summary>
    public void Setup(BCR_UIResultReward.Data _data, Action<float> _onBeginAnimLabel, Action _onEndAnimLabel) {
        base.Setup(_data.reward);
        this.m_rewardLabel.text = base.GetText();
        this.m_data = _data;
        this.onBeginAnimLabel = _onBeginAnimLabel;
        this.onEndAnimLabel = _onEndAnimLabel;

        // Penalty rows tint both the icon and the base sprite with the warning colour; other
        // divisions request the icon untinted.
        if (_data.rewardDivision == BCR_UIResultReward.Division.CostPenalty)
        {
            this.m_image.Request(this.GetAtlasName(), this.GetIconName(), BCR_UI_DEFINE.LABEL_COLOR_WARNNING, null);
            this.m_baseImage.color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
        }
        else
        {
            this.m_image.Request(this.GetAtlasName(), this.GetIconName());
        }

        // The background image is optional and is only requested when it is assigned.
        if (this.m_imageBG != null)
        {
            this.m_imageBG.Request();
        }

        
        string commentStr = _data.rewardComment;
        string bottomCommentStr = _data.bottomComment;

        // 漏洩対策したロードアウト獲得時は報酬コメいをここで書き換える
        if( m_data.reward.type == (int)BCR_UIReward.Type.Item ) {
            BCR_List_Item itemListData = BCR_ParamManager.Instance.GetItem( m_data.reward.value );
            if( itemListData != null && itemListData.type == 7 ) 
            {
                BCR_List_Loadout loatoutListData = BCR_ParamManager.Instance.GetLoadout( itemListData.rank );
                if( loatoutListData != null ) 
                {
                    string categoryName = BCR_UserData_Loadout.GetLoadoutCategoryName( loatoutListData.category );
                    bottomCommentStr = BCR_ParamMessageManager.Instance.GetMessage(
                        BCR_ParamMessageManager.Sheet.UI,
                        "UI_Common_Reward15").Replace( "[VALUE]", categoryName );
                }
                else 
                {
                    Debug.LogWarning( "RewardCommentError. not found loadoutId =" + itemListData.rank );
                }
            }
        }
        
        this.m_commentLabel.text = commentStr;
        // The time label receives the bottom comment string, which may have been rewritten above.
        this.m_timeLabel.text = bottomCommentStr;
    }

    public void SetCollider(bool _enabled)
    {
        this.m_boxCollider.enabled = _enabled;
    }

    /*
     * @brief 一覧生成時アニメーション再生開始
     */
    public void PlayAnimation(bool _isAdjustPosY = false)
    {
        this.PlayAnimation(0f, _isAdjustPosY);
    }
    /// <summary>
    /// Overload that does the work; the parameterless form above passes a delay of 0.
    /// </summary>
    public void PlayAnimation(float _delay, bool _isAdjustPosY = false)
    {
        // Example: from (-400, 50, 0) and to (0, 50, 0) with a current local y of 120 become
        // (-400, 120, 0) and (0, 120, 0), so the row slides at its present height.
        if (_isAdjustPosY)
        {
            this.SetTweenPositionY(this.m_tweenPosition.transform.localPosition.y);
        }

        this.m_tweenPosition.delay = _delay;
        this.m_tweenPosition.PlayForward();
        this.m_tweenAlpha.delay = _delay;
        this.m_tweenAlpha.PlayForward();
        // Uses realtimeSinceStartup, which Unity does not scale by timeScale, to time the slide
        // sound that Update plays.
        m_playAudioTime = UnityEngine.Time.realtimeSinceStartup + _delay;
        this.m_state = State.AnimSlide;
    }

    public bool IsPlaying()
    {
        // True while either the slide or the fade tween is still enabled.
        return this.m_tweenPosition.enabled || this.m_tweenAlpha.enabled;
    }

    /// <summary>
    /// Each tween is disabled before its value is forced to its end, so it cannot overwrite that
    /// value. Update then sees IsPlaying as false and finishes the row.
    /// </summary>
    public void Skip()
    {
        this.m_isSkip = true;
        this.m_tweenPosition.enabled = false;
        this.m_tweenPosition.value = this.m_tweenPosition.to;
        this.m_tweenAlpha.enabled = false;
        this.m_tweenAlpha.value = this.m_tweenAlpha.to;

        if (this.m_data.rewardDivision == BCR_UIResultReward.Division.MBPoint)
        {
            this.SkipAnimationLabel();

            // The effect object is active only after PlayAnimationLabel has shown it, so rows
            // still sliding skip this reset.
            if (this.m_ptsGetObj.activeSelf)
            {
                this.m_ptsGetAnim.Stop();
                this.m_ptsGetAnim[AnimationPtsGet].normalizedTime = 1;
                this.m_ptsGetAnim.Stop();
                this.m_ptsGetAnim[AnimationPtsGetEnd].normalizedTime = 1;
                this.m_ptsGetAnim[AnimationPtsGetEnd].weight = 0;
                this.m_ptsGetAnim.Play(AnimationPtsGetEnd);
            }
        }
    }
    
    /// <summary>
    /// Called by Update when the slide ends and also public; it does nothing once Complete, so a
    /// second call cannot restart the count.
    /// </summary>
    public void PlayAnimationLabel()
    {
        if (this.m_state == State.Complete) return;

        // After Skip, MBPoint rows still fire onEndAnimLabel once, so listeners get the same end
        // signal as a full count.
        if (this.m_isSkip)
        {
            this.Complete();
            if (this.m_data.rewardDivision == BCR_UIResultReward.Division.MBPoint && this.onEndAnimLabel != null)
            {
                this.onEndAnimLabel.Invoke();
            }
            return;
        }

        if (this.m_data.rewardDivision != BCR_UIResultReward.Division.MBPoint)
        {
            this.Complete();
            return;
        }

        // Shows the points effect and starts its clip and count sound together with the score
        // tween.
        m_ptsGetObj.SetActive(true);
        m_ptsGetAnim.Play(AnimationPtsGet);
        m_sysCount04Obj = OBMEREX_AudioManager.Play("sys_count04");

        // Counts from 0 up to the reward value, e.g. 0 to 250 for a value of 250, over the tween's
        // duration, which is passed to onBeginAnimLabel.
        this.m_tweenScore.from = 0;
        this.m_tweenScore.to = this.m_data.reward.value;
        this.m_tweenScore.PlayForward();
        if (this.onBeginAnimLabel != null)
        {
            this.onBeginAnimLabel(this.m_tweenScore.duration);
        }

        this.m_state = State.AnimLabel;
    }

    /// <summary>
    /// Disables the score tween and sets its final value, so the next AnimLabel Update plays the
    /// end clip and completes the row.
    /// </summary>
    public void SkipAnimationLabel()
    {
        this.m_tweenScore.enabled = false;
        this.m_tweenScore.value = this.m_tweenScore.to;
        if( m_sysCount04Obj != null ) {
            m_sysCount04Obj.Stop( -1 );
        }
        
    }

    /// <summary>
    /// The score tween counts as playing only while it is enabled.
    /// </summary>
    public bool IsPlayingAnimationLabel()
    {
        return this.m_tweenScore.enabled;
    }

    #region PRIVATE
    
    /// <summary>
    /// Changes only the y of both endpoints and keeps x and z; it does nothing when no position
    /// tween is assigned.
    /// </summary>
    private void SetTweenPositionY(float _positionY)
    {
        if (this.m_tweenPosition != null)
        {
            this.m_tweenPosition.from = new Vector3(this.m_tweenPosition.from.x, _positionY, this.m_tweenPosition.from.z);
            this.m_tweenPosition.to = new Vector3(this.m_tweenPosition.to.x, _positionY, this.m_tweenPosition.to.z);
        }
    }

    /// <summary>
    /// This is the only place the state becomes Complete.
    /// </summary>
    private void Complete()
    {
        this.m_state = State.Complete;
    }

    #endregion
}
