/*
 * Builds a panel of loadout and armour buttons for one character and flips between the two sides
 * with a single animation clip. The first Setup overload reads the character's own data. The
 * second converts network lists, filling empty and locked loadout slots. Both feed the last
 * overload, which creates the buttons through the out-game manager, wires their press handlers,
 * totals the cash cost, sorts the grids and chooses depth and layer depending on whether a popup
 * is open. The flags m_loadout, m_firstTouch and m_initializeBox govern OnButtonChangeDisplay.
 * Update refreshes the panels once the popup has finished opening and keeps the cost label redrawn
 * while the clip plays. Pool hands the buttons back and rewinds the clip; the Animation is fetched
 * in Setup.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 装備表示パネル.
/// </summary>
public class BCR_UIEquipmentBox : MonoBehaviour 
{
	/// <summary>
	/// Played forward to move from the loadout side to the armour side and backward to return.
	/// </summary>
	private const string EquipmentAnimName = "BCF_UI_ChangeEquipBox_anim";

	#region Field

	/// <summary>
	/// ロードアウト配置.
	/// </summary>
	[SerializeField]
	private UIGrid m_loadoutGrid;
	
	/// <summary>
	/// 防具配置.
	/// </summary>
	[SerializeField]
	private UIGrid m_armourGrid;
	
	/// <summary>
	/// ロードアウトのコスト表示.
	/// </summary>
	[SerializeField]
	private OBMEREX_UILabel m_costLabel;	
	
	/// <summary>
	/// ボタン 切り替え.
	/// </summary>
	[SerializeField]
	private BCR_UIButton m_changeButton;
	
	/// <summary>
	/// ロードアウトのボタン.
	/// </summary>
	[SerializeField]
	private GameObject m_loadoutButtonPrefab;
	
	/// <summary>
	/// 防具のボタン.
	/// </summary>
	[SerializeField]
	private GameObject m_armourButtonPrefab;

	/// <summary>
	/// フロントパネル.
	/// </summary>
	[SerializeField]
	private UIPanel m_frontPanel;

	/// <summary>
	/// バックパネル.
	/// </summary>
	[SerializeField]
	private UIPanel m_behindPanel;

	/// <summary>
	/// ボタンパネル.
	/// </summary>
	[SerializeField]
	private UIPanel m_buttonPanel;

	/// <summary>
	/// 背景の黒画像.
	/// </summary>
	[SerializeField]
	private UISprite m_bg1;

	/// <summary>
	/// 背景の枠線.
	/// </summary>
	[SerializeField]
	private UISprite m_bg2;
	
	/// <summary>
	/// アニメーション.
	/// </summary>
	private Animation m_anim;
	
	/// <summary>
	/// 入力されているキャラクターのデータ.
	/// </summary>
	private BCR_UserData_Character m_character;

	/// <summary>
	/// ロードアウトボタン.
	/// </summary>
	private List<BCR_UIPanelLoadoutButton> m_loadouts;

	/// <summary>
	/// 防具ボタン.
	/// </summary>
	private List<BCR_UIPanelArmourButton> m_armours;

	/// <summary>
	/// プール.
	/// </summary>
	private List<GameObject> m_pools;
	
	/// <summary>
	/// 初タッチ.
	/// </summary>
	private bool m_firstTouch = false;

	/// <summary>
	/// ボックス初期化中.
	/// </summary>
	private bool m_initializeBox = false;

	/// <summary>
	/// 再描画.
	/// </summary>
	private bool m_refresh = false;

	/// <summary>
	/// ポップアップで使用.
	/// </summary>
	private bool m_isOpenPopup = false;

	/// <summary>
	/// ロードアウト表示？.
	/// </summary>
	private bool m_loadout = true;

	#endregion
	
	#region Property

	#endregion
	
	#region Mono
	
	///----------------------------------
	/// <summary>
	/// オブジェクト有効時.
	/// </summary>
	///----------------------------------
	private void OnEnable()
	{
		// m_anim stays null until the first Setup, so enabling the object earlier does nothing
		// here.
		if ( m_anim != null )
		{
			m_anim.Stop();
		}
	}

	#endregion
	
	#region Method

    /// <summary>
    /// 装備情報のセットアップ.
    /// </summary>
    /// <param name="_character">キャラクター.</param>
    /// <param name="_equip">装備しているか.</param>
    /// <param name="_refresh">再描画.</param>
    public void Setup( BCR_UserData_Character _character, bool _equip, bool _refresh )
    {
		// The character is kept even when there are no armours to show.
		m_character = _character;
		System.Collections.Generic.List<BCR_UserData_Armour> armours = m_character.GetEquipArmours();
		// When IsNullOrEmpty reports true, nothing is rebuilt.
		if( false == armours.IsNullOrEmpty() )
		{
			// The first three armour entries are taken positionally as head, body and accessory.
			Setup(
				m_character.GetID(),
				m_character.GetEquiptLoadoutsOutGame(),
				armours[0],
				armours[1],
				armours[2],
				_equip, _refresh );
		}
    }
    
    /// <summary>
    /// 装備情報のセットアップ.
    /// </summary>
    /// <param name="_characterId">キャラクターID.</param>
    /// <param name="_loadouts">Userdata/Loadout.</param>
    /// <param name="_armours">Userdata/Armor.</param>
    /// <param name="_equip">装備しているか.</param>
    /// <param name="_refresh">再描画.</param>
    public void Setup( int _characterId, List<BCR.Network.Task.UserLoadout> _loadouts, List<BCR.Network.Task.UserArmour> _armours, bool _equip, bool _refresh )
	{
		// Slots are chosen by the armour's master type; a later armour of the same type replaces
		// an earlier one, and other types are ignored.
		BCR_UserData_Armour head = null;
		BCR_UserData_Armour body = null;
		BCR_UserData_Armour accessory = null;

		if( _armours != null )
		{
			foreach( BCR.Network.Task.UserArmour a in _armours )
			{
					BCR_UserData_Armour armour = new BCR_UserData_Armour( a );
				BCR_List_Armour armourParam = armour.GetParam();
				switch( (BCR_Define_Character)armourParam.type )
				{
				case BCR_Define_Character.ARMOUR_TYPE_head:
					head = armour;
					break;
				case BCR_Define_Character.ARMOUR_TYPE_body:
					body = armour;
					break;
				case BCR_Define_Character.ARMOUR_TYPE_acces:
					accessory = armour;
					break;
				}
			}
		}

		// ロードアウト設定可能数
		int EquipmentMax = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(_characterId).first_slot;

		// 空ロードアウト、ロック中ロードアウトを補う
		List<BCR_UserData_Loadout> loadouts = new List<BCR_UserData_Loadout>(3);
		// A null list produces no loadout buttons and a cost of 0.
		if ( _loadouts != null )
		{
			int num = 0;
			foreach( BCR.Network.Task.UserLoadout uld in _loadouts )
			{
				// Null entries become placeholders by position: with first_slot 2, the list [A,
				// null, null] yields A, an empty slot and a locked slot.
				if( uld == null )
				{
					if (num < EquipmentMax)
					{
						loadouts.Add( new BCR_UserData_Loadout(new BCR.Network.Task.UserLoadout(){id= BCR_UserData_Loadout.EmptyId}, null) );
					}
					else
					{
						loadouts.Add( new BCR_UserData_Loadout(new BCR.Network.Task.UserLoadout(){id= BCR_UserData_Loadout.LockId}, null) );
					}
				}
				else
				{
						loadouts.Add( new BCR_UserData_Loadout(uld, null) );
				}
				// The counter also advances for real loadouts, so the position in the list alone
				// decides between empty and locked.
				num++;
			}
		}
		// Hands the converted data to the overload that builds the buttons.
		Setup(_characterId, loadouts, head, body, accessory, _equip, _refresh);
	}

    /// <summary>
    /// 装備情報のセットアップ.
    /// </summary>
    /// <param name="_characterId">キャラクターID.</param>
    /// <param name="_loadouts">BCR_UserData_Loadout.</param>
    /// <param name="_head">Userdata/Loadout.</param>
    /// <param name="_body">Userdata/Loadout.</param>
    /// <param name="_accessory">Userdata/Loadout.</param>
    /// <param name="_equip">装備しているか.</param>
    /// <param name="_refresh">再描画.</param>
    public void Setup( int _characterId, List<BCR_UserData_Loadout> _loadouts, BCR_UserData_Armour _head, BCR_UserData_Armour _body, BCR_UserData_Armour _accessory, bool _equip, bool _refresh )
	{
		
		// Fetched here, so Pool and OnButtonChangeDisplay depend on Setup having run.
		m_anim = GetComponent<Animation>();

		// Resets so the next change press first stops the clip.
		m_firstTouch = false;

		// Consumed by Update together with m_isOpenPopup.
		m_refresh = _refresh;
		
		if( BCR_PopupManager.Instance.IsOpen() == true )
		{
			// One above the popup's current panel depth so all three panels draw over it.
			int depth = BCR_PopupManager.Instance.GetCurrentPanelDepth() + 1;	
			m_frontPanel.depth = depth;
			m_buttonPanel.depth = depth;
			m_behindPanel.depth = depth;

		}

		// ロードアウトのコスト計算
		int cost = 0;
		
		// Clearing only drops references; earlier button objects stay in the scene unless Pool or
		// Destory handled them first.
		if( _loadouts.IsNullOrEmpty() == false )
		{
			if( m_loadouts == null )
			{
				m_loadouts = new List<BCR_UIPanelLoadoutButton>();
			}
			else
			{
				m_loadouts.Clear();
			}
			
			for( int i = 0; i < _loadouts.Count; i++ )
			{
				// 座標の計算
				Vector3 position = new Vector3(0, -105 * i, 0);

					// Zero-padded names such as 00_loadout keep alphabetic grid order equal to
					// list order up to 99 entries.
					BCR_UIPanelLoadoutButton button = CreateLoadoutButton( _loadouts[i], m_loadoutButtonPrefab, m_loadoutGrid.transform, i.ToString("00")+"_loadout", position, _equip, _characterId );

				// ロードアウトのフレームラベル設定
				button.SetupFrameLabel(i);

				// 押されたときの処理を追加
				UIEventTrigger trigger = button.GetButton().GetComponent<UIEventTrigger>();
				// A trigger is added when the button has none, so the press handler can always be
				// attached.
				if( trigger == null )
				{
					trigger = button.GetButton().gameObject.AddComponent<UIEventTrigger>();
				}

				if( trigger != null )
				{
					// A press on a loadout button flips the panel only while the armour side is
					// shown.
					trigger.onPress.Add( new EventDelegate( OnButtonLoadout ) );
				}

				m_loadouts.Add( button );


				// 消費ストーン数


					cost += _loadouts[i].GetCashCost(_characterId);
			}
		}
		
		// Written even when no loadouts exist, so a stale total is overwritten.
		m_costLabel.text = cost.ToStringBCR();
		
		if( m_armours == null )
		{
			m_armours = new List<BCR_UIPanelArmourButton>();
		}
		else
		{
			m_armours.Clear();
		}
		
		// 防具欄作成(Head)
		if( _head != null )
		{
			// The fixed 00/01/02 prefixes sort head, body and accessory in that order.
			BCR_UIPanelArmourButton button = CreateArmourButton( _head, m_armourButtonPrefab, m_armourGrid.transform, "00_armour_head", _equip, _characterId );

			// 防具欄のフレームラベル設定
			button.SetupFrameLabel(0);

			// 押されたときの処理を追加
			UIEventTrigger trigger = button.GetComponentInChildren< UIEventTrigger >();
			// Unlike loadouts, the trigger is first searched among all of the button's children.
			if( trigger == null )
			{
				trigger = button.GetButton().gameObject.AddComponent<UIEventTrigger>();
			}
			
			if( trigger != null )
			{
				trigger.onPress.Add( new EventDelegate( OnButtonArmour ) );
			}

			m_armours.Add( button );
		}

		// 防具欄作成(Body)
		if( _body != null )
		{
			BCR_UIPanelArmourButton button = CreateArmourButton( _body, m_armourButtonPrefab, m_armourGrid.transform, "01_armour_body", _equip, _characterId );

			// 防具欄のフレームラベル設定
			button.SetupFrameLabel(1);

			// 押されたときの処理を追加
			UIEventTrigger trigger = button.GetComponentInChildren< UIEventTrigger >();
			if( trigger == null )
			{
				trigger = button.GetButton().gameObject.AddComponent<UIEventTrigger>();
			}
			
			if( trigger != null )
			{
				trigger.onPress.Add( new EventDelegate( OnButtonArmour ) );
			}

			m_armours.Add( button );
		}

		// 防具欄作成(Accessory)
		if( _accessory != null )
		{
			BCR_UIPanelArmourButton button = CreateArmourButton( _accessory, m_armourButtonPrefab, m_armourGrid.transform, "02_armour_accessory", _equip, _characterId );

			// 防具欄のフレームラベル設定
			button.SetupFrameLabel(2);

			// 押されたときの処理を追加
			UIEventTrigger trigger = button.GetComponentInChildren< UIEventTrigger >();
			if( trigger == null )
			{
				trigger = button.GetButton().gameObject.AddComponent<UIEventTrigger>();
			}
			
			if( trigger != null )
			{
				trigger.onPress.Add( new EventDelegate( OnButtonArmour ) );
			}

			m_armours.Add( button );
		}

		// Alphabetic sorting relies on the names given above.
		m_loadoutGrid.sorting = UIGrid.Sorting.Alphabetic;
		m_loadoutGrid.Reposition();

		m_armourGrid.sorting = UIGrid.Sorting.Alphabetic;
		m_armourGrid.Reposition();

		// Popup use is remembered so Update refreshes the panels once the popup has finished
		// opening.
		if( BCR_PopupManager.Instance.IsOpen() == true )
		{
			OBMEREX_Utility_Function.SetLayerInChildren( this.gameObject, LayerMask.NameToLayer( "OG_Popup" ) );

			m_isOpenPopup = true;
		}
		else
		{
			OBMEREX_Utility_Function.SetLayerInChildren( this.gameObject, LayerMask.NameToLayer( "UI" ) );
		}

		// 処理を切るために一度非アクティブ⇔アクティブを切り替える.
		m_changeButton.gameObject.SetActive(false);
		// Turning the change button off and back on resets its state.
		m_changeButton.gameObject.SetActive(true);

		if(m_anim != null)
		{
			m_anim.Stop();
		}
	}
	

	///----------------------------------
	/// <summary>
	/// アップデート.
	/// </summary>
	///----------------------------------
	private void Update()
	{
		// m_refresh stays set, but clearing m_isOpenPopup limits the refresh to once per popup
		// Setup.
		if( m_refresh == true )
		{
			if( BCR_PopupManager.Instance.IsOpenAnimation() == false &&
				m_isOpenPopup == true )
			{
				RefreshPanel();

				m_isOpenPopup = false;
			}
		}
		
		// priority指定したパネルを一つだけアクティブにしたらDepthBase()がActiveのUIのDepthを再取得しない問題対応
		if( m_loadout == true )
		{
			// While the clip plays on the loadout side, the cost label is marked changed every
			// frame so it keeps redrawing.
			if( m_anim != null )
			{
				if( m_anim.IsPlaying( EquipmentAnimName ) == true )
				{
					m_costLabel.MarkAsChanged();
				}
			}
		}
	}
	
	/// <summary>
	/// 設定したオブジェクトのColliderを消します.
	/// </summary>
	/// <param name="_enabled">ColliderをOnOffします.</param>
	public void SetCollider( bool _enabled )
	{
		// Requires Setup to have created both lists.
		for( int i = m_loadouts.Count - 1; i >= 0 ; i-- )
		{
			if( m_loadouts[i] != null )
			{
				m_loadouts[i].GetButton().collider.enabled = _enabled;
			}
		}
		
		for( int i = m_armours.Count - 1; i >= 0 ; i-- )
		{
			if( m_armours[i] != null )
			{
					m_armours[i].GetButton().collider.enabled = _enabled;
			}
		}
		if(m_changeButton != null)
		{
			m_changeButton.collider.enabled = _enabled;
		}
	}
	
	/// <summary>
	/// 設定したオブジェクトの透明度を設定します.
	/// </summary>
	/// <param name="_alpha">透明度.</param>
	public void SetAlpha( float _alpha )
	{
		for( int i = m_loadouts.Count - 1; i >= 0 ; i-- )
		{
			if( m_loadouts[i] != null )
			{
				m_loadouts[i].GetButton().SetAlpfa( _alpha );
			}
		}
		
		for( int i = m_armours.Count - 1; i >= 0 ; i-- )
		{
			if( m_armours[i] != null )
			{
					m_armours[i].GetButton().SetAlpfa( _alpha );
			}
		}
		if(m_changeButton != null)
		{
			m_changeButton.SetAlpfa( _alpha );
		}
	}
	
	/// <summary>
	/// UIのスクロールビューを設定します.
	/// </summary>
	/// <param name="_scrollView"></param>
	public void SetDragScrollView( UIScrollView _scrollView )
	{
		// スクロール処理を行う
		if( m_changeButton != null )
		{
			// Each call adds another UIDragScrollView, so dragging on these objects scrolls the
			// given view.
			UIDragScrollView dragScrollView = m_changeButton.gameObject.AddComponent< UIDragScrollView >();
			if( dragScrollView != null )
			{
				dragScrollView.scrollView = _scrollView;
			}
		}

		// スクロール処理を行う.
		if(m_bg1!=null)
		{
			// 黒背景にスクロールタッチを入れる
			UIDragScrollView dragScrollView = m_bg1.gameObject.AddComponent<UIDragScrollView>();
			if(dragScrollView != null)
			{
				dragScrollView.scrollView = _scrollView;
			}
		}
		// スクロール処理を行う.
		if(m_bg2!=null)
		{
			// 枠線にスクロールタッチを入れる
			UIDragScrollView dragScrollView = m_bg2.gameObject.AddComponent<UIDragScrollView>();
			if(dragScrollView != null)
			{
				dragScrollView.scrollView = _scrollView;
			}
		}
	}
	
	/// <summary>
	/// 設定したオブジェクトを削除します.
	/// </summary>
	public void Destory()
	{
		// Destroys the button objects but leaves the lists holding them; Pool is the path that
		// also clears them.
		for( int i = m_loadouts.Count - 1; i >= 0 ; i-- )
		{
			if( m_loadouts[i] != null )
			{
				Object.Destroy( m_loadouts[i].gameObject );
			}
		}
		
		for( int i = m_armours.Count - 1; i >= 0 ; i-- )
		{
			if( m_armours[i] != null )
			{
				Object.Destroy( m_armours[i].gameObject );
			}
		}
	}

	/// <summary>
	/// 設定したオブジェクトをプールします.
	/// </summary>
	public void Pool()
	{
		// Buttons go back to the manager's pool, and the lists are emptied so a later Setup starts
		// fresh.
		if( m_loadouts != null )
		{
			for( int i = 0; i < m_loadouts.Count; i++ )
			{
				OBMEREX_SingletonMonoBehaviour< BCR_OutGameManager >.Instance.Pool( m_loadouts[i].gameObject );
			}
			
			m_loadouts.Clear();
		}
		
		if( m_armours != null )
		{
			for( int i = 0; i < m_armours.Count; i++ )
			{
				OBMEREX_SingletonMonoBehaviour< BCR_OutGameManager >.Instance.Pool( m_armours[i].gameObject );
			}
			
			m_armours.Clear();
		}

		InitializeBoxAnim();
	}
	
	/// <summary>
	/// 装備ボタンのアニメーション初期化.
	/// </summary>
	private void InitializeBoxAnim()
	{
		// Starting at the end with speed -50 rewinds the clip almost at once to the loadout pose.
		m_anim[ EquipmentAnimName ].normalizedTime = 1.0f;
		m_anim[ EquipmentAnimName ].speed = -50.0f;
		m_anim.Play( EquipmentAnimName );
		
		m_loadout = true;

		// 初期化アニメーション
		m_initializeBox = true;
	}

	/// <summary>
	/// UI再描画
	/// </summary>
	private void RefreshPanel()
	{
		// Toggling the parent off and on, then refreshing each panel, forces the UI to redraw with
		// its new depths.
		if( transform.parent != null )
		{
			transform.parent.gameObject.SetActive( false );
			transform.parent.gameObject.SetActive( true );
		}

		if( m_frontPanel != null )
		{
			m_frontPanel.Refresh();
		}
		
		if( m_behindPanel != null )
		{
			m_behindPanel.Refresh();
		}

		if( m_buttonPanel != null )
		{
			m_buttonPanel.Refresh();
		}
	}

	/// <summary>
	/// 入れ替えボタン.
	/// </summary>
	public void OnButtonChangeDisplay()
	{
		// The first press stops whatever clip state Setup or Pool left behind.
		if( m_firstTouch == false )
		{
			// 初タッチでアニメーション停止
			m_anim.Stop();

			m_firstTouch = true;
		}

		// アニメーション中はスキップ
		if( m_anim.IsPlaying( EquipmentAnimName ) == true )
		{
			// 開始アニメーション初期化
			if( m_initializeBox == true )
			{
				// A press during the initial rewind cancels it and proceeds; any other press while
				// the clip plays is ignored.
				m_initializeBox = false;

				// アニメーション停止
				m_anim.Stop();
			}
			else
			{
				return;
			}
		}

		// Full weight so the clip alone drives the pose.
		m_anim[ EquipmentAnimName ].weight = 1.0f;

		// The loadout side plays forward from the start, and the armour side plays backward from
		// the end, flipping m_loadout each time.
		if( m_loadout == true )
		{
			m_anim[ EquipmentAnimName ].normalizedTime = 0.0f;
			m_anim[ EquipmentAnimName ].speed = 1.0f;
			m_anim.Play( EquipmentAnimName );
			
			m_loadout = false;
		}
		else
		{
			m_anim[ EquipmentAnimName ].normalizedTime = 1.0f;
			m_anim[ EquipmentAnimName ].speed = -1.0f;
			m_anim.Play( EquipmentAnimName );

			m_loadout = true;
		}
	}

	/// <summary>
	/// 防具ボタンを押したら.
	/// </summary>
	public void OnButtonArmour()
	{
		// Armour buttons act only while loadouts are shown, bringing the armour side forward.
		if(m_loadout==false)
		{// 防具指定の時は押してもウンともスンとも言わない
			return;
		}

		OnButtonChangeDisplay();

	}

	/// <summary>
	/// ロードアウトボタンを押したら.
	/// </summary>
	public void OnButtonLoadout()
	{
		// Loadout buttons act only while armour is shown.
		if(m_loadout==true)
		{// ロードアウト指定の時も押してもウンともスンとも言わない
			return;
		}

		OnButtonChangeDisplay();
	}
	
	/// <summary>
	/// ロードアウトボタンのリストを取得.
	/// </summary>
	/// <returns></returns>
	public List< BCR_UIPanelLoadoutButton > GetListLoadout()
	{
		// Returns the live list, which is null before the first Setup with loadouts.
		return m_loadouts;
	}
	
	/// <summary>
	/// 防具ボタンのリストを取得.
	/// </summary>
	/// <returns></returns>
	public List< BCR_UIPanelArmourButton > GetListArmour()
	{
		return m_armours;
	}

	/// <summary>
	/// 変更ボタンを取得.
	/// </summary>
	/// <returns></returns>
	public BCR_UIButton GetButtonChange()
	{
		return m_changeButton;
	}

	#endregion
	
	#region Public
	/// <summary>
	/// ロードアウトのボタンを生成.
	/// </summary>
	/// <param name="_loadout">使用するロードアウト表示.</param>
	/// <param name="_prefab">使用するプレハブ.</param>
	/// <param name="_parent">親.</param>
	/// <param name="_name">オブジェクトの名前.</param>
	/// <param name="_pos">オブジェクトの座標.</param>
	/// <param name="_equip">それは装備しているか.</param>
	/// <returns></returns>
	public static BCR_UIPanelLoadoutButton CreateLoadoutButton( BCR_UserData_Loadout _loadout, GameObject _prefab, Transform _parent, string _name, Vector3 _pos, bool _equip, int _characterId )
	{
		// A null loadout returns null before anything is instantiated.
		if( _loadout == null )
		{
			return null;
		}
		
		// The instance comes from the out-game manager, the same one Pool returns buttons to.
		BCR_UIPanelLoadoutButton loadout = OBMEREX_SingletonMonoBehaviour< BCR_OutGameManager >.Instance.Instantiate< BCR_UIPanelLoadoutButton >( _prefab );
		GameObject loadoutObj = loadout.gameObject;
		loadoutObj.transform.parent = _parent;
		loadoutObj.transform.localPosition = _pos;
		// Scale is reset to one after parenting so the button keeps its prefab size under the
		// grid.
		loadoutObj.transform.localScale = Vector3.one;
		loadoutObj.name = _name;
		loadout.Setup( _loadout, _equip, _characterId );
		
		return loadout;
	}
	
	/// <summary>
	/// 防具のボタンを生成.
	/// </summary>
	/// <param name="_armour">使用する防具の表示.</param>
	/// <param name="_prefab">使用するプレハブ.</param>
	/// <param name="_parent">親.</param>
	/// <param name="_name">オブジェクトの名前.</param>
	/// <param name="_equip">それは装備しているか.</param>
	/// <returns></returns>
	public static BCR_UIPanelArmourButton CreateArmourButton( BCR_UserData_Armour _armour, GameObject _prefab, Transform _parent, string _name, bool _equip, int _characterId  )
	{
		if( _armour == null )
		{
			return null;
		}
		
		BCR_UIPanelArmourButton armour = OBMEREX_SingletonMonoBehaviour< BCR_OutGameManager >.Instance.Instantiate< BCR_UIPanelArmourButton >( _prefab );
		GameObject armourObj = armour.gameObject;
		armourObj.transform.parent = _parent;
		armourObj.transform.localPosition = Vector3.zero;
		armourObj.transform.localScale = Vector3.one;
		armourObj.name = _name;
		// The armour is passed both as an ID and as data, and the position is always zero, leaving
		// placement to the grid.
		armour.Setup( _armour.GetID(), _armour, _equip, _characterId );
		
		return armour;
	}

	#endregion

}
