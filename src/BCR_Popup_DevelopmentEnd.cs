/*
 * Announces a new loadout: Setup fills the title, body and icon and plays a sound, and Update lets
 * one mouse release skip the reveal animation to its end.
 */
using UnityEngine;
using OBMEREX.Audio;

public class BCR_Popup_DevelopmentEnd : MonoBehaviour
{
	#region 定数

	private const string	NEW_LOADOUT				= "BCF_NEWLOADOUTPlay_anim";
	
	#endregion
	#region 定義

	[System.Serializable]
	private struct NewLoadout
	{
		public GameObject	root;
		public  Animation	anime;
	}

	#endregion
	#region メンバ変数

	[SerializeField]
	private NewLoadout			m_newLoadout;
	
	[SerializeField]
	private BCR_Popup_WindowS	m_windowS;

	[SerializeField]
	private OBMEREX_UILabel			m_labelBody;

	[SerializeField]
	private BCR_UIRequestImage	m_imageLoadout;
	
	/// <summary>
	/// スキップ可能か
	/// </summary>
	private bool				m_isSkip	= true;
	
	#endregion

	#region メンバ関数

	public void Setup(string _title, string _body, BCR_List_Loadout _loadout)
	{
		m_isSkip = true;
		
		m_windowS.SetupTitle(_title);
		m_labelBody.text = _body;

		m_imageLoadout.Request(_loadout.asset_icon_atlas, _loadout.asset_icon);

		OBMEREX_AudioManager.Play("sys_dev_loadout");

	}
	void Update()
	{
		if (!m_isSkip)
		{
			return;
		}
		// Setting the clip time to its length jumps to the final frame; clearing m_isSkip then
		// blocks further skips until Setup resets it.
		if (m_newLoadout.anime.IsPlaying(NEW_LOADOUT) && Input.GetMouseButtonUp(0))
		{
			m_newLoadout.anime[NEW_LOADOUT].time	= m_newLoadout.anime[NEW_LOADOUT].clip.length;
			m_isSkip								= false;
		}
	}
	#endregion
}
