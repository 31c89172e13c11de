/*
 * Small gacha banner that adds nothing to the shared Setup.
 */
using UnityEngine;
using BCR.Network.Task;

public class BCR_UIPanelGachaButtonS : BCR_UIPanelGachaButtonBase 
{
    
	//データをセットアップ
	public void SetupS(GachaInfo in_gacha,GachaInfo in_gachaMulti)
	{
        base.Setup(in_gacha, in_gachaMulti);
    }
}
