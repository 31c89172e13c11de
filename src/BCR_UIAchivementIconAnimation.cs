/*
 * Runs the achievement stars on the result screen in two phases and reports progress through a
 * State value that the caller polls. Play starts a coroutine that reveals up to three icons at set
 * intervals. Update then waits until every icon has stopped and moves to Complete. After that,
 * each call to PlayAbsorbAnim starts the absorb of the next earned icon. Update moves to
 * NextAbtorb when that icon stops, or to CompleteAbsorb after the last one, and the caller then
 * calls PlayAbsorbAnim again. Skip stops the reveal and goes straight to Complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;



public class BCR_UIAchivementIconAnimation : MonoBehaviour
{
    //--------------------------------------------------------------------------------
    // メンバー変数定義.
    //--------------------------------------------------------------------------------

    [SerializeField]
    BCR_UIAchivementIcon[] m_icons;

    /// <summary>
    /// Holds Ready, the first enum value, until Play or Skip is called.
    /// </summary>
    State m_state;

    /// <summary>
    /// Number of earned stars, which is also the number of icons revealed; m_icons needs at least
    /// that many entries.
    /// </summary>
    int m_star;

    float m_interval;

    BCR_UIAchivementIcon m_achiveAbsorbIcon;

    /// <summary>
    /// Index of the next icon to absorb. It only counts up and is not reset in this class.
    /// </summary>
    int m_achiveAbsorbNum;

    //--------------------------------------------------------------------------------
    // 公開関数定義.
    //--------------------------------------------------------------------------------

    public bool IsReady()
    {
        return (m_state == State.Ready);
    }

    public bool IsPlayingAnimation()
    {
        return (m_state == State.Anim);
    }

    public bool IsComplete()
    {
        return (m_state == State.Complete);
    }

    public bool IsPlayingAbsorbAnim()
    {
        return (m_state == State.AnimAbsorb || m_state == State.AnimAbsorbWait);
    }

    public bool IsEndAbsorbAnim()
    {
        return ( m_state == State.NextAbtorb || m_state == State.CompleteAbsorb );
    }

    public bool IsCompleteAbsorb()
    {
        return ( m_state == State.CompleteAbsorb );
    }

    private void Update()
    {
        if (m_state == State.AnimWait)
        {
            // Checks every icon, including ones that were not revealed.
            if (m_icons.All(c => !c.IsPlayingAnimation()))
            {
                End();
            }
        }
        else if (m_state == State.AnimAbsorbWait)
        {
            if (!m_achiveAbsorbIcon.IsPlayAchiveAbosrbAnim())
            {
                EndAbsorbAnim();
            }
        }
    }

	public void Play( int _star, float _duration )
    {
        m_star = _star;
        m_interval = _duration;

        // A star count of zero or less goes straight to Complete, with no sound and no voice.
        if (m_star > 0)
        {
            m_state = State.Anim;
            StartCoroutine(PlayCoroutine());
        }
        else
        {
            End();
        }
    }

    /// <summary>
    /// Example: _star 3 and _duration 0.5 show icon 0 at once, icon 1 after 0.5 s and icon 2 after
    /// 1.0 s, then play the voice and enter AnimWait. A star count above 3 still shows only three
    /// icons.
    /// </summary>
    IEnumerator PlayCoroutine()
    {
        m_icons[0].Play();
        PlayAchivementSE00();
        
        if (m_star > 1)
        {

            yield return new WaitForSeconds(m_interval);
            m_icons[1].Play();
            PlayAchivementSE00();
            if (m_star > 2)
            {
                yield return new WaitForSeconds(m_interval);
                m_icons[2].Play();
                PlayAchivementSE00();
            }
        }

        PlayResultVoice();
        m_state = State.AnimWait;
    }

    void End()
    {
        m_state = State.Complete;
    }

    public void PlayResultVoice(float _delay = 0f)
    {
        // The battle's voice flag is set before the voice plays, so later calls from Play or Skip
        // play nothing while the flag stays set.
        if (!BCF_OutGame_Database.Instance.GetBattle().IsPlayVoice())
        {
            BCF_OutGame_Database.Instance.GetBattle().SetPlayVoice(true);
            int charaId = BCF_OutGame_Database.Instance.GetBattle().GetCharacter().GetID();
            BCR_AudioManager.PlayResultVoice(charaId, m_star, _delay);
        }
    }

    public void Skip(int _star, bool _all)
    {
        // Stopping the coroutine keeps it from revealing more icons or overwriting m_state after
        // the skip.
        StopAllCoroutines();
        m_star = _star;
        for (int i = 0; i < m_icons.Length; i++)
        {
            if (i < m_star)
            {
                m_icons[i].Skip(_all);
            }
        }

        PlayResultVoice();

        m_state = State.Complete;
    }

    public bool PlayAbsorbAnim(Action _onPlayGaugeAnimEvent)
    {
        if (m_state == State.CompleteAbsorb)
        {
            return false;
        }

        // Example: with m_star 2, the first call absorbs icon 0, the second absorbs icon 1, and
        // the third sets CompleteAbsorb and returns false.
        if (m_star <= m_achiveAbsorbNum)
        {
            m_state = State.CompleteAbsorb;
            return false;
        }

        // The state goes straight to AnimAbsorbWait, which Update polls until the icon's Animation
        // stops.
        m_state = State.AnimAbsorbWait;

        m_achiveAbsorbIcon = m_icons[m_achiveAbsorbNum];

        m_achiveAbsorbIcon.PlayAchiveAbsorbAnim(_onPlayGaugeAnimEvent);
        
        m_achiveAbsorbNum++;

        OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_result_achi02");

        return true;
    }

    void EndAbsorbAnim()
    {
        m_achiveAbsorbIcon = null;
        if (m_star <= m_achiveAbsorbNum)
        {
            m_state = State.CompleteAbsorb;
        }
        else
        {
            m_state = State.NextAbtorb;
        }
    }

    public void SkipAbsorbAnim()
    {
        // Finishes the absorb on every icon but leaves m_state alone; Update then sees the
        // animation stopped and advances the state.
        foreach (var icon in m_icons)
        {
            icon.SkipAchiveAbsorbAnim();
        }
    }

    private void PlayAchivementSE00()
    {
         OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_result_achi00");
    }

//--------------------------------------------------------------------------------
// 非公開クラス定義.
//--------------------------------------------------------------------------------

    private enum State
    {
        Ready,
        Anim,
        AnimWait,
        Complete,
        AnimAbsorb,
        AnimAbsorbWait,
        NextAbtorb,
        CompleteAbsorb
    }
}
