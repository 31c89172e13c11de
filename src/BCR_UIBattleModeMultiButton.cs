/*
 * Builds a list of banner buttons from prefab copies and keeps a background sprite sized to them.
 * Setup and SetupMB clone the regular banner and add 156 to a running height. SetupL clones the
 * large banner, adds 380 and records that a large banner now exists. CheckCreateBannerL adds 60
 * only while no large banner exists. Each created button is appended to a list that GetBanner
 * indexes in creation order, and SetActive zeroes the running height so the next Setup call starts
 * the sum again.
 */
using UnityEngine;
using System.Collections.Generic;

public class BCR_UIBattleModeMultiButton : MonoBehaviour
{
    [SerializeField]
	Transform		m_root			= null;
	[SerializeField]
	UILabel			m_ticketTimeLabel	= null;
	[SerializeField]
	UILabel 		m_ticketNumLabel	= null;
	[SerializeField]
	UISprite		m_backGround	= null;
	[SerializeField]
	GameObject		m_banner		= null;
	[SerializeField]
	GameObject		m_bannerL		= null;
	[SerializeField]
	Transform		m_parentBanner	= null;
	
	[System.NonSerialized]
	public string	ticketText;
	
	/// <summary>
	/// Running background height, written to the sprite by each Setup variant; for example Setup,
	/// Setup, SetupL gives 156 + 156 + 380 = 692.
	/// </summary>
	private int		m_heightBG      = 0;
	private List<BCR_UIPanelBattleBannerButton> m_bannerButtonList
					= new List<BCR_UIPanelBattleBannerButton>();
	private bool	m_isCreateL		= false;
	
	public BCR_UIPanelBattleBannerButton GetBanner(int index)
	{
		return m_bannerButtonList[index];
	}
	
    public void SetActive(bool _active)
    {
        m_root.gameObject.SetActive(_active);
		// Only the counter is reset; the sprite height and the banner list are left as they are.
		m_heightBG	= 0;
    }
	
	public void SetPositionY(float _add)
	{
		// Subtracts _add from the local y, so a positive value moves this object down.
		this.transform.SetLocalPositionY(this.transform.localPosition.y - _add);
	}
	
	public void CheckCreateBannerL()
	{
		if(!m_isCreateL)
		{
			// The extra 60 is added only while no large banner has been created; after SetupL this
			// call does nothing.
			m_heightBG	+= 60;
		}
	}
    /// <summary>
    /// 複数エントリー出来るバナー表示
    /// </summary>
	public void Setup(BCF_OutGame_Battle _battle, BCF_OutGame_Battle.EventInfo _info)
    {
		//バナー生成
		var banner		= (GameObject)Instantiate(m_banner);
		banner.gameObject.SetActive(true);
		banner.transform.parent				= m_parentBanner;
		banner.transform.SetLocalScale(1,1,1);
		// Every banner is put at the same local position; nothing here offsets successive banners.
		banner.transform.SetLocalPosition(318,0,0);
		//情報セット(ステージIDはシングルプレイ専用)
		var button						= banner.GetComponent<BCR_UIPanelBattleBannerButton>();
			// -1 is passed in place of a stage ID; only SetupMB passes a real one.
			button.Setup(_battle, _info,-1);
		m_bannerButtonList.Add(button);
		
		m_heightBG		+= 156;
		m_backGround.height = m_heightBG;
		
	}
    /// <summary>
    /// 複数エントリー出来ないバナー表示
    /// </summary>
	public void SetupL(BCF_OutGame_Battle _battle, BCF_OutGame_Battle.EventInfo _info)
    {
		//バナー生成
		var banner		= (GameObject)Instantiate(m_bannerL);
		banner.gameObject.SetActive(true);
		banner.transform.parent				= m_parentBanner;
		banner.transform.SetLocalScale(1,1,1);
		banner.transform.SetLocalPosition(318,0,0);
		// Named by the list count before the add, which is the index GetBanner later uses for this
		// button.
		banner.name			= m_bannerButtonList.Count.ToString();
		//情報セット(ステージIDはシングルプレイ専用)
		var button						= banner.GetComponent<BCR_UIPanelBattleBannerButton>();
			button.Setup(_battle, _info,-1);
		m_bannerButtonList.Add(button);
		
		m_heightBG		+= 380;
		m_backGround.height = m_heightBG;
		m_isCreateL			= true;
		
	}
    /// <summary>
    /// シングルプレイ
    /// </summary>
	public void SetupMB(BCF_OutGame_Battle _battle, BCF_OutGame_Battle.EventInfo _info, int _stageID)
    {
		//バナー生成
		var banner		= (GameObject)Instantiate(m_banner);
		banner.gameObject.SetActive(true);
		banner.transform.parent				= m_parentBanner;
		banner.transform.SetLocalScale(1,1,1);
		banner.transform.SetLocalPosition(318,0,0);
		//情報セット
		var button						= banner.GetComponent<BCR_UIPanelBattleBannerButton>();
			button.Setup(_battle, _info,_stageID);
		m_bannerButtonList.Add(button);
		m_heightBG		+= 156;
		m_backGround.height = m_heightBG;
	}
	
	void Start()
    {
    }
	
	void Update()
	{
	}
}
