/*
 * Shows one present-box entry: a message, reward text and icon taken from a PresentInfo, plus a
 * remaining-time label refreshed every frame. It also tracks whether its button sprite was drawn.
 * The sprite's render callback sets a flag that LateUpdate clears each frame, and each render is
 * forwarded to an optional OnRender callback.
 */
using UnityEngine;
using BCR.Network;
using BCR.Network.Task;

public class BCR_UIPanelPresentBoxButton : BCR_UIReward
{
    public delegate void OnRender(BCR_UIPanelPresentBoxButton _btn);

    [SerializeField]
    private OBMEREX_UILabel m_rewardLabel;

    [SerializeField]
    private OBMEREX_UILabel m_timeLabel;

    [SerializeField]
    private OBMEREX_UILabel m_commentLabel;

    [SerializeField]
    private GameObject m_newObj;

    [SerializeField]
    private UISprite m_buttonSprite;

    [SerializeField]
    private BCR_UIRequestImage m_image;

    private PresentInfo m_info = null;
    private bool m_render = false;

    private OnRender m_onRender = null;

    public PresentInfo GetInfo() { return m_info; }

    /// <summary>
    /// _info must be non-null, since its msg is read straight away; the base Setup(reward) runs
    /// before GetText and the icon names are read.
    /// </summary>
    public void Setup(PresentInfo _info, OnRender onRender = null)
    {
        m_info = _info;

        m_onRender = onRender;

        m_commentLabel.text = m_info.msg;


        Setup(m_info.reward);

        m_rewardLabel.text = GetText();

        m_image.Request(GetAtlasName(), GetIconName());

    }

    public bool IsRender() { return m_render; }

    private void Start()
    {
        m_buttonSprite.onRender = OnRenderCallback;
    }

    private void OnRenderCallback(Material mat)
    {
        m_render = true;
        if (m_onRender != null)
        {
            m_onRender(this);
        }
    }

    private void Update()
    {
        if(m_info != null)
        {
            m_timeLabel.text = GetPresentTime(m_info.time);
        }
    }

    private void LateUpdate()
    {
        m_render = false;
    }
}
