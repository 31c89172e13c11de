/*
 * Extends BCR_UIAnchorAdjust. Adjust first re-enables the UIAnchor and runs its Update, then does
 * the base adjustment. AdjustContents rescales this object uniformly from the output height, the
 * camera's pixel aspect and BCR_Screen's fixed height and aspect.
 */
using UnityEngine;

// 画面自動アジャスト後のサイズに合わせて、
// オブジェクトのスケールを変えるコンポーネント(UIAnchor用)
[RequireComponent(typeof(UIAnchor))]
public class BCR_TPS_UIAnchorAdjust : BCR_UIAnchorAdjust{

	//-----------------------------------------------------------------
	/*!
		@brief  調整
		@param  none
		@retval none
	*/
	//-----------------------------------------------------------------
	public new void Adjust()
	{
		// Adjust is declared with new, not override, so this step runs only when it is called
		// through a BCR_TPS_UIAnchorAdjust reference.
		mAnchor.enabled = true;
		// Runs the anchor's Update now, before base.Adjust. DontRequireReceiver means no error is
		// raised if nothing handles the message.
		mAnchor.SendMessage( "Update", SendMessageOptions.DontRequireReceiver );
		base.Adjust();
	}
	
	//-----------------------------------------------------------------
	/*!
		@brief  調整
		@param  none
		@retval none
	*/
	//-----------------------------------------------------------------
	protected override void AdjustContents()
	{
		if (mAnchor == null) return;

		Camera cameraref = mAnchor.uiCamera;
		if (cameraref == null) return;
		
		// The guard keeps the aspect division below away from a zero pixel height.
		if (BCR_Screen.fixHeight > 0.0f && cameraref.pixelHeight > 0.0f){
			int height		= (cameraref.targetTexture != null) ? cameraref.targetTexture.height : Screen.height;
			// Take a 1080x1920 screen with a fixed height of 1136 and a fixed aspect of 0.5625.
			// The scale is (1920 / 1136) * (0.5625 / 0.5625), about 1.69.
			float scale		= (height / BCR_Screen.fixHeight) * ((float)cameraref.pixelWidth / cameraref.pixelHeight) / BCR_Screen.fixAspect;

			transform.localScale = new Vector3(scale, scale, scale);
		}
	}
}
