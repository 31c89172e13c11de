/*
 * Medium gacha banner: runs the shared Setup, then requests one texture named by the assets value.
 */
using UnityEngine;
using BCR.Network.Task;

public class BCR_UIPanelGachaButtonM : BCR_UIPanelGachaButtonBase 
{
	
	//	UIRequest
	//	ガチャ情報
	[SerializeField]
	private BCR_UIRequestImage m_image = null;
	
	
	//データをセットアップ
	public void SetupM(GachaInfo in_gacha, GachaInfo in_gachaMulti)
	{
		base.Setup( in_gacha, in_gachaMulti);

		m_image.RequestTexture(m_gachaJson._assets);
	}
}
