/*
 * BCR_Information opens a single notice and reports how it was shown. BCR_Popup_Information lists
 * notices in a scroll view and runs a small state machine. Setup hides the list. Update waits for
 * the open animation, creates the BCR_Information and resets the scroll for 0.2 seconds before
 * showing it in Idle. A click in Idle opens a notice and waits in InfoDetails for the end
 * callback, unless the notice was shown in the browser or not at all. Closing marks every notice
 * read and runs the end callback.
 */
using UnityEngine;
using System.Collections.Generic;
using OBMEREX;
using Informations = BCR.Network.Task.Infomation;
using System;

public class BCR_Information
{
    /// <summary>
    /// Fields match the JSON keys read by LitJson; force_flag is not used here.
    /// </summary>
    public struct InfoJson
    {
        public string normal;
        public string webview;
        public string browser;
        public string force_flag;
    }

    public enum Type
    {
        None = -1,
        WebView,
        Browser,
        Normal,
    }

    private Informations m_info;
    private Action       m_onEnd;

    private Type         m_type;

    /// <summary>
    /// The notice is marked read before parsing. A body starting with '{' is read as JSON, with
    /// webview taking priority over browser, and browser over normal. Any other body is shown as-is
    /// in window 1001. The returned type tells the caller whether onEnd will arrive later.
    /// </summary>
    public Type Open(Informations info, Vector3 pos, Action onEnd)
    {
        m_info = info;
        m_onEnd = onEnd;

        // 表示時に既読にする
        BCR_LocalSaveManager.Instance.SetReadInfo(info.id);

        // JSON形式だったら…
        if (!string.IsNullOrEmpty(info.body) && info.body[0] == '{') {
            try {
                InfoJson param = LitJson.JsonMapper.ToObject<InfoJson>(m_info.body);

                if (param.webview != null && param.webview.Length > 0) {
                    // onEnd runs later, when the web view closes through OnCloseWebView.
                    m_type = Type.WebView;
                    // WebView
                    BCR_PopupManager.Instance.OpenWindow5007(param.webview, OnCloseWebView);
                }
                else if (param.browser != null && param.browser.Length > 0) {
                    m_type = Type.Browser;
                    // Browser
                    BCR_MainSystem.Instance.OpenURL(param.browser);
                    // onEnd runs at once, before Open returns.
                    EndClose();
                }
                else if (!param.normal.IsNullOrEmpty()) {
                    // Normal
                    BCR_PopupManager.Instance.OpenWindow1001(info.title, param.normal, pos, OnCloseInfoDetails);
                    m_type = Type.Normal;
                }
                else {
                    // All three fields empty: no window opens and onEnd is never called.
                    m_type = Type.None;
                }
            }
            catch (Exception ex) {
                // Any exception in the block opens an error popup whose single button closes it,
                // and returns None without calling onEnd.
                BCR_PopupManager.Instance.OpenWindow0510("インフォメーションエラー",
                    "インフォメーション式が正しくありません\n" + ex.Message,
                    OBMEREX_PopupStack.Push, Vector3.zero,
                    new List<BCR_PopupButtonParam>
                    {
                        new BCR_PopupButtonParam()
                        {
                            onClick = this.OnPopupClose,
                            text    = string.Empty,
                        },
                        null, null,
                    });
                Debug.LogWarning(ex.Message);
                m_type = Type.None;
            }
        }
        else {
            m_type = Type.Normal;
            BCR_PopupManager.Instance.OpenWindow1001(m_info.title, m_info.body, pos, OnCloseInfoDetails);
        }

        return m_type;
    }

    void OnPopupClose()
    {
        BCR_PopupManager.Instance.Close();
    }

    private void OnCloseWebView()
    {
        EndClose();

        Debug.Log("OnCloseWebView");
    }

    private void OnCloseInfoDetails()
    {
        // Window 1001 is closed before onEnd; the web view path does not call Close here.
        BCR_PopupManager.Instance.Close();

        EndClose();
    }

    private void EndClose()
    {
        if (m_onEnd != null) m_onEnd();
    }
}

public class BCR_Popup_Information : MonoBehaviour
{
    public enum State
    {
        Ready,
        Setup,
        SetupEnd,
        Idle,
        InfoDetails,
    }

