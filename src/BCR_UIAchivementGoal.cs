using UnityEngine;
using System.Linq;

public class BCR_UIAchivementGoal : MonoBehaviour
{
    //--------------------------------------------------------------------------------
    // 定数定義.
    //--------------------------------------------------------------------------------
    
    private const string AchiveGoalClearAnimName = "BCF_EFF_AchiGoalClear_anim";
    private const string AchiveRewardGetAnimName = "BCF_EFF_AchiRewardGet_anim";

    //--------------------------------------------------------------------------------
    // メンバー変数定義.
    //--------------------------------------------------------------------------------

    [SerializeField]
    private UISprite m_clearIcon;

    [SerializeField]
    private OBMEREX_UILabel m_clearLabel;

    [SerializeField]
    private UISprite m_notClearIcon;

    [SerializeField]
    private OBMEREX_UILabel m_notClearLabel;

    [SerializeField]
    private GameObject m_achievementEffectObj;

    [SerializeField]
    private Animation m_clearAnim;

    [SerializeField]
    private GameObject m_clearEffect;

    [SerializeField]
    private GameObject m_clearRewardGetEffect;

    private bool m_isPlay;

    private State m_state;

    //--------------------------------------------------------------------------------
    // 公開関数の定義 (MonoBehaviourの仕様に依存した関数).
    //--------------------------------------------------------------------------------

    void Update()
    {
        if (m_state == State.Anim)
        {
            if (!m_clearAnim.isPlaying)
            {
                m_state = State.End;
            }
        }
        else if (m_state == State.Skip)
        {
            if (m_clearEffect != null && m_clearEffect.activeSelf)
            {
                m_clearEffect.SetActive(false);
            }

            if (m_clearRewardGetEffect != null && m_clearRewardGetEffect.activeSelf)
            {
                m_clearRewardGetEffect.SetActive(false);
            }
        }
    }

    //--------------------------------------------------------------------------------
    // 公開関数の定義.
    //--------------------------------------------------------------------------------

    public void Setup(int _star, bool _isClear)
    {
        if (_isClear)
        {
            m_clearIcon.gameObject.SetActive(true);
            m_notClearIcon.gameObject.SetActive(false);
            m_notClearLabel.text = _star.ToString();
            m_clearLabel.text = _star.ToString();
        }
        else
        {
            m_clearIcon.gameObject.SetActive(false);
            m_notClearIcon.gameObject.SetActive(true);
            m_notClearLabel.text = _star.ToString();
            m_clearLabel.text = _star.ToString();
        }
        m_state = State.Setup;
    }

    public void Play(bool _isEffect)
    {
        if (m_state == State.End)
        {
            return;
        }
        
        if (m_state == State.Skip)
        {
            return;
        }
        
        if (m_isPlay)
        {
            return;
        }
        m_isPlay = true;

        bool isAnim = false;
        if (_isEffect && !m_clearIcon.gameObject.activeSelf)
        {
            PlayAchiveSE();
            if (m_achievementEffectObj != null)
            {
                m_achievementEffectObj.SetActive(true);
            }
            isAnim = true;
        }

        m_clearIcon.gameObject.SetActive(true);
        m_notClearIcon.gameObject.SetActive(false);

        if (isAnim)
        {
            m_state = State.PlayAnim;
            m_clearEffect.SetActive(true);
            Invoke("_Play", 0.25f);
        }
        else
        {
            m_state = State.End;
        }
    }

    void _Play()
    {
        if (m_state == State.Skip)
        {
            return;
        }

        m_state = State.Anim;
        m_clearAnim.Play(AchiveGoalClearAnimName);
    }

    public void Skip()
    {
        if (m_state == State.Skip)
        {
            return;
        }

        m_clearIcon.gameObject.SetActive(true);
        m_notClearIcon.gameObject.SetActive(false);

        if (m_clearAnim != null)
        {
            if (!m_clearAnim.IsPlaying(AchiveGoalClearAnimName))
            {
                m_clearAnim.Play(AchiveGoalClearAnimName);
            }
            m_clearAnim[AchiveGoalClearAnimName].normalizedTime = 1.0f;
            m_clearAnim[AchiveRewardGetAnimName].normalizedTime = 1.0f;
        }

        if (m_achievementEffectObj != null)
        {
            m_achievementEffectObj.SetActive(false);
        }

        if (m_clearEffect != null)
        {
            m_clearEffect.SetActive(false);
        }

        m_state = State.Skip;
    }

    private void PlayAchiveSE()
    {
        OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_result_achi01");
    }

    public void PlayGetAnim()
    {
        if (m_state == State.Skip)
        {
            return;
        }

        if (m_clearAnim == null)
        {
            m_clearAnim = m_clearIcon.gameObject.GetComponent<Animation>();
        }

        if (m_clearAnim != null)
        {
            m_clearAnim.Play(AchiveRewardGetAnimName);
            m_state = State.PlayClearAnim;
        }
    }

    public bool IsPlayAnimation()
    {
        return (m_state == State.PlayAnim || m_state == State.Anim || m_state == State.PlayClearAnim);
    }

    //--------------------------------------------------------------------------------
    // 非公開クラス定義.
    //--------------------------------------------------------------------------------

    private enum State
    {
        Ready,
        Setup,
        PlayAnim,
        Anim,
        PlayClearAnim,
        End,
        Skip
    }
}
