/*
 * Resizes a clipping UIPanel's clip region for the screen's aspect and device offset, so the
 * panel's top edge stays fixed while the region grows downward. Initialize caches the panel and
 * its UIRoot, and Adjust does nothing until both are found or when clipping is off.
 */
using UnityEngine;

[AddComponentMenu("BCR/UI/PanelAdjust")]
[ExecuteInEditMode]
public class BCR_UIPanelAdjust : BCR_UIAdjustBase {

	[SerializeField]
	private Vector2 m_ClipCenter;

	[SerializeField]
	private Vector2 m_ClipSize;

	// private

	private UIRoot	mRoot;
	private UIPanel mPanel;

	protected override void Initialize()
	{
		mPanel = GetComponent<UIPanel>();
		mRoot = NGUITools.FindInParents<UIRoot>(transform);
	}

	protected override void Adjust()
	{
		if(mPanel == null || mRoot == null)
		{
			return;
		}

		// 非クリッピング領域の場合は処理しない
		if(mPanel.clipping == UIDrawCall.Clipping.None)
		{
			return;
		}

		float currentAspect	= BCR_Screen.currentAspect;
		float fixAspect		= BCR_Screen.fixAspect;

		// フィックスアスペクトより 小さい = 画面の方が縦に大きい場合 ( マージン有りの場合 )
		if(currentAspect < fixAspect)
		{
			// 幅基準の場合
			// 画面の高さ = 基本アスペクトの高さ * (アスペクト比 / 現在のアスペクト比) 
			// 余白の高さ = 画面の高さ - 基本アスペクトの高さ
			float fixHeight		= BCR_Screen.fixHeight * (fixAspect / currentAspect);
			float marginPixcel 	= fixHeight - BCR_Screen.fixHeight;

			AdjustClipingSize(marginPixcel);
		}
		else
		{
			// ステータスバーや方机ノッチ対応
			// 高さ基準の場合
			AdjustClipingSize(0);
		}
	}

	// PanelClip領域を再サイズ
	private void AdjustClipingSize(float pixcel)
	{
		// Moving the center down by half of the added height keeps the top edge in place. With
		// size.y 600, center.y 0, margin 200 and offset 0, the height is 800 and the center is
		// -100, so the top edge stays at 300.
		float height = m_ClipSize.y + pixcel + BCR_Screen.devicePixelOffsetHeight;

		float offsetY = m_ClipCenter.y - ((height - m_ClipSize.y) / 2);

		Vector4 clipRange = new Vector4(m_ClipCenter.x, offsetY, m_ClipSize.x, height);
		mPanel.baseClipRegion = clipRange;
	}

}
