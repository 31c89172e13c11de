/*
 * Runs the boot scene as a small state machine. It shows the logo animation, then plays the tips
 * label animation, then loads the title scene with a fade. Start hides the background and launches
 * a delayed setup coroutine. OnUpdate stays idle until that coroutine finishes and again once the
 * scene load has been requested. OnButton drives the same states with touch set to true, which
 * lets the user skip ahead.
 */
using UnityEngine;
using System.Collections;

public class BCR_Boot : BCR_OutGame_Base
{
    [SerializeField]
    private Animation m_OBMEREXLogoAnimation;

    [SerializeField]
    private Animation m_TipsLabelAnimation;

    /// <summary>
    /// mStart is set when the delayed startup coroutine finishes, and mEnd when the title load is
    /// requested; OnUpdate and OnButton do nothing before the first or after the second.
    /// </summary>
    private bool mStart;
    private bool mEnd;

    // 0: LOGO
    // 1: WAIT_TIPS
    // 2: TIPS
    private int m_state = 0;

    protected override void Awake()
    {
        base.Awake();
        BeginSceneMoveIn();
    }

    protected override void Start()
    {
        base.Start();
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.SetActiveBackground(false);
        mEnd = false;
        StartCoroutine(Coroutine_Start());
    }

    private IEnumerator Coroutine_Start()
    {
        // Waits 0.2 seconds before the plugin setup; the state machine starts only after that.
        yield return new WaitForSeconds(0.2f);

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.SetupFoxPlugin();

        mStart = true;
    }

    public override bool IsInitialized()
    {
        return true;
    }

    protected override void OnUpdate()
    {
        if (mEnd)
        {
            return;
        }

        if (!mStart)
        {
            return;
        }

        switch (m_state)
        {
            case 0: UpdateLogo(false); break;
            case 1: UpdateWaitTips(); break;
            case 2: UpdateTips(false); break;
        }
    }

    /// <summary>
    /// touch is true only when called from OnButton. A touch advances the state and starts the logo
    /// close animation, and the tips appear after 0.1 seconds.
    /// </summary>
    private void UpdateLogo(bool touch)
    {
        if (touch)
        {
            m_state++;
            StartCoroutine(Coroutine_LogoToTips());
        }

        // Without a touch, the state advances to 1 once the logo animation finishes, after the
        // tips label is shown and its animation started.
        if (!m_OBMEREXLogoAnimation.isPlaying)
        {
            m_TipsLabelAnimation.gameObject.SetActive(true);
            m_TipsLabelAnimation.Play();
            m_state++;
        }
    }

    private IEnumerator Coroutine_LogoToTips()
    {
        m_OBMEREXLogoAnimation.Play("BCR_Title_Logo_close");

        yield return new WaitForSeconds(0.1f);

        m_TipsLabelAnimation.gameObject.SetActive(true);
        m_TipsLabelAnimation.Play();
    }

    private void UpdateWaitTips()
    {
        // State 1 only waits until the tips animation reports that it is playing, so state 2 does
        // not treat an animation that has not yet started as finished.
        if (m_TipsLabelAnimation.isPlaying)
        {
            m_state++;
        }
    }

    private void UpdateTips(bool touch)
    {
        // Loads TITLE with a fade and destroys the cached out-game scene; mEnd stops further
        // updates, so the load is requested only once.
        if ((touch || !m_TipsLabelAnimation.isPlaying))
        {
            m_TipsLabelAnimation.gameObject.SetActive(true);
            m_state++;
            OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(
                BCR_SceneManager.SCENE_ID.TITLE,
                BCR_SceneManager.SCENE_ANIM_TYPE.FADE,
                BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
            mEnd = true;
        }
    }

    private void OnButton()
    {
        if (mEnd)
        {
            return;
        }

        if (!mStart)
        {
            return;
        }

        switch (m_state)
        {
            case 0: UpdateLogo(true); break;
            case 1: UpdateWaitTips(); break;
            case 2: UpdateTips(true); break;
        }
    }
}
