/*
 * Sets the widget's width to the screen width, measured in reference-resolution units instead of
 * pixels.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("BCR/UI/SpriteScreenWidth")]
public class BCR_UISpriteScreenWidth : BCR_UIAdjustBase 
{
	[SerializeField] private bool m_DisableScale = false;

	private UIWidget mSprite;


	protected override void Initialize() 
	{
		mSprite = GetComponent<UIWidget>();
	}


	protected override void Adjust() 
	{
		if (mSprite == null) return;

		float scale = 1.0f;

		if (m_DisableScale == false) {
			float scaleX = (float)Screen.width / BCR_Screen.fixWidth;
			float scaleY = (float)Screen.height / BCR_Screen.fixHeight;
			// For example, with a 1280x720 reference on a 2560x1080 screen, scaleX 2 and scaleY
			// 1.5 give scale 1.5, and the width becomes 1706.
			scale = Mathf.Min(scaleX , scaleY);
		}		


		mSprite.width = (int)(Screen.width / scale) ;

	}



}
