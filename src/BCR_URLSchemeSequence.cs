/*
 * Each frame, once the player is logged in, no popup is open, the network is idle and no fade is
 * under way, this takes any string stored under the PlayerPrefs key URLScheme and sends it as a
 * serial code registration. On success a popup built from the System message sheet reports the
 * result. The error handler does nothing.
 */
using UnityEngine;

public class BCR_URLSchemeSequence : MonoBehaviour {
    private void Update() {
        if( !OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn() ) {
            return;
        }
        if( BCR_PopupManager.Instance.IsOpen() ) {
            return;
        }
        if( BCR_NetworkInterface.IsBusy() ) {
            return;
        }

		//フェードが全く終わってない時は処理を行わない
		if (OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsNoneFade() == false)
		{
			return;
		}


        if( PlayerPrefs.HasKey( "URLScheme" ) ) {
            string url_schame_param = PlayerPrefs.GetString( "URLScheme" );
            Debug.Log( "     *****   *****   *** url_schame_param = " + url_schame_param );

            if( !string.IsNullOrEmpty( url_schame_param ) ) {
                BCR_NetworkInterface.RequestOtherSerialcodeRegist( 0 , url_schame_param , NetworkSerialSendSuccess , NetworkSerialSendError );
            }

            // The key is deleted right after the request is issued, whether or not the value was
            // empty. Each stored value is therefore sent at most once and is not retried after an
            // error.
            PlayerPrefs.DeleteKey( "URLScheme" );
        }
    }

    private void NetworkSerialSendSuccess( OBMEREX.Network.HttpConnection.ResponseParamBase _res ) {
        BCR_ParamMessageManager message_instance = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

        string GET_MSG_TITLE = message_instance.GetMessage( BCR_ParamMessageManager.Sheet.System , "SYS_URLScheme_Code_title" );
        string GET_MSG_BODY = message_instance.GetMessage( BCR_ParamMessageManager.Sheet.System , "SYS_URLScheme_Code_body" );
        string GET_MSG_BUTTON = message_instance.GetMessage( BCR_ParamMessageManager.Sheet.System , "SYS_URLScheme_Code_btn" );

        // The popup takes three button slots: the first two are left null, and the third closes
        // the popup.
        System.Collections.Generic.List<BCR_PopupButtonParam> button_list = new System.Collections.Generic.List<BCR_PopupButtonParam>() {
            // とりあえず、無い場合はnullで。。。
            null,
            null,
            new BCR_PopupButtonParam() { onClick = OnPopupClose, text = GET_MSG_BUTTON },
        };

        BCR_PopupManager.Instance.OpenWindow0510( GET_MSG_TITLE , GET_MSG_BODY , OBMEREX_PopupStack.Push , Vector3.zero , button_list );
    }
    private void OnPopupClose() {
        BCR_PopupManager.Instance.Close();
    }

    private void NetworkSerialSendError( int _error ) {
    }
}
