/*
 * Plays one achievement icon's reveal and its later absorb animation. The reveal fades in the
 * tweened object and spawns the shine prefab as a child, whose Animation then plays. The absorb
 * clip runs on this object's own Animation component, and an animation event can call
 * OnPlayGaugeAnimEvent, which forwards to the Action stored when the absorb started. Skip jumps
 * the reveal to its final frame, and also the absorb clip when asked. Skip spawns the effect
 * itself if Play never ran.
 */
using System;
using UnityEngine;

public class BCR_UIAchivementIcon : MonoBehaviour
{
    //--------------------------------------------------------------------------------
    // 定数定義.
    //--------------------------------------------------------------------------------

    private const string AchiveGetAnimName = "BCF_EFF_AchivementGet_anim";

    //--------------------------------------------------------------------------------
    // メンバー変数定義.
    //--------------------------------------------------------------------------------
    
    [SerializeField]
    private TweenAlpha m_tweenAlpha;

    [SerializeField]
    private GameObject m_effectShinePrefab;

    [SerializeField]
    private ParticleSystem m_particleSystem;

    [SerializeField]
    private string m_achiveAbsorbAnimName;

    private Animation m_effectAnim;

    private Animation m_ahiveIconAnim;

    private Action m_onPlayGaugeAnimEvent;

    //--------------------------------------------------------------------------------
    // 公開関数定義.
    //--------------------------------------------------------------------------------
    
    public void Play()
    {
        // Each call adds a fresh effect child, and only the latest one is kept in m_effectAnim.
        m_tweenAlpha.gameObject.SetActive(true);
        m_tweenAlpha.PlayForward();
        GameObject effectObj = NGUITools.AddChild(gameObject, m_effectShinePrefab);
        m_effectAnim = effectObj.GetComponent< Animation >();
        m_effectAnim.Play();
    }

    public bool IsPlayingAnimation()
    {
        bool isTweenEnabled = m_tweenAlpha.enabled;
        // Before Play or Skip has spawned an effect, only the fade tween decides whether the icon
        // counts as busy.
        return (m_effectAnim != null) ? (m_effectAnim.isPlaying || isTweenEnabled) : isTweenEnabled;
    }

    public void Skip(bool _all)
    {
        if (m_effectAnim == null)
        {
            // If Play never ran, the effect is spawned here so its clip can still be shown at its
            // final frame.
            GameObject effectObj = NGUITools.AddChild(gameObject, m_effectShinePrefab);
            m_effectAnim = effectObj.GetComponent<Animation>();
        }

        // The clip must be started before normalizedTime is set to 1, so that its end pose is the
        // one shown.
        if (!m_effectAnim.IsPlaying(AchiveGetAnimName))
        {
            m_effectAnim.Play(AchiveGetAnimName);
        }
        m_effectAnim[ AchiveGetAnimName ].normalizedTime = 1.0f;

        m_tweenAlpha.gameObject.SetActive(true);
        // Writing the tween's end value shows the final alpha at once, without running the fade.
        m_tweenAlpha.value = m_tweenAlpha.to;
        if (m_particleSystem != null)
        {
            // The particles are hidden rather than left to finish playing.
            m_particleSystem.renderer.enabled = false;
        }

        if (_all)
        {
            SkipAchiveAbsorbAnim();
        }
    }

    public void PlayAchiveAbsorbAnim(Action onPlayGaugeAnimEvent)
    {
        if (m_ahiveIconAnim == null)
        {
            // The Animation component is looked up once and cached; this method and the two below
            // share the same lazy lookup.
            m_ahiveIconAnim = GetComponent<Animation>();
        }
        // The callback is stored before the clip starts, so that an animation event in the clip
        // can reach OnPlayGaugeAnimEvent.
        m_onPlayGaugeAnimEvent = onPlayGaugeAnimEvent;
        m_ahiveIconAnim.Play();
    }

    public bool IsPlayAchiveAbosrbAnim()
    {
        if (m_ahiveIconAnim == null)
        {
            m_ahiveIconAnim = GetComponent<Animation>();
        }
        return m_ahiveIconAnim.isPlaying;
    }

    public void SkipAchiveAbsorbAnim()
    {
        if (m_ahiveIconAnim == null)
        {
            m_ahiveIconAnim = GetComponent<Animation>();
        }

        // With no clip name set in the inspector, skipping the absorb does nothing.
        if (!string.IsNullOrEmpty(m_achiveAbsorbAnimName))
        {
            if (!m_ahiveIconAnim.IsPlaying(m_achiveAbsorbAnimName))
            {
                m_ahiveIconAnim.Play(m_achiveAbsorbAnimName);
            }
            m_ahiveIconAnim[m_achiveAbsorbAnimName].normalizedTime = 1.0f;
        }
    }

    public void OnPlayGaugeAnimEvent()
    {
        // Does nothing if no absorb was started, because no callback has been stored yet.
        if (m_onPlayGaugeAnimEvent != null)
        {
            m_onPlayGaugeAnimEvent.Invoke();
        }
    }
}