    [SerializeField]
    private BCR_Popup_WindowL m_windowL = null;

    [SerializeField]
    private BCR_UIScrollViewWrap m_scrollView = null;

    /// <summary>
    /// States advance Ready, Setup, SetupEnd, Idle, then alternate between Idle and InfoDetails.
    /// </summary>
    private State m_state = State.Ready;

    private List<Informations> m_info;

    private BCR_Information m_information;

    private BCR_UIPanelInformationButton m_openInfo;

    private Action  m_onEnd;

    public void Setup(List<Informations> info, Action onEnd)
    {
        // 「お知らせ」
        string title = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Information");
        m_windowL.SetupTitle(title);

        BCR_UIButton button = m_windowL.GetButton<BCR_UIButton>(0);
        button.onClickBCR = this.OnClosePopup;

        m_info = info;
        m_onEnd = onEnd;

        // Alpha 0 keeps the list invisible until SetupEnd has run for 0.2 seconds.
        m_scrollView.GetScrollView().panel.alpha = 0;

        // A null or empty list skips Initialize, leaving the view empty.
        if (!m_info.IsNullOrEmpty()) {
            m_scrollView.Initialize(m_info.Count, this.OnInitializeItem, this.OnClickItem);
        }

        m_state = State.Setup;
    }

    private float m_setupTime = -1;

    void Update()
    {
        switch (m_state)
        {
        case State.Setup:
            if (!BCR_PopupManager.Instance.IsOpenAnimation()) {
                // Created only after the open animation ends; clicks before Idle are ignored, so
                // m_information exists whenever OnClickItem uses it.
                m_information = new BCR_Information();
                m_setupTime = Time.realtimeSinceStartup;

                m_state = State.SetupEnd;
            }
            break;

        case State.SetupEnd:
            // ScrollViewのリセット
            m_scrollView.GetScrollView().ResetPosition();

            // IdleまでくるまでScrollViewを隠しておく
            if (Time.realtimeSinceStartup - m_setupTime > 0.2f) {
                // The wait uses realtimeSinceStartup, so it is not affected by Time.timeScale; the
                // scroll is reset each frame until then.
                m_scrollView.GetScrollView().panel.alpha = 1;

                m_state = State.Idle;
            }
            break;
        }        
    }

    void OnInitializeItem(BCR_UIButton btn, int index)
    {
        BCR_UIPanelInformationButton informationButton = btn.GetComponent<BCR_UIPanelInformationButton>();

        if (informationButton != null) informationButton.Setup(m_info[index]);
    }

    void OnClickItem(BCR_UIButton btn)
    {
        // idle以外で押された場合はなにもしない
        if (m_state != State.Idle) return;

        BCR_UIPanelInformationButton informationButton = btn.GetComponent<BCR_UIPanelInformationButton>();

        if (informationButton != null) {
            m_state = State.InfoDetails;

            m_openInfo = informationButton;

            var info = informationButton.GetInfo();

            // The button's position is passed as the position for window 1001.
            var type = m_information.Open(info, btn.GetPosition(), this.EndClose);

            // Browser and None leave no pending callback, since Browser has already called
            // EndClose, so the state returns to Idle here. WebView and Normal stay in InfoDetails
            // until EndClose.
            if (type == BCR_Information.Type.Browser || type == BCR_Information.Type.None) {
                m_state = State.Idle;
            }

            // 新着解除
            if (m_openInfo != null) {
                // 既読にする
                m_openInfo.DeativeNew();

                // The "new" marker is removed right away, whatever type was opened.
                m_openInfo = null;
            }
        }
    }

    private void EndClose()
    {
        m_state = State.Idle;
    }

    private void OnClosePopup(BCR_UIButton btn)
    {
        // Closing marks every listed entry as read, including those never opened. m_info may be
        // null here.
        for (int i = 0; m_info != null && i < m_info.Count; i++)
		{
            BCR_LocalSaveManager.Instance.SetReadInfo(m_info[i].id);
		}

        if (m_onEnd != null) {
            // Runs after every entry is marked read.
            m_onEnd();
        }
    }
}
