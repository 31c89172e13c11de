/*
 * Controls a single on-screen indicator with three icons: loading, connect and download. The icons
 * share one root, which fades in and out through two alpha tweens. Each public setter records its
 * request in a flag, shows or hides its icon, and starts the matching fade. Only one icon is
 * visible at a time: the newest request wins, and when a request ends, any remaining one is shown
 * again. The root is hidden only after the close fade finishes, and that fade runs only when no
 * other icon is still active.
 */
using UnityEngine;

/// <summary>
/// ゲーム内の画面操作インジケータの制御
/// </summary>
public class BCR_Indicator : OBMEREX_SingletonMonoBehaviour<BCR_Indicator>
{
    private enum TYPE
    {
        LOADING,
        CONNECT,
        DOWNLOAD,
    }

    [SerializeField]
    private GameObject m_Root;
    [SerializeField]
    private GameObject m_RootLoading;
    [SerializeField]
    private GameObject m_RootConnect;
    [SerializeField]
    private GameObject m_RootDownload;

    [SerializeField]
    private TweenAlpha m_TweenOpen;
    [SerializeField]
    private TweenAlpha m_TweenClose;

    /// <summary>
    /// Requested state of each icon. An icon can be requested while another one is shown, since
    /// only one child root is active at a time.
    /// </summary>
    [SerializeField]
    private bool m_FlagLoading = false;
    [SerializeField]
    private bool m_FlagConnect = false;
    [SerializeField]
    private bool m_FlagDownload = false;

    [SerializeField]
    private UISpriteAnimation m_LoadingSpriteAnim;
    [SerializeField]
    private UISpriteAnimation m_ConnectSpriteAnim;
    [SerializeField]
    private UISpriteAnimation m_DownloadSpriteAnim;

    /// <summary>
    /// ロードを表示開始!
    /// </summary>
    public void SetLoading(bool flag)
    {
        // The open fade starts before SetIcon changes any child, so __PlayAnimationOpen can tell
        // whether the indicator was already showing.
        if(flag)
        {
            __PlayAnimationOpen();
        }

        m_FlagLoading = flag;
        SetIcon(flag, TYPE.LOADING);

        // The close fade runs after the flag and icons are updated, so it can see whether another
        // icon is still shown.
        if(!flag)
        {
            __PlayAnimationClose(TYPE.LOADING);
        }
    }

    /// <summary>
    /// 接続を表示開始!
    /// </summary>
    public void SetConnect(bool flag)
    {
        if(flag)
        {
            __PlayAnimationOpen();
        }

        m_FlagConnect = flag;
        SetIcon(flag, TYPE.CONNECT);

        if(!flag)
        {
            __PlayAnimationClose(TYPE.CONNECT);
        }
    }

    /// <summary>
    /// ダウンロードを表示開始!
    /// </summary>
    public void SetDownload(bool flag)
    {
        if(flag)
        {
            __PlayAnimationOpen();
        }

        m_FlagDownload = flag;
        SetIcon(flag, TYPE.DOWNLOAD);

        if(!flag)
        {
            __PlayAnimationClose(TYPE.DOWNLOAD);
        }
    }

    /// <summary>
    /// オーバーライド. インスタンスのアクティブ直後の初期化時に呼ばれる.
    /// </summary>
    protected override void Initialize()
    {
        // Finds the open and close tweens on m_Root by tweenGroup 1 and 2, replacing the inspector
        // references; tweens in other groups are ignored.
        var arrayTween = m_Root.GetComponents<TweenAlpha>();

        foreach(var tween in arrayTween)
        {
            if(tween.tweenGroup == 1)
            {
                m_TweenOpen = tween;
            }
            else
            if(tween.tweenGroup == 2)
            {
                m_TweenClose = tween;
            }
        }
    }

    /// <summary>
    /// アイコンの表示. flag true:表示開始、 flag false:表示停止
    /// </summary>
    private void SetIcon(bool flag, TYPE type)
    {
        if(flag)
        {
            SetIconActive(type);
        }
        else
        {
            SetIconDeactive(type);
        }
    }

    private void SetIconActive(TYPE type)
    {
        switch(type)
        {
            // The sprite animation restarts only when its root is currently hidden, so requesting
            // an icon that is already showing does not restart it.
            case TYPE.LOADING:
            {
                if(!m_RootLoading.activeInHierarchy)
                    m_LoadingSpriteAnim.ResetToBeginning();
                break;
            }
            case TYPE.CONNECT:
            {
                if(!m_RootConnect.activeInHierarchy)
                    m_ConnectSpriteAnim.ResetToBeginning();
                break;
            }
            case TYPE.DOWNLOAD:
            {
                if(!m_RootDownload.activeInHierarchy)
                    m_DownloadSpriteAnim.ResetToBeginning();
                break;
            }
        }

        // The newest request wins: the chosen child is shown and the other two are hidden,
        // whatever their flags.
        m_Root.SetActive(true);
        m_RootLoading.SetActive(type==TYPE.LOADING);
        m_RootConnect.SetActive(type==TYPE.CONNECT);
        m_RootDownload.SetActive(type==TYPE.DOWNLOAD);
    }

