/*
 * Shows one loadout's details in a two-page panel, or a lock or empty notice in place of them.
 * Setup, SetupLock and SetupEmpty fill labels and status gauges, record the new display type next
 * to the previous one, and then call PlayTweenAlpha. The very first setup fades the matching panel
 * in with a tween. Later setups just set widget alphas directly. The page button swaps pages by
 * fading the current page out and the other page in, driven by the tween finish callbacks. m_state
 * ignores button presses and blocks alpha changes while any fade is running.
 */
using UnityEngine;

public class BCR_UILoadoutInfo : MonoBehaviour
{
    [SerializeField] private OBMEREX_UILabel m_name = null;
    [SerializeField] private BCR_UIIcon m_affinityIcon = null;
    [SerializeField] private OBMEREX_UILabel m_rankLabel = null;
    [SerializeField] private BCR_UIPanelPageButton m_pageButton = null;

    [SerializeField] private Page1 m_page1;
    [SerializeField] private Page2 m_page2;
    [SerializeField] private EmptyRock m_emptyRock;

    /// <summary>
    /// Current page, either 1 or 2. It survives later Setup calls, so a new loadout opens on
    /// whichever page was last chosen.
    /// </summary>
    private int m_page = 1;

    private Type m_type = Type.None;
    /// <summary>
    /// Type before the most recent setup; None here means nothing has been shown yet, which selects
    /// the fade-in branch of PlayTweenAlpha.
    /// </summary>
    private Type m_preType = Type.None;

    /// <summary>
    /// Starts as Ready and is only ever set to TweenAlpha or Idle afterwards, so Ready means the
    /// first setup fade has not started yet.
    /// </summary>
    private State m_state = State.Ready;

    public void SetActive(bool _active)
    {
        gameObject.SetActive(_active);
    }

    /// <summary>
    /// True only until the first setup begins its fade-in.
    /// </summary>
    public bool IsReady()
    {
        return m_state == State.Ready;
    }

    public bool IsPlayingTweenAlpha()
    {
        return m_state == State.TweenAlpha;
    }

