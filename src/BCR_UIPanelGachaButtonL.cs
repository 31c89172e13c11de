/*
 * Large gacha banner: runs the shared Setup, then requests two textures named by the assets value,
 * one of them with "B" appended.
 */
using UnityEngine;
using BCR.Network.Task;

public class BCR_UIPanelGachaButtonL : BCR_UIPanelGachaButtonBase
{
    //	アセットの機種依存用の名称
    private const string DoubleSize = "B";

    //	UIRequest
    //	ガチャ情報
    [SerializeField]
	private BCR_UIRequestImage m_imageTop = null;
    [SerializeField]
    private BCR_UIRequestImage m_imageBottom = null;
	
	//データをセットアップ
	public void SetupL(GachaInfo in_gacha, GachaInfo in_gachaMulti)
	{
		base.Setup( in_gacha, in_gachaMulti);
        
        m_imageTop.RequestTexture(m_gachaJson._assets);
        // Example: an _assets value of X requests texture X on top and XB on the bottom.
        m_imageBottom.RequestTexture(m_gachaJson._assets + DoubleSize);
	}
}