    private void SetIconDeactive(TYPE type)
    {
        // If another flag is still set, this icon is hidden and a remaining one is shown,
        // preferring loading, then connect, then download. For example, with loading on, turning
        // connect on and then off shows loading again. If no flag is left, the children stay as
        // they are, so the icon remains visible during the close fade.
        if(m_FlagLoading || m_FlagConnect || m_FlagDownload)
        {
            switch(type)
            {
                case TYPE.LOADING:  { m_RootLoading.SetActive(false); break; }
                case TYPE.CONNECT:  { m_RootConnect.SetActive(false); break; }
                case TYPE.DOWNLOAD: { m_RootDownload.SetActive(false); break; }
            }

            if(m_FlagLoading)
            {
                SetIconActive(TYPE.LOADING);
            }
            else
            if(m_FlagConnect)
            {
                SetIconActive(TYPE.CONNECT);
            }
            else
            if(m_FlagDownload)
            {
                SetIconActive(TYPE.DOWNLOAD);
            }
        }
    }

    private void __PlayAnimationOpen()
    {
        // If no close fade is running and an icon is already visible, the indicator is already
        // open and the fade-in is not restarted. Otherwise any close fade is stopped, which also
        // cancels the pending hide, and the open fade restarts from the beginning.
        if(!m_TweenClose.enabled &&
           (m_RootLoading.activeInHierarchy ||
           m_RootConnect.activeInHierarchy ||
           m_RootDownload.activeInHierarchy))
        {
            return;
        }

        m_TweenClose.enabled = false;
        m_TweenOpen.ResetToBeginning();
        m_TweenOpen.PlayForward();
    }

    private void __PlayAnimationClose(TYPE type)
    {
        bool playAnimation = true;
        // The close fade is skipped while any other icon is active, which is the case after
        // SetIconDeactive has switched to a remaining request.
        switch(type)
        {
            case TYPE.LOADING:
            {
                if(m_RootConnect.activeInHierarchy ||
                   m_RootDownload.activeInHierarchy)
                {
                    playAnimation = false;
                }
                break;
            }
            case TYPE.CONNECT:
            {
                if(m_RootLoading.activeInHierarchy ||
                   m_RootDownload.activeInHierarchy)
                {
                    playAnimation = false;
                }
                break;
            }
            case TYPE.DOWNLOAD:
            {
                if(m_RootLoading.activeInHierarchy ||
                   m_RootConnect.activeInHierarchy)
                {
                    playAnimation = false;
                }
                break;
            }
        }

        if(!playAnimation)
        {
            return;
        }

        // Disabling the open tween keeps the two fades from running together; NGUI then sends
        // OnFinishClose to this object when the close tween ends, and that hides the whole root.
        m_TweenOpen.enabled = false;
        m_TweenClose.ResetToBeginning();
        m_TweenClose.PlayForward();
        m_TweenClose.eventReceiver = gameObject;
        m_TweenClose.callWhenFinished = "OnFinishClose";
    }

    private void OnFinishClose()
    {
        m_Root.SetActive(false);
    }

    /// <summary>
    /// <para>オーバーライド. インスペクター上にデバッグ情報を表示する</para>
    /// <para>Override.Displays debugging information on inspector.</para>
    /// </summary>
    protected override void OnDebugGUI()
    {
        // Inspector debug buttons that call the public setters, for trying out combinations of
        // requests.
        var boxHeight = 64;
        UnityEngine.GUILayout.Box(string.Empty, UnityEngine.GUILayout.Height(boxHeight));

        UnityEngine.GUILayout.BeginHorizontal();
        if(UnityEngine.GUILayout.Button("Loading[ ON]", UnityEngine.GUILayout.Height(boxHeight)))
        {
            SetLoading(true);
        }
        if(UnityEngine.GUILayout.Button("Loading[OFF]", UnityEngine.GUILayout.Height(boxHeight)))
        {
            SetLoading(false);
        }
        UnityEngine.GUILayout.EndHorizontal();

        UnityEngine.GUILayout.BeginHorizontal();
        if(UnityEngine.GUILayout.Button("Connect[ ON]", UnityEngine.GUILayout.Height(boxHeight)))
        {
            SetConnect(true);
        }
        if(UnityEngine.GUILayout.Button("Connect[OFF]", UnityEngine.GUILayout.Height(boxHeight)))
        {
            SetConnect(false);
        }
        UnityEngine.GUILayout.EndHorizontal();

        UnityEngine.GUILayout.BeginHorizontal();
        if(UnityEngine.GUILayout.Button("Download[ ON]", UnityEngine.GUILayout.Height(boxHeight)))
        {
            SetDownload(true);
        }
        if(UnityEngine.GUILayout.Button("Download[OFF]", UnityEngine.GUILayout.Height(boxHeight)))
        {
            SetDownload(false);
        }
        UnityEngine.GUILayout.EndHorizontal();
    }
}
