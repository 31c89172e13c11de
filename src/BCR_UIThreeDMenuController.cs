/*
 * Runs a rotating carousel of menu objects spaced evenly around a circle. There is one object per
 * data entry, or a capped number that recycles the data. Initialize builds the list from pooled or
 * newly instantiated prefabs, gives each object an angle slot and records its resting position.
 * Drags through the UICamera callbacks, and calls to Next or Back, push target angles to every
 * menu. While MenuState is Auto, Update waits for every menu to stop rotating, then AdjustMenu
 * snaps them to their slots. LateUpdate restacks draw depth by z each frame, and AllPool parks the
 * objects for reuse before Clear resets the state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BCR_UIThreeDMenuController : MonoBehaviour
{
	/// <summary>
	/// Only OnEndFadeEvent sets Idle, and dragging, Next and Back all require Idle, so input is
	/// blocked until a fade has finished.
	/// </summary>
	public enum State
	{
		Ready,
		Idle,
		FadeIn,
		FadeOut
	}

	/// <summary>
	/// Init lasts from Initialize until SetIdle runs 0.2 seconds later; Drag covers a drag in
	/// progress; Auto covers an animated rotation, after which Update returns the state to Idle.
	/// </summary>
	public enum MenuState
	{
		Ready, 
		Init,
		Idle,
		Drag,
		Auto
	}

	public delegate void OnCenterMenu (BCR_UIThreeDMenu menu, int menuIndex, int dataIndex);

	public delegate void OnEndFade ();

	public delegate void OnBeginMoveMenu ();

	[SerializeField] private GameObject m_menuObj;
	[SerializeField] private Transform m_pool;
	[SerializeField] private TweenAlpha m_tweenAlpha;

	/// <summary>
	/// Zero means no cap. A value below the data count creates only that many objects, and
	/// OnCenterBack then feeds new data into them as they rotate.
	/// </summary>
	[SerializeField, Range (0f, 20f)] private int
		m_maxCount;

	[SerializeField] private int
		m_scaleAngle = 130;

	[SerializeField] private float
		m_dragTime = 0.15f;

	/// <summary>
	/// Degrees of rotation per pixel of horizontal drag; a 10 pixel move at 0.3 turns every menu by
	/// 3 degrees.
	/// </summary>
	[SerializeField] private float
		m_dragForce = 0.3f;

	[SerializeField] private float
		m_rorateSpeed = 180f; //旋轉速度

	/// <summary>
	/// Depth given to the frontmost menu; each menu further back gets 5 less.
	/// </summary>
	[SerializeField] private int
		m_frontDepth = 100;

	[SerializeField] private float
		m_minHeight = 36f;

	[SerializeField] private float
		m_maxHeight = 420f;

	public GameObject m_armourPrefab;
	public GameObject m_loadoutPrefab;
	public GameObject m_itemPrefab;
	public GameObject m_characerPrefab;
	
	private State m_state;
	private MenuState m_menuState;
	private List<BCR_UIThreeDMenu> m_menuList;
	/// <summary>
	/// Separate copy of m_menuList that is re-sorted each LateUpdate, so m_menuList keeps the fixed
	/// order that the index arithmetic depends on.
	/// </summary>
	private List<BCR_UIThreeDMenu> m_menuDepthList;
	/// <summary>
	/// World positions recorded per slot during InitializeMenuList; AdjustMenu puts menus back on
	/// these exact spots.
	/// </summary>
	private List<Vector3> m_defaultPosition;
	/// <summary>
	/// Index into m_menuList of the menu treated as the front one.
	/// </summary>
	private int m_centerIndex;
	private int m_menuCount = 3;

	private float m_dragStartTime;

	private float m_angleInterval;

	//轉出來的主選單
	private BCR_UIThreeDMenu m_mainMenu;

	/// <summary>
	/// Set by Next and Back, which update m_centerIndex themselves, so that OnCenter does not
	/// overwrite it while their rotation runs.
	/// </summary>
	private bool m_arrow;

	/// <summary>
	/// True when fewer menu objects exist than data entries.
	/// </summary>
	private bool m_isMax;

	/// <summary>
	/// Inactive menu objects kept for reuse by CreateMenu.
	/// </summary>
	private List<GameObject> m_pools;

	private List<BCR_UIThreeDMenuData> m_menuData;

	public OnCenterMenu onCenterMenu;
	public OnEndFade onEndFade;
	public BCR_UIThreeDMenu.OnEndAnim onEndAnim;
	public OnBeginMoveMenu onBeginMoveMenu;

	private bool m_disable = false;

	public List<BCR_UIThreeDMenu> GetMenuList ()
	{
		return m_menuList;
	}

	public BCR_UIThreeDMenu GetMenu (int _id)
	{
		if (m_menuList.IsNullOrEmpty ()) {
			return null;
		}
		
		// Returns the first menu whose ID matches, or null when there is none.
		return m_menuList.FirstOrDefault (c => c.GetID () == _id);
	}

	public int GetCenterIndex ()
	{
		return m_centerIndex;
	}

	public bool IsMenuDrag ()
	{
		return m_menuState == MenuState.Drag;
	}

	public bool IsMenuAuto ()
	{
		return m_menuState == MenuState.Auto;
	}

	public bool IsMenuIdle ()
	{
		return m_menuState == MenuState.Idle;
	}

	public bool IsDisable ()
	{
		return m_disable;
	}

	public bool IsReady ()
	{
		return m_state == State.Ready;
	}

	public bool IsIdle ()
	{
		return m_state == State.Idle;
	}

	public bool IsFade ()
	{
		return m_state == State.FadeIn || m_state == State.FadeOut;
	}

	public void Enable ()
	{
		m_disable = false;
	}

	public void Disable ()
	{
		m_disable = true;
	}

	void Awake ()
	{
		BCR_OutGameManager.Instance.NotifyThreeDMenu (this);
	}

	void Start ()
	{
		SetDragFunction (); 
	}

	public void SetDragFunction ()
	{
		// These are plain assignments to global NGUI hooks, so they replace any handlers set
		// elsewhere; calling this again takes the hooks back.
		UICamera.onDragStart = OnDragStart;
		UICamera.onDragEnd = OnDragEnd;
		UICamera.onDrag = OnDrag; 
	}

	void Update ()
	{
		switch (m_state) {
			case State.Ready:
				break;
			
			case State.Idle:
				break;
			
			case State.FadeIn:
				break;
			
			case State.FadeOut:
				break;
		}

		switch (m_menuState) {
			case MenuState.Init:
				break;
			
			case MenuState.Idle:
				break;
			
			case MenuState.Drag:
				break;
		
			case MenuState.Auto:
				// The snap waits until no menu reports IsRotate, so positions are not overwritten
				// mid-animation.
				if (IsPlayingMenuAnimation () == false) {		
					AdjustMenu ();
					m_menuState = MenuState.Idle;
					m_arrow = false;
				}
				break;
		}
	}

	void LateUpdate ()
	{
		if (m_menuDepthList.IsNullOrEmpty () == false) {
			int depth = m_frontDepth;
			// Ascending z puts the smallest z first, giving it m_frontDepth; for z values -10, 0
			// and 10 the depths are 100, 95 and 90.
			m_menuDepthList.Sort ((x, y) => x.GetPositionZ ().CompareTo (y.GetPositionZ ()));

			foreach (var menu in m_menuDepthList) {
				menu.SetDepth (depth);
				depth -= 5;
			}
		}
	}

	/// <summary>
	/// Returns the menu whose angle lies closest to 0 in either direction; an angle of 350 counts
	/// as 10.
	/// </summary>
	BCR_UIThreeDMenu NearCenter ()
	{
		BCR_UIThreeDMenu temp = null;
		float angle = float.MaxValue;
		foreach (var menu in m_menuList) {
			float curAngle = menu.GetAngle ();
			float curAngle2 = 360f - curAngle;

			if (angle > curAngle) {
				angle = curAngle;
				temp = menu;
			}

			if (angle > curAngle2) {
				angle = curAngle2;
				temp = menu;
			}
		}

		return temp;
	}

	//開始
	void OnDragStart (GameObject go)
	{		
		if (IsDisable ()) {
			return;
		}

		if (IsIdle () == false) {
			return;
		}

		if (IsMenuIdle () == false) {
			return;
		}

		// Drags that begin on other UI elements, or while a popup is open, do not rotate the
		// carousel.
		if (UICamera.currentTouch.isOverUI) {
			return;
		}

		if (BCR_PopupManager.Instance.IsOpen ()) {
			return;
		}
		
		m_menuState = MenuState.Drag;

		foreach (var menu in m_menuList) {
			menu.BeginDrag ();
			menu.SetRotateSpeed (m_rorateSpeed);
			menu.SetScaleAngle (m_scaleAngle);
		}
		
		m_dragStartTime = Time.realtimeSinceStartup;
		
		if (onBeginMoveMenu != null) {
			onBeginMoveMenu ();
		}
	}

	//結束 
	void OnDragEnd (GameObject go)
	{
		if (IsDisable ()) {
			return;
		}

		if (IsMenuDrag () == false) {
			return;
		}
		
		m_menuState = MenuState.Idle;

		foreach (var menu in m_menuList) {
			menu.EndDrag ();
		}

		// Only the sign of the total drag matters, so any drag moves exactly one step; a zero drag
		// takes the else branch.
		float drag = UICamera.currentTouch.totalDelta.x;

		if (drag > 0f) {
			// The neighbour after the centre, wrapping to 0 past the end, is turned to the front
			// by subtracting its current angle.
			int arrow = m_centerIndex + 1;
			if (arrow > m_menuList.Count - 1) {
				arrow = 0;
			}
			
			BCR_UIThreeDMenu menu = m_menuList [arrow];
			float angle = menu.GetAngle ();
			SubTargetAngle (angle);
		} else {
			int arrow = m_centerIndex - 1;
			if (arrow < 0) {
				arrow = m_menuList.Count - 1;
			}
			
			BCR_UIThreeDMenu menu = m_menuList [arrow];
			float angle = menu.GetAngle ();
			// The previous neighbour is turned forward by its remaining distance to 360.
			angle = 360f - angle;
			AddTargetAngle (angle);
		}

		m_menuState = MenuState.Auto;
	}

	void OnStationary ()
	{
		//最靠近中心的物件
		BCR_UIThreeDMenu menu = NearCenter ();
		float angle = menu.GetAngle ();
			
		// The nearest menu turns back to 0 the short way: 40 subtracts 40, while 300 adds 60.
		if (angle >= 0f && angle < 180f) {
			SubTargetAngle (angle);
		} else {
			angle = 360f - angle;
			AddTargetAngle (angle);
		}
	}

	//移動
	void OnDrag (GameObject go, Vector2 delta)
	{
		if (IsDisable ()) {
			return;
		}

		if (IsMenuDrag () == false) {
			return;
		}

		// Positive horizontal movement subtracts angle from every menu and negative movement adds
		// it, so all menus keep the same spacing.
		float angle = delta.x * m_dragForce;

		foreach (var menu in m_menuList) {
			if (angle > 0f) {
				menu.SubTargetAngle (angle);
			} else {
				menu.AddTargetAngle (-angle);
			}
		}
	}
	
	public void FadeIn ()
	{
		if (m_state == State.FadeIn) {
			return;
		}
		
		// Without a tween the state is left as it was.
		if (m_tweenAlpha != null) {
			m_state = State.FadeIn;
			m_tweenAlpha.PlayForward ();
		}
	}

	public void FadeOut ()
	{
		if (m_state == State.FadeOut) {
			return;
		}
		
		if (m_tweenAlpha != null) {
			m_state = State.FadeOut;
			m_tweenAlpha.PlayReverse ();
		}
	}

	public bool IsPlayingFadeAnimation ()
	{
		return m_tweenAlpha != null ? m_tweenAlpha.enabled : false;
	}

	/// <summary>
	/// Rebuilds the carousel from _data. A negative centre index becomes 0, and with a single entry
	/// the carousel stays disabled, so drags are ignored.
	/// </summary>
	public void Initialize (Transform _target, List<BCR_UIThreeDMenuData> _data, int _centerIndex)
	{		
		m_menuState = MenuState.Init;

		if (m_menuList.IsNullOrEmpty () == false) {
			m_menuList.Clear ();
		}
		
		if (m_defaultPosition.IsNullOrEmpty () == false) {
			m_defaultPosition.Clear ();
		}

		if (_centerIndex < 0) {
			_centerIndex = 0;
		}

		m_menuData = _data;
		CreateMenuList (_centerIndex);



		// Unity's bool conversion drops destroyed entries while copying the list for depth
		// sorting.
		m_menuDepthList = m_menuList.Where (c => c).ToList ();

		InitializeMenuList (_target, _centerIndex);

		if (onCenterMenu != null) {
			// The first list entry reports as the centre, with _centerIndex as its data index.
			onCenterMenu (m_menuList [0], 0, _centerIndex);
		}

		if (m_menuData.Count > 1) {
			Invoke ("SetIdle", 0.2f);
		} else {
			Disable ();
		}
	}

	private void CreateMenuList (int _centerIndex)
	{
		m_menuList = new List<BCR_UIThreeDMenu> ();
		
		//製造物件
		if (m_maxCount == 0 || m_maxCount >= m_menuData.Count) {
			m_isMax = false;
			m_menuCount = m_menuData.Count;

			for (var i = 0; i < m_menuCount; i++) {
				int index = _centerIndex + i;
				
				if (index >= m_menuCount) {
					index -= m_menuCount;
				}
				
				BCR_UIThreeDMenu temp = CreateMenu (m_menuData [index]);
				m_menuList.Add (temp);
			}
		} else {
			m_isMax = true;
			m_menuCount = m_maxCount;
			
			for (var i = 0; i < m_menuCount; i++) {
				BCR_UIThreeDMenu temp = CreateMenu (m_menuData [i]);
				m_menuList.Add (temp);
			}
		}
	}

	/// <summary>
	/// Places menu i at angle i * 360 / count; four menus get 0, 90, 180 and 270 degrees.
	/// </summary>
	private void InitializeMenuList (Transform _target, int _centerIndex)
	{
		//先折記比例位置
		m_defaultPosition = new List<Vector3> ();
		
		//順序
		int index = 0;
		//加法
		int add = 0;
		//減法
		int sub = 0;
		
		//角度間隔
		
		m_angleInterval = 360f / m_menuCount;

		foreach (var menu in m_menuList) {
			
			float angle = index * m_angleInterval;
			
			//分配資料格式
			
			#region :Main
			if (m_isMax == false) {
				int arrow = _centerIndex + index;
				if (arrow >= m_menuCount) {
					arrow -= m_menuCount;
				}
				
				menu.Initialize (m_menuData [arrow], _target, angle, arrow, m_minHeight, m_maxHeight);
			} else {
				// In capped mode, slots up to 180 degrees take data counting forward from the
				// centre, and the rest take data counting back from it. With 10 entries, cap 5 and
				// centre 3, the slots at 0, 72, 144, 216 and 288 degrees get data 3, 4, 5, 1 and
				// 2; with centre 0 they get 0, 1, 2, 8 and 9.
				if (angle <= 180f) {

					if (_centerIndex != 0) {

						int arrow = _centerIndex + index;
						if (arrow >= m_menuData.Count) {
							arrow -= m_menuData.Count;
						}
						
						menu.Initialize (m_menuData [arrow], _target, angle, arrow, m_minHeight, m_maxHeight);
					} else {
						
						menu.Initialize (m_menuData [index], _target, angle, index, m_minHeight, m_maxHeight);
					}

					add++;

				} else {
					
					int arrow = m_menuCount - add;
					
					int arrow2 = m_menuData.Count - arrow + sub;
					
					if (_centerIndex != 0) {
						
						arrow2 = _centerIndex - arrow + sub;
						
						if (arrow2 < 0) {
							arrow2 = m_menuData.Count + arrow2;
						}
					}	
					
					menu.Initialize (m_menuData [arrow2], _target, angle, arrow2, m_minHeight, m_maxHeight);
					
					sub++;
					
				}
				
			}
			
			#endregion
			
			menu.onEndAnim = OnEndAnim;
			menu.onCenter = OnCenter;
			menu.onCenterBack = OnCenterBack;
			
			index++;
			
			// The position is read right after menu.Initialize, so slot index and stored position
			// line up.
			m_defaultPosition.Add (menu.transform.position);
		}
	}

	void SetIdle ()
	{
		m_menuState = MenuState.Idle;
	}

	//向下一個類型 順時針
	public void Next ()
	{
		if (IsIdle () == false) {
			return;
		} 

		if (IsMenuIdle () == false) {
			return;
		}

		if (IsPlayingMenuAnimation ()) {
			return;
		}
		
		m_arrow = true;
		m_menuState = MenuState.Auto;

		// Next moves the centre index back one, wrapping to the last entry, and rotates every menu
		// forward by one interval; Back does the reverse.
		m_centerIndex--;
		if (m_centerIndex < 0) {
			m_centerIndex = m_menuList.Count - 1;
		}
		
		AddTargetAngle (m_angleInterval);
		
		if (onBeginMoveMenu != null) {
			onBeginMoveMenu ();
		}
	}

	//向上一個類型 逆時針
	public void Back ()
	{
		if (IsIdle () == false) {
			return;
		}

		if (IsMenuIdle () == false) {
			return;
		}

		if (IsPlayingMenuAnimation ()) {
			return;
		}

		m_arrow = true;
		m_menuState = MenuState.Auto;

		m_centerIndex++;
		if (m_centerIndex >= m_menuList.Count) {
			m_centerIndex = 0;
		}
		
		SubTargetAngle (m_angleInterval);
		
		if (onBeginMoveMenu != null) {
			onBeginMoveMenu ();
		}
	}
	
	public void SetProgressBar (int _id, float _value)
	{
		BCR_UIThreeDMenu menu = GetMenu (_id);
		if (menu != null) {
			// The bar is shown before its value is set.
			menu.SetActiveProgressBar (true);
			menu.ProgressBar (_value);
		}
	}

	public void SetActiveProgressBar (int _id, bool _active)
	{
		BCR_UIThreeDMenu menu = GetMenu (_id);
		if (menu != null) {
			menu.SetActiveProgressBar (_active);
		}
	}

	public void PlayProgressBarTweenAplha (int _id, bool _forward)
	{
		BCR_UIThreeDMenu menu = GetMenu (_id);
		if (menu != null) {
			menu.PlayProgressBarTweenAplha (_forward);
		}
	}

	public void SetAlphaMenu (int _id, float _alpha)
	{
		BCR_UIThreeDMenu menu = GetMenu (_id);
		if (menu != null) {
			menu.SetAlpha (_alpha);
		}
	}
	
	private void AddTargetAngle (float _addAngle)
	{
		foreach (var menu in m_menuList) {
			menu.SetRotateSpeed (m_rorateSpeed);
			menu.SetScaleAngle (m_scaleAngle);
			menu.AddTargetAngle (_addAngle);
		}
	}

	private void SubTargetAngle (float _subAngle)
	{
		foreach (var menu in m_menuList) {
			menu.SetRotateSpeed (m_rorateSpeed);
			menu.SetScaleAngle (m_scaleAngle);
			menu.SubTargetAngle (_subAngle);
		}
	}

	public bool IsPlayingMenuAnimation ()
	{
		if (m_menuList.IsNullOrEmpty ()) {
			return false;
		}
		
		foreach (var menu in m_menuList) {
			if (menu.IsRotate ()) {
				return true;
			}
		}
		
		return false;
	}

	public void SetActiveMenu (bool _active)
	{
		m_menuObj.SetActive (_active);	
	}

	public void OnEndFadeEvent ()
	{
		m_state = State.Idle;

		if (onEndFade != null) {
			onEndFade ();
		}
	}

	/// <summary>
	/// Snaps every menu to slot (i - m_centerIndex) wrapped by count. With 4 menus and centre 2,
	/// menus 0 to 3 get slots 2, 3, 0 and 1, which clears any leftover angle drift.
	/// </summary>
	public void AdjustMenu ()
	{
		for (int i = 0; i < m_menuList.Count; i++) {
			int index = 0;
			
			//根据对比参照点 转换到可视图上
			if (m_centerIndex <= i) {
				index = i - m_centerIndex;
			} else {
				index = (m_menuList.Count - m_centerIndex) + i;
			}

			index = Mathf.Clamp (index, 0, m_menuCount - 1);
			
			m_menuList [i].SetAngle (index * m_angleInterval);
			m_menuList [i].SetPosition (m_defaultPosition [index]);
		}
	}

	private void OnEndAnim (BCR_UIThreeDMenu _menu)
	{
		if (onEndAnim != null) {
			// The centre menu is forwarded, not the menu that raised the event.
			onEndAnim (m_menuList [m_centerIndex]);
		}
	}

	private void OnCenter (BCR_UIThreeDMenu _menu, bool _isDrag)
	{
		//置中
		int menuIndex = m_menuList.IndexOf (_menu);

		// During a drag or a snap, the menu that reaches the front becomes the centre.
		if (!m_arrow) {
			m_centerIndex = menuIndex;
		}

		if (onCenterMenu != null) {
			onCenterMenu (_menu, m_centerIndex, _menu.GetIndex ());
		}
	}

	/// <summary>
	/// Only in capped mode, a menu passing behind takes the data next to its neighbour's, so the
	/// data keeps scrolling through fewer objects. With 10 entries and a neighbour showing 0, a
	/// left-to-right pass loads entry 9.
	/// </summary>
	private void OnCenterBack (BCR_UIThreeDMenu _menu, bool _isLeftToRight)
	{
		if (m_isMax) {
			int menuIndex = m_menuList.IndexOf (_menu);
			
			if (_isLeftToRight) {
				int index = menuIndex + 1;
				
				
				if (index >= m_menuList.Count) {
					index = 0;
				}
				
				BCR_UIThreeDMenu temp = m_menuList.ElementAt (index);
				
				int dataIndex = temp.GetIndex ();
				
				int up = dataIndex - 1;
				
				if (up < 0) {
					up = m_menuData.Count - 1;
				} 
				
				
				_menu.SetupTarget (m_menuData [up], up);
			} else {
				int index = menuIndex - 1;
				
				
				if (index < 0) {
					index = m_menuList.Count - 1;
				}
				
				BCR_UIThreeDMenu temp = m_menuList.ElementAt (index);
				
				int dataIndex = temp.GetIndex ();
				
				int up = dataIndex + 1;
				
				if (up >= m_menuData.Count) {
					up = 0;
				}
				
				_menu.SetupTarget (m_menuData [up], up);
				
			}
			
		}
	}

	/// <summary>
	/// A pooled object of the same category is reused, otherwise the matching prefab is
	/// instantiated. Either way the object is parented under m_menuObj with its local position and
	/// scale reset.
	/// </summary>
	private BCR_UIThreeDMenu CreateMenu (BCR_UIThreeDMenuData _data)
	{
		//先從物件池搜尋
		GameObject menu = GetPooledObject (_data);
		
		//沒有就要產生新的
		if (menu == null) {
			if (_data.IsArmour ()) {
				menu = Instantiate (m_armourPrefab) as GameObject;
			} else if (_data.IsItem ()) {
				menu = Instantiate (m_itemPrefab) as GameObject;
			} else if (_data.IsLoadout ()) {
				menu = Instantiate (m_loadoutPrefab) as GameObject;
			} else if (_data.IsCharacter ()) {
				menu = Instantiate (m_characerPrefab) as GameObject;
			}
		}
		
		menu.transform.parent = m_menuObj.transform;
		menu.transform.localPosition = Vector3.zero;
		menu.transform.localScale = Vector3.one;

		BCR_UIThreeDMenu threeMenu = menu.GetComponent<BCR_UIThreeDMenu> ();
		threeMenu.SetRotateSpeed (m_rorateSpeed);
		threeMenu.SetScaleAngle (m_scaleAngle);

		return threeMenu;
	}

	private GameObject GetPooledObject (BCR_UIThreeDMenuData _data)
	{
		//沒有池子
		if (m_pools == null) {
			return null;
		}
		
		//池子內是空的
		if (m_pools.Count == 0) {
			return null;
		}
		
		GameObject pool = null;
		
		// The first pooled object of the same category wins; it is reactivated and removed from
		// the pool.
		foreach (var obj in m_pools) {
			BCR_UIThreeDMenu threeMenu = obj.GetComponent<BCR_UIThreeDMenu> ();
			
			if (threeMenu) {
				if (threeMenu.IsArmour () && _data.IsArmour ()) {
					pool = obj;
				} else if (threeMenu.IsLoadout () && _data.IsLoadout ()) {
					pool = obj;
				} else if (threeMenu.IsItem () && _data.IsItem ()) {
					pool = obj;
				} else if (threeMenu.IsCharacter () && _data.IsCharacter ()) {
					pool = obj;
				}
				
				if (pool) {
					break;
				}
			}
			
		}
		
		
		if (pool == null) {
			return null;
		}
		
		pool.SetActive (true);
		m_pools.Remove (pool);
		
		return pool;
	}

	private void PoolObject (GameObject _obj)
	{
		if (m_pools == null) {
			m_pools = new List<GameObject> ();
		}
		
		if (m_pool == null) { 
			// The container is created inactive, so every object parked under it stays hidden.
			GameObject pool = new GameObject ("3DMenu_Pool");
			pool.SetActive (false);
			pool.transform.parent = transform;
			pool.transform.SetLocalPosition (0f, 0f, 0f);
			pool.transform.SetLocalScale (1f, 1f, 1f); 
			
			m_pool = pool.transform;
		}
		
		_obj.SetActive (false);
		_obj.transform.parent = m_pool;

		m_pools.Add (_obj);
	}

	public void AllPool ()
	{
		if (m_menuList == null) {
			return;
		}
		
		foreach (var menu in m_menuList) {
			menu.SetAlpha (1f);
			// Alpha is restored to 1 before parking, so a reused menu does not come back faded.
			menu.Claer ();
			PoolObject (menu.gameObject);
		}
		
		Clear ();
	}

	public void DestoryPool ()
	{
		if (m_pools.IsNullOrEmpty ()) {
			return;
		}

		foreach (var pool in m_pools) {
			Destroy (pool);
		}

		m_pools.Clear ();
	}

	//重置
	public void Clear ()
	{
		m_menuState = MenuState.Ready;

		m_menuDepthList.Clear ();
		m_menuList.Clear ();
		// m_menuData is the list passed to Initialize, not a copy, so clearing it empties the
		// caller's list too.
		m_menuData.Clear ();
		
		m_centerIndex = 0;
		m_menuCount = 0;
		
		m_dragStartTime = 0;
		
		m_arrow = false;
		
		m_isMax = false;
	}
}
