using UnityEngine;

/// <summary>
/// UIの調整クラス.
/// </summary>
/// <remarks>
/// UIの表示自体に影響を与えない部分をここに定義します()
/// また、処理はUpdateでは無く、Notifyをもって行ってください
/// </remarks>
public class BCR_UIAdjustBase : MonoBehaviour
{


    /// <summary>
    /// 初期化フラグ.
    /// </summary>
    private bool mStart = false;


    /// <summary>
    /// 画面のサイズ.
    /// </summary>
    private Vector2 mLastScreenSize = new Vector2();

    /// <summary>
    /// 調整フラグ.
    /// </summary>
    public bool m_Adjust = false;





    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        // Set before the first adjust so _Adjust does not bail out; Initialize runs first so
        // subclasses have their references before Adjust uses them.
        mStart = true;
        mLastScreenSize = new Vector2( Screen.width, Screen.height );
        Initialize();
        _Adjust();

        if ( Application.isPlaying )
        {
            // Only in play mode; under ExecuteInEditMode, Awake also runs in the editor, where
            // observers are not registered.
            OBMEREX_NotificationCenter.DefaultCenter().AddObserver( this, "Notify_ChangeStatusBar" );
        }

    }

    /// <summary>
    /// 初期化
    /// 継承先で実装する
    /// </summary>
    protected virtual void Initialize()
    {
    }

    /// <summary>
    /// ステータスバーが変わったという通知を受信
    /// </summary>
    void Notify_ChangeStatusBar()
    {
        Adjust();
    }


    /// <summary>
    /// アップデート.
    /// </summary>
    void Update()
    {
        // m_Adjust is a one-shot request; it is cleared after the adjust so the next frame does
        // nothing unless the screen size changes again.
        if ( m_Adjust || 
             mLastScreenSize.x != Screen.width || 
             mLastScreenSize.y != Screen.height )
        {
            // ステータスバー切り替えか、解像度が変わっていたら調整
            Adjust();
            // Stored after Adjust, so a size change is handled once per change, not every frame.
            mLastScreenSize = new Vector2( Screen.width, Screen.height );
            m_Adjust = false;
        }

    }

    /// <summary>
    /// 調整.
    /// </summary>
    void _Adjust()
    {
        if ( !mStart )
        {// 初期化前は調整しない.
            return;
        }

        Adjust();
    }

    /// <summary>
    /// 調整.
    /// </summary>
    /// <remarks>
    /// ここに処理を記述してください。
    /// </remarks>
    protected virtual void Adjust()
    {
    }
}