    public void SetupLock(BCR_UserData_Character _char)
    {
        // データをセット
        m_preType = m_type;
        m_type = Type.Lock;

        // 表示の切替
        m_pageButton.gameObject.SetActive(false);
        m_affinityIcon.SetActive(false);

        m_emptyRock.statusLabel.text = BCR_ParamMessageManager.Instance.GetMessage(
            BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutLock1");

        string msg = BCR_ParamMessageManager.Instance.GetMessage(
            BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutLock2");
        // The lock message's [VALUE] placeholder is replaced with the character's name, so _char
        // must not be null.
        m_emptyRock.detailLabel.text = msg.Replace("[VALUE]",
            _char.GetName());

        PlayTweenAlpha();
    }

    /// <summary>
    /// Hides the page button and affinity icon so the empty notice cannot be paged.
    /// </summary>
    public void SetupEmpty()
    {
        m_preType = m_type;
        m_type = Type.Empty;

        // 表示の切替
        m_pageButton.gameObject.SetActive(false);
        m_affinityIcon.SetActive(false);

        m_emptyRock.statusLabel.text = BCR_ParamMessageManager.Instance.GetMessage(
            BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutEmpty1");
        m_emptyRock.detailLabel.text = BCR_ParamMessageManager.Instance.GetMessage(
            BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutEmpty2");

        PlayTweenAlpha();
    }

    public void Setup(BCR_UserData_Loadout _loadout, BCR_UserData_Character _character)
    {
        // A null loadout falls back to the empty notice; otherwise _character is used for its ID
        // and must not be null.
        if (_loadout == null)
        {
            SetupEmpty();
            return;
        }

        // データをセット
        m_preType = m_type;
        m_type = Type.Normal;

        // 表示の切替
        m_pageButton.gameObject.SetActive(true);
        bool isAffinity = _loadout.IsAffinity(_character.GetID());
        m_affinityIcon.SetActive(isAffinity);

        m_name.text = _loadout.GetName();
        // The rank is shown as a repeated symbol rather than as a number; see GetRank.
        m_rankLabel.text = GetRank(_loadout.GetParam().rank);

        // ページ1の表示をセット
        // GetCashCost already applies the affinity rate, as page 2 shows.
        m_page1.cashLabel.text = _loadout.GetCashCost(_character.GetID()).ToString();

        m_page1.lifeDamage.Setup(_loadout, BCR_UIStatus.Loadout.LifeDamage);
        m_page1.accuracy.Setup(_loadout, BCR_UIStatus.Loadout.Accuracy);
        m_page1.range.Setup(_loadout, BCR_UIStatus.Loadout.Range);

        // ページ2の表示をセット
        m_page2.cashLabel.text = _loadout.GetCashCost(_character.GetID()).ToString();

        m_page2.bullet.Setup(_loadout, BCR_UIStatus.Loadout.BulletCapacity);
        m_page2.dispersion.Setup(_loadout, BCR_UIStatus.Loadout.Dispersion);
        m_page2.firingSpeed.Setup(_loadout, BCR_UIStatus.Loadout.FiringSpeed);

        // Whether the explosion gauge shows depends on the loadout being explosive; its text is
        // still set below.
        m_page2.explosion.SetActiveGauge(_loadout.IsExplosion());

        string msg = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI,
            "UI_Common_LoadoutStatus_UnitMeter");
        // Fills the explosion range into the localized unit-meter message, e.g. a range of 5
        // replaces [VALUE] with "5".
        m_page2.explosion.Setup(msg.Replace("[VALUE]",
            _loadout.GetExplosionRange().ToString()));

        m_page2.cashLabel.text = BCF_OutGame_Utility.GetStringLoadoutAttribute(_loadout, 2);

        // ページ数をセットし、ページボタンの見た目を合わせておく
        m_pageButton.SetPage(m_page);

        PlayTweenAlpha();
    }

    /// <summary>
    /// Concatenates the localized rank symbol _rank times: rank 3 gives three copies, and rank 0 or
    /// a negative rank gives an empty string.
    /// </summary>
    private string GetRank(int _rank)
    {
        string rankStr = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Rank");
        string str = string.Empty;
        for (int i = 0; i < _rank; ++i)
        {
            str += rankStr;
        }

        return str;
    }

    public void OnButtonPageChange()
    {
        // Presses are dropped during any fade, and also before the first setup fade has finished.
        if (m_state != State.Idle) return;

        m_state = State.TweenAlpha;

        m_page = (m_page == 1) ? 2 : 1;
        m_pageButton.SetPage(m_page);

        // Fades out the page being left; its finish callback then fades in the page now held in
        // m_page.
        if (m_page == 2)
        {
            m_pageButton.SetPage(m_page);
            m_page1.tweenAlpha.PlayReverse();
            m_page1.tweenAlpha.SetOnFinished(OnFinishTweenAlphaReverseButton);
        }
        else
        {
            m_page2.tweenAlpha.PlayReverse();
            m_page2.tweenAlpha.SetOnFinished(OnFinishTweenAlphaReverseButton);
        }
    }

    private void PlayTweenAlpha()
    {
        // While a fade is running, a new setup updates the labels but leaves alphas to the running
        // tween.
        if (m_state == State.TweenAlpha) return;

        // First display: fade in the page-1 group or the notice group, and wait for the callback
        // to set Idle.
        if (m_preType == Type.None)
        {
            if (m_type == Type.Normal)
            {
                m_page1.tweenAlpha.PlayForward();
                m_page1.tweenAlpha.SetOnFinished(OnFinishTweenAlphaSetupForward);
            }
            else if (m_type == Type.Lock || m_type == Type.Empty)
            {
                m_emptyRock.tweenAlpha.PlayForward();
                m_emptyRock.tweenAlpha.SetOnFinished(OnFinishTweenAlphaSetupForward);
            }
            m_state = State.TweenAlpha;
            return;
        }

        // Later displays switch instantly: exactly one of page 1, page 2 or the notice gets alpha
        // 1, chosen by type and current page.
        if (m_type == Type.Normal)
        {
            if (m_page == 1)
            {
                m_page1.root.alpha = 1.0f;
                m_page2.root.alpha = 0.0f;
            }
            else if (m_page == 2)
            {
                m_page1.root.alpha = 0.0f;
                m_page2.root.alpha = 1.0f;
            }
            m_emptyRock.root.alpha = 0.0f;
        }
        else if (m_type == Type.Lock || m_type == Type.Empty)
        {
            m_page1.root.alpha = 0.0f;
            m_page2.root.alpha = 0.0f;
            m_emptyRock.root.alpha = 1.0f;
        }
    }

    /// <summary>
    /// Ends the first-setup fade and enables page changes.
    /// </summary>
    private void OnFinishTweenAlphaSetupForward()
    {
        m_state = State.Idle;
    }

    /// <summary>
    /// Second half of a page change. m_page was already toggled, so it names the page to fade in.
    /// </summary>
    private void OnFinishTweenAlphaReverseButton()
    {
        if (m_page == 2)
        {
            m_page2.tweenAlpha.PlayForward();
            m_page2.tweenAlpha.SetOnFinished(OnFinishTweenAlphaForwardButton);
        }
        else
        {
            m_page1.tweenAlpha.PlayForward();
            m_page1.tweenAlpha.SetOnFinished(OnFinishTweenAlphaForwardButton);
        }
    }

    /// <summary>
    /// Page change complete; presses are accepted again.
    /// </summary>
    private void OnFinishTweenAlphaForwardButton()
    {
        m_state = State.Idle;
    }

    [System.Serializable]
    public class Page1
    {
        public UIWidget root = null;
        public BCR_UIStatus lifeDamage = null;
        public BCR_UIStatus accuracy = null;
        public BCR_UIStatus range = null;
        public OBMEREX_UILabel cashLabel = null;
        public TweenAlpha tweenAlpha = null;
    }

    [System.Serializable]
    public class Page2
    {
        public UIWidget root = null;
        public OBMEREX_UILabel cashLabel = null;

        public BCR_UIStatus bullet = null;
        public BCR_UIStatus dispersion = null;
        public BCR_UIStatus firingSpeed = null;
        public BCR_UIStatus explosion = null;

        public TweenAlpha tweenAlpha = null;
    }

    /// <summary>
    /// Widgets for the notice shown in place of loadout details, shared by the lock and empty
    /// displays.
    /// </summary>
    [System.Serializable]
    public class EmptyRock
    {
        public UIWidget root = null;
        public OBMEREX_UILabel statusLabel = null;
        public OBMEREX_UILabel detailLabel = null;

        public BCR_UIIcon icon = null;

        public TweenAlpha tweenAlpha = null;
    }

    /// <summary>
    /// Which display a setup chose; None occurs only before the first setup.
    /// </summary>
    public enum Type
    {
        None,
        Lock,
        Empty,
        Normal,
    }

    public enum State
    {
        Ready,
        Idle,
        TweenAlpha,
    }
}
