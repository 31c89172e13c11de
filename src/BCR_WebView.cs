/*
 * Shows a native web view on screen with a back button that closes it. Open hands the URL to
 * OBMEREX_WebView, registers OnCloseWebView as its close callback, and narrows UI input if a popup
 * is open. Close restores the input mask, destroys the native view, hides this object and calls
 * the stored _onClose.
 */
using UnityEngine;
using System;

public class BCR_WebView : MonoBehaviour {
    [SerializeField]
    private UISprite m_background = null;
    [SerializeField]
    private BCR_UIButton m_backButton = null;
    [SerializeField]
    private Transform m_topTransform = null;
    [SerializeField]
    private Transform m_bottomTransform = null;

    private UICamera m_uiCamera = null;
    private int m_layerMask = 0;
    private Action m_onClose = null;
    private bool m_popup = false;

    public void Open( string _url , UICamera _uiCamera , Action _onClose ) {
        m_popup = false;
        m_uiCamera = _uiCamera;
        // Screen y counts up from the bottom edge, so bottomPos.y is the marker's height in pixels
        // above the screen bottom, passed as the last OpenUrl argument.
        Vector3 bottomPos = m_uiCamera.camera.WorldToScreenPoint( m_bottomTransform.position );

        // こうしないと次回起動時に０度しか指定できない。。。
        m_backButton.ResetToBegginningImmidiate();

        // While a popup is open, the UI camera accepts input only from the System layer; Close
        // restores the saved mask. While one opens or closes, the popup manager sets the mask itself.
        if( BCR_PopupManager.Instance.GetState() == OBMEREX_PopupManager.State.Open ) {
            m_layerMask = m_uiCamera.eventReceiverMask.value;
            m_uiCamera.eventReceiverMask.value = 1 << LayerMask.NameToLayer( "System" );
            m_popup = true;
        }

        int __topPos = 0;

        OBMEREX_WebView.GetInstance().OpenUrl( _url , 0 , __topPos , 0 , ( int )bottomPos.y );
        OBMEREX_WebView.GetInstance().DisableCloseButton();  //閉じるボタンを消す
        OBMEREX_WebView.GetInstance().SetCallBack(OnCloseWebView);
        gameObject.SetActive( true );

        m_onClose = _onClose;
    }
    /// <summary>
    /// When the native view calls this directly, only _onClose runs; the mask is restored and this
    /// object hidden only through Close.
    /// </summary>
    private void OnCloseWebView()
    {
        if( m_onClose != null ) {
			
        	m_onClose();
        }
    }

    public void Close() {
        // Restores the saved mask only when Open changed it.
        if( m_popup && m_uiCamera != null ) {
            m_uiCamera.eventReceiverMask.value = m_layerMask;
        }

        OBMEREX_WebView.GetInstance().WebViewDestroy();
        gameObject.SetActive( false );

        OnCloseWebView();
    }
    public void OnCloseButton() {
        Close();
    }
}
