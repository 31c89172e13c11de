/*
 * Holds a serialized banner reference; its Setup, Start and Update bodies are empty.
 */
using UnityEngine;

	///<summary>
	///シングルプレイー画面
	/// </summary>
public class BCR_UIBattleModeSingle : MonoBehaviour
{
	[SerializeField]
	BCR_UIPanelBattleBannerButton	m_banner				=	null;
	
	public void Setup(BCF_OutGame_Battle _battle)
    {
	}
	
	
	void Start()
    {
    }
	
	void Update()
	{
	}
	
}
