/*
 * Builds an auto-advancing, horizontally scrolling banner carousel from server banner records.
 * Each record's data string is parsed as JSON and the banners are sorted by priority, highest
 * first; each becomes a panel paired with an indicator light. Setup must run before anything else:
 * it destroys the objects from any earlier call, builds new ones, wires their drag and press
 * events and centers page 0. Update moves to the next page when the configured interval has
 * elapsed, unless there are no banners or a drag or press is in progress. Timer, button, drag and
 * centering changes all reverse the old panel, play the new one, move the light and reset the
 * timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BCR;
using LitJson;

public class BCR_UIBannerSlide : MonoBehaviour
{
	public GameObject m_bannerPrefab = null;
	public GameObject m_lightPrefab = null;
	public GameObject m_sidePrefab = null;
	public UICenterOnChild m_center = null;
	public UIScrollView m_scrollview = null;
	public UIWrapContent m_wrap = null;
	public UIGrid m_lightGrid = null;
	public BCR_UIScrollGuideSide m_scrollGuide = null;

	/// <summary>
	/// LitJson fills these fields from each banner's data string; prio stays a string and is parsed
	/// as an integer only when sorting, so a non-numeric prio makes Setup throw.
	/// </summary>
	public class BannerJson
	{
		public string prio = string.Empty;
		public string asset = string.Empty;
		public string function = string.Empty;
		public string arg = string.Empty;
		public string arg2 = string.Empty;
	}

	private int		m_bannerCount = 0;
	/// <summary>
	/// Index of the centered banner into m_bannerList, m_panelBannerList and m_lightList, which are
	/// parallel lists with one entry per banner in sorted order.
	/// </summary>
	private int		m_nowBannerNo = 0;
	/// <summary>
	/// Seconds since the last page change; any page change, drag or press resets it to zero.
	/// </summary>
	private float	m_nowBannerTime = 0f;
	/// <summary>
	/// Set between drag start and drag end, and, with m_press_lock, pauses auto-advance in Update.
	/// </summary>
	private bool	m_drag_lock = false;
	private bool	m_press_lock = false;
	/// <summary>
	/// Replaced in Setup by the BANNER_SCROLL_TIME constant, so one second applies only until Setup
	/// runs.
	/// </summary>
	private float	ChangeBannerTime = 1.0f;
	/// <summary>
	/// When false, OnClickNext and OnClickPrev do nothing.
	/// </summary>
	private bool	m_enable_collider = true;
	private Vector3 m_drag_start_pos = Vector3.zero;
	private List<Transform>			m_bannerList = new List<Transform>();
	private List<UISprite>			m_lightList = new List<UISprite>();
	private List<BCR_UIPanelBanner> m_panelBannerList = new List<BCR_UIPanelBanner>();
	private List<BannerJson> m_bannerJsons = new List<BannerJson>();

	public void Setup(List<BCR.Network.Task.Banner> _datas)
	{
		m_bannerJsons.Clear();

		for (int i = 0; i < _datas.Count; i++)
		{
			BannerJson json = JsonMapper.ToObject<BannerJson>(_datas[i].data);
			m_bannerJsons.Add(json);
		}

		m_bannerJsons.Sort(SortBanner);

		m_nowBannerNo = 0;
		m_bannerCount = m_bannerJsons.Count;

		// Cleanup reads the lists still filled by the previous Setup, so they may be cleared only
		// after it runs.
		Cleanup();

		m_bannerList.Clear();
		m_panelBannerList.Clear();
		m_lightList.Clear();

		// With no banners no panels exist, and the zero count makes Update return early.
		if (m_bannerCount == 0)
		{
			m_sidePrefab.SetActive(false);
			return;
		}

		for (int i = 0; i < m_bannerCount; ++i)
		{
			CreateBannerPanel(m_bannerJsons[i], i);
			CreateBannerLight();

			// Only the first banner plays forward and shows its light; every other banner starts
			// reversed and unlit.
			if (i == 0)
			{
				m_panelBannerList[i].Play();
				m_lightList[i].enabled = true;
				continue;
			}

			m_panelBannerList[i].PlayReverse();
			m_lightList[i].enabled = false;
		}
		m_lightGrid.enabled = true;

		// UICenterOnChild reports each newly centered child to DragBanner, which keeps the index,
		// animations and lights in step with a scroll.
		m_center.onCenter = DragBanner;

		if (m_scrollview != null) 
		{
			m_scrollview.onDragFinished = null;
			m_scrollview.centerOnChild = null;
		}
				
		m_wrap.SortBasedOnScrollMovement();
		m_wrap.WrapContent();

		ChangeBannerTime = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat(BCR_Define_ConstValue.BANNER_SCROLL_TIME);

		SetPage(0);
	}

	public void SetEnableCollider(bool enable)
	{
		m_panelBannerList.ForEach(C=>
		{
			C.collider.enabled = enable;
		});
		m_enable_collider = enable;
	}

	// 降順
	private int SortBanner(BannerJson a, BannerJson b)
	{
		// Example: for prio "5" and "2", comparing a=5 with b=2 gives 2-5=-3, so the 5 banner
		// sorts first.
		return int.Parse(b.prio) - int.Parse(a.prio);
	}

	private void CreateBannerPanel(BannerJson json, int index)
	{
		GameObject banner = (GameObject)Instantiate(m_bannerPrefab);
		banner.transform.parent = m_center.gameObject.transform;
		// Banners are laid out one item width apart; with itemSize 200, index 3 starts at x=600.
		banner.transform.localPosition = new Vector3((float)m_wrap.itemSize * (float)index, 0f, 0f);
		banner.transform.localScale = Vector3.one;
		// DragBanner recovers the index by stripping "Banner" from this name, so the name format
		// must stay as it is.
		banner.name = "Banner" + index;
		m_bannerList.Add(banner.transform);

		UIEventTrigger trigger = banner.AddComponent<UIEventTrigger>();
		// EventDelegate binds these handlers by method name, so renaming the private handlers
		// below silently unbinds them.
		trigger.onDragStart = new List<EventDelegate>() { new EventDelegate(this, "OnDragStartItem") };
		trigger.onDragEnd = new List<EventDelegate>() { new EventDelegate(this, "OnDragEndItem") };
		trigger.onPress = new List<EventDelegate>() { new EventDelegate(this, "OnPress") };
		trigger.onRelease = new List<EventDelegate>() { new EventDelegate(this, "OnRelease") };

		BCR_UIPanelBanner uiBanner = banner.GetComponent<BCR_UIPanelBanner>();
		uiBanner.Setup(json);
		m_panelBannerList.Add(uiBanner);
	}

	private void CreateBannerLight()
	{
		GameObject lightbase = (GameObject)Instantiate(m_lightPrefab);
		lightbase.transform.parent = m_lightGrid.gameObject.transform;
		lightbase.transform.localPosition = Vector3.zero;
		lightbase.transform.localScale = Vector3.one;
		UISprite light = lightbase.transform.Find("Sprite").GetComponent<UISprite>();
		light.color = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetColor();
		m_lightList.Add(light);
	}

	private void Cleanup()
	{
		for (int i = 0; i < m_bannerList.Count; i++)
		{
			// Destroy takes effect only later in the frame, so unparenting first keeps the old
			// objects out of the parent's children while the new ones are laid out.
			m_bannerList[i].transform.parent = null;
			Destroy(m_bannerList[i].gameObject);
		}

		for (int i = 0; i < m_lightList.Count; i++)
		{
			// Each light sprite is the child "Sprite" of an instantiated light prefab, so its
			// parent is the object that gets detached and destroyed.
			m_lightList[i].transform.parent.parent = null;
			Destroy(m_lightList[i].transform.parent.gameObject);
		}
	}

	void Awake()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (m_bannerCount <= 0)
			return;

		if (m_drag_lock)
			return;
		if (m_press_lock)
			return;

		// Example: with an interval of 3 seconds, the page changes once the accumulated time
		// reaches 3, and SetPage puts the timer back to zero.
		m_nowBannerTime += Time.deltaTime;
		if (m_nowBannerTime >= ChangeBannerTime)
			SetPageNext();
	}

	private void DragBanner(GameObject _obj)
	{
		// Takes the index from the name given in CreateBannerPanel; the early return keeps a
		// re-centering on the current banner from replaying animations.
		int no = int.Parse(_obj.name.Replace("Banner", string.Empty));
		if (no == m_nowBannerNo)
			return;

		m_panelBannerList[m_nowBannerNo].PlayReverse();
		m_panelBannerList[no].Play();
		m_lightList[m_nowBannerNo].enabled = false;
		m_lightList[no].enabled = true;
		SetPage(no);
	}

	public void OnClickNext()
	{
		if (!m_enable_collider)
			return;
		SetPageNext();
		m_scrollGuide.PlayGuideRight();
	}

	public void OnClickPrev()
	{
		if (!m_enable_collider)
			return;
		SetPagePrev();
		m_scrollGuide.PlayGuideLeft();
	}

	private void SetPageNext()
	{
		int prevNo = m_nowBannerNo;
		m_nowBannerNo++;
		// Wraps forward: with three banners, index 2 moves to 0.
		if (m_nowBannerNo >= m_bannerCount)
		{
			m_nowBannerNo = 0;
		}

		m_panelBannerList[prevNo].PlayReverse();
		m_panelBannerList[m_nowBannerNo].Play();
		m_lightList[prevNo].enabled = false;
		m_lightList[m_nowBannerNo].enabled = true;
		SetPage();
	}

	private void SetPagePrev()
	{
		int prevNo = m_nowBannerNo;
		m_nowBannerNo--;
		// Wraps backward: with three banners, index 0 moves to 2.
		if (m_nowBannerNo < 0)
		{
			m_nowBannerNo = m_bannerCount - 1;
		}

		m_panelBannerList[prevNo].PlayReverse();
		m_panelBannerList[m_nowBannerNo].Play();
		m_lightList[prevNo].enabled = false;
		m_lightList[m_nowBannerNo].enabled = true;
		SetPage();
	}

	private void SetPage()
	{
		m_center.CenterOn(m_bannerList[m_nowBannerNo].transform);
		// Resetting the timer here gives every page change, automatic or manual, a full interval
		// before the next auto-advance.
		m_nowBannerTime = 0f;
	}

	private void SetPage(int _no)
	{
		if (m_nowBannerNo >= m_bannerCount)
		{
			_no = 0;
		}
		if (m_nowBannerNo < 0)
		{
			m_nowBannerNo = _no - 1;
		}
		m_nowBannerNo = _no;
		SetPage();
	}

	private void OnDragStartItem()
	{
		m_drag_lock = true;
		m_nowBannerTime = 0f;
		m_drag_start_pos = m_bannerList[m_nowBannerNo].transform.position;
	}

	private void OnDragEndItem()
	{
		m_drag_lock = false;
		m_nowBannerTime = 0f;
		Vector3 drag_end_pos = m_bannerList[m_nowBannerNo].transform.position;
		// A leftward move of the current banner (start x greater than end x) advances; a rightward
		// move goes back; no horizontal movement changes nothing.
		if (m_drag_start_pos.x > drag_end_pos.x)
		{
			SetPageNext();
		}
		else if (drag_end_pos.x > m_drag_start_pos.x)
		{
			SetPagePrev();
		}
	}

	private void OnPress()
	{
		// Holding a banner pauses auto-advance until OnRelease clears the lock.
		m_press_lock = true;
		m_nowBannerTime = 0f;
	}

	private void OnRelease()
	{
		m_press_lock = false;
		m_nowBannerTime = 0f;
	}
}
