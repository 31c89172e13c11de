/*
 * Stores the status bar height at Start and, on each focus change, posts "Notify_ChangeStatusBar"
 * if the height differs.
 */
using UnityEngine;

/// <summary>
/// 端末に即して画面サイズを補正する
/// </summary>
public class BCR_UIScreen : MonoBehaviour
{
    private float preHeight;
    
	private void Start ()
    {
        preHeight = BCR_Screen.GetStatusBarHeight();
	}

	private void Update ()
    {
	}

    private void OnApplicationFocus(bool _focusStatus)
    {
        CheckStatusBarChaged();
    }

    private void CheckStatusBarChaged()
    {
        float height = BCR_Screen.GetStatusBarHeight();

        // The height is compared before it is stored again, so a change is posted only once.
        if (preHeight != height)
        {
            OBMEREX_NotificationCenter.DefaultCenter().PostNotification(new Notification(this, "Notify_ChangeStatusBar"));
        }
        
        preHeight = height;
    }
}
