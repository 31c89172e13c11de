/*
 * Builds a character-selection carousel for battle from the user's unlocked characters, putting
 * the character with the given ID first, with one panel and one indicator light per character.
 * When exactly two are unlocked, the panels are added a second time so the wrapping list holds
 * four, while the lights stay at two and indexes are folded back by SPECIAL_NUM. Setup must run
 * first: it clears earlier objects, registers drag handlers and stores the callbacks. Every page
 * change ends in SetPage, which reports the chosen character, recenters it, records it in the
 * local save and passes its ID to the battle chara-change entry in BCF_OutGame_Database.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BCR;

public class BCR_UIBattleCharaChange : MonoBehaviour
{
	public GameObject m_charaChangePrefab = null;
	public GameObject m_lightPrefab = null;
	public UICenterOnChild m_center = null;
	public UIWrapContent m_wrap = null;
	public UIScrollView m_scrollView = null;
	public Transform m_lightParent = null;
	public GameObject m_scrollGuide = null;
	public BCR_UIScrollGuideSide m_scrollGuideSide = null;

	/// <summary>
	/// Triggers assigned in the inspector; Setup gives them the same drag handlers as the per-panel
	/// triggers so drags on them also turn the carousel.
	/// </summary>
	public List<UIEventTrigger> m_dragEventList = null;

	/// <summary>
	/// m_charaPanelList and m_charaList run in parallel and include the duplicated entries;
	/// m_lightList and m_lightNewObjList hold only the unique characters.
	/// </summary>
	private List<BCR_UIBattleCharaChangePanel> m_charaPanelList = new List<BCR_UIBattleCharaChangePanel>();
	private List<BCR_UserData_Character> m_charaList = new List<BCR_UserData_Character>();
	private List<UISprite> m_lightList = new List<UISprite>();
	private List<GameObject> m_lightNewObjList = new List<GameObject>();
	/// <summary>
	/// Scales a drag delta into a shift of the recorded start position in OnDragItem.
	/// </summary>
	private readonly float m_dragForce = 0.01f;

	private int m_charaCount = 0;
	/// <summary>
	/// Index into the panel and character lists; with the two-character duplication it ranges 0 to
	/// 3 while the lights have only indexes 0 and 1.
	/// </summary>
	private int m_nowChara = 0;
	private Vector3 m_startPos;

	private const int SPECIAL_NUM = 2;
	private bool m_specialSet = false;

	public delegate void OnSetCharacter( BCR_UserData_Character _chara );
	private OnSetCharacter onSetChara;

	private Action onDragEnd;
	private Action onCenterFinish;

	#region SCROLLVIEW_CONTROL

	public void SetEnableScrollView( bool _enabled )
	{
		m_scrollView.enabled = _enabled;
	}

	#endregion SCROLLVIEW_CONTROL

	public void Setup(int _id, bool _isMulti, OnSetCharacter _onSet, Action _dragEnd, Action _centerFinish)
	{
		m_nowChara = _id - 1;

		m_charaCount = 0;
		onSetChara = _onSet;
		onDragEnd = _dragEnd;
		onCenterFinish = _centerFinish;

		for( int i=0 ; i<m_dragEventList.Count; i++ )
		{
			//ドラッグ開始
			m_dragEventList[i].onDragStart = new List<EventDelegate>() { new EventDelegate(this, "OnDragStartItem") };
			//ドラッグ終了
			m_dragEventList[i].onDragEnd = new List<EventDelegate>() { new EventDelegate(this, "OnDragEndItem") };
			//ドラッグ中
			m_dragEventList[i].onDrag = new List<EventDelegate>() { new EventDelegate(this, "OnDragItem") };
		}


		// Destroys the previous panels and lights and clears all four lists, so Setup can be
		// called again.
		Cleanup();

		List<BCR.Network.Task.UserCharacter> charaList = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetCharacterList();
		for (int i = 0; i < charaList.Count; i++)
		{
			// Locked characters are skipped, so m_charaCount counts only unlocked ones before any
			// duplication.
			if (!OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.IsUnlockCharacter(charaList[i].id))
			{
				continue;
			}
			BCR.Network.Task.UserCharacter data = charaList.Find(c => c.id == (i + 1));
			BCR_UserData_Character chara = new BCR_UserData_Character(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance);
			chara.Receive( data );
			m_charaList.Add(chara);
			m_charaCount++;
		}
		//演出表示用
		if (m_charaCount <= 1)
		{
			SetEnableScrollView(false);
			m_scrollGuide.SetActive(false);
		}
		else
		{
			// With several characters, the database's chara-change entry is created and given the
			// API-call flag and the centering callback.
			BCF_OutGame_Database.Instance.InitializeBattleCharaChange();
			BCF_OutGame_Database.Instance.GetBattleCharaChange().SetApiCall(true);

			BCF_OutGame_Database.Instance.GetBattleCharaChange().SetCallbackCenter(OnSetCenter);
			SetEnableScrollView(true);
			m_scrollGuide.SetActive(true);
		}

		// Sort ranks the given ID 0, higher IDs 1 and lower IDs 2, breaking ties by ascending ID;
		// with _id 3 and IDs 1 to 5 the order is 3, 4, 5, 1, 2.
		m_charaList.Sort(
			(BCR_UserData_Character a, BCR_UserData_Character b)=>
		{
			return Sort(a.GetID(), _id) == Sort(b.GetID(), _id) ? 
				a.GetID() - b.GetID() : 
								Sort(a.GetID(), _id) - Sort(b.GetID(), _id);
		});

		// Panels and lights are created in sorted order, so index i refers to the same character
		// in every list.
		for (int i = 0; i < m_charaCount; i++)
		{
			CreateCharaList(i, _isMulti, 0);
			CreateBannerLight(i);
		}

		//プレイヤーの使用キャラが2人の時のみ３人目のキャラを作る
		if(m_charaCount == 2 )
		{
			//全く同じのをもう一度追加
			for( int i=0; i<m_charaCount; ++i )
			{
				// For characters A and B the list becomes A, B, A, B; the copies get panels named
				// Chara2 and Chara3 at the third and fourth positions but no lights.
				m_charaList.Add( m_charaList[i] );
				CreateCharaList(i, _isMulti, SPECIAL_NUM);
			}
			m_charaCount += SPECIAL_NUM;
			m_specialSet = true;
		}
		else
		{
			m_specialSet = false;
		}

		m_nowChara = 0;
		if (m_nowChara < 0)
		{
			m_nowChara = 0;
		}
		if (m_nowChara >= m_lightList.Count)
		{
			m_nowChara = 0;
		}

		m_center.onCenter = DragBanner;
		m_center.onFinished = CenterFinish;

		m_wrap.SortBasedOnScrollMovement();
		m_wrap.WrapContent();

		m_lightParent.gameObject.GetComponent<UIGrid>().enabled = true;

		// Lights are created unlit, so only the first character's light is turned on here before
		// its panel plays and SetPage reports it.
		m_lightList[m_nowChara].enabled = true;
		m_charaPanelList[m_nowChara].Play();
		SetPage();
	}

	private void CenterFinish()
	{
		Debug.Log( "m_center OnFinished" );
		if( onCenterFinish != null ) onCenterFinish();
	}

	/// <summary>
	/// 必要パワー数字の色を変更
	/// </summary>
	public void SetPowerNumColor( int _min, int _max )
	{
		for( int i = 0 ;i < m_charaList.Count ; i ++ )
		{
			// m_charaList.Count includes any duplicates, matching the panel list, so every panel
			// gets its power color.
			m_charaPanelList[i].SetupPowerNumColor( m_charaList[i].IsNeedPower( _min , _max ) );
		}
	}

	private int Sort(int id, int mainId)
	{
		return id == mainId ? 0 : (id > mainId ? 1 : 2);
	}

	private void CreateCharaList(int _index, bool _isMulti, int _indexPlus)
	{
		GameObject charaPanel = (GameObject)Instantiate(m_charaChangePrefab);
		charaPanel.transform.parent = m_center.gameObject.transform;
		// _indexPlus shifts both the position and the name for duplicate panels, and DragBanner
		// parses that name back into a list index.
		charaPanel.transform.localPosition = new Vector3((float)m_wrap.itemSize * (float)(_index+_indexPlus), 0f, 0f);
		charaPanel.transform.localScale = Vector3.one;
		charaPanel.name = "Chara" + (_index + _indexPlus);

		BCR_UIBattleCharaChangePanel charaChangePanel = charaPanel.GetComponent<BCR_UIBattleCharaChangePanel>();
		charaChangePanel.Setup( m_charaList[_index], _isMulti);
		m_charaPanelList.Add(charaChangePanel);

		UIEventTrigger trigger = charaPanel.AddComponent<UIEventTrigger>();
		trigger.onDragStart = new List<EventDelegate>() { new EventDelegate(this, "OnDragStartItem") };
		trigger.onDragEnd = new List<EventDelegate>() { new EventDelegate(this, "OnDragEndItem") };
		trigger.onDrag = new List<EventDelegate>() { new EventDelegate(this, "OnDragItem") };


		// Drag buttons on the panel get their own triggers so a drag that starts on a button still
		// moves the carousel.
		for( int i = 0 ; i < charaChangePanel.GetButtonDrag().Count ; i ++ )
		{
			UIEventTrigger trigger2 = charaChangePanel.GetButtonDrag()[i].AddComponent<UIEventTrigger>();
			trigger2.onDragStart = new List<EventDelegate>() { new EventDelegate( this , "OnDragStartItem" ) };
			trigger2.onDragEnd = new List<EventDelegate>() { new EventDelegate( this , "OnDragEndItem" ) };
			trigger2.onDrag = new List<EventDelegate>() { new EventDelegate( this , "OnDragItem" ) };
		}

		for( int i = 0 ; i < charaChangePanel.GetButtonDragUIEventTrigger().Count ; i ++ )
		{
			charaChangePanel.GetButtonDragUIEventTrigger()[i].onDragStart = new List<EventDelegate>() { new EventDelegate( this , "OnDragStartItem" ) };
			charaChangePanel.GetButtonDragUIEventTrigger()[i].onDragEnd = new List<EventDelegate>() { new EventDelegate( this , "OnDragEndItem" ) };
			charaChangePanel.GetButtonDragUIEventTrigger()[i].onDrag = new List<EventDelegate>() { new EventDelegate( this , "OnDragItem" ) };
		}
	}

	private void CreateBannerLight(int _index )
	{
		GameObject lightbase = (GameObject)Instantiate(m_lightPrefab);
		lightbase.transform.parent = m_lightParent;
		lightbase.transform.localPosition = Vector3.zero;
		lightbase.transform.localScale = Vector3.one;
		UISprite light = lightbase.transform.Find("Sprite").GetComponent<UISprite>();
		light.color = m_charaList[ _index ].GetColor();
		light.enabled = false ;
		m_lightList.Add(light);

		//new_icon
		GameObject newObj = lightbase.transform.Find( "New_Icon" ).gameObject ;
		m_lightNewObjList.Add( newObj ) ;

		//まだ使ったことがないキャラならNEWを表示
		if (!OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsReleaseMarshaling(m_charaList[_index].GetID()))
		{	//ローカルセーブに記録がないならNEW
			m_lightNewObjList[_index].SetActive( true ) ;
		}
		else
		{
			m_lightNewObjList[_index].SetActive( false ) ;
		}
	}

	private void DragBanner(GameObject _obj)
	{
		if (!m_scrollView.enabled)
			return;
		// The suffix is the panel index set in CreateCharaList, including 2 and 3 for duplicate
		// panels.
		int no = int.Parse(_obj.name.Replace("Chara", string.Empty));
		if (no == m_nowChara)
			return;

		m_charaPanelList [no].PlayReverse ();
		m_charaPanelList[m_nowChara].Play();
		SetLight(no, m_nowChara);
		SetPage(m_nowChara);
	}

	public void OnClickNext()
	{
		SetNextPage();
	}

	public void OnClickPrev()
	{
		SetPrevPage();
	}

	private void SetNextPage()
	{
		if( m_scrollView.enabled==false )
			return;

		int prevNo = m_nowChara;
		m_nowChara++;
		// Wraps forward over the full panel count, so with duplicates index 3 moves to 0.
		if (m_nowChara >= m_charaCount)
		{
			m_nowChara = 0;
		}

		m_charaPanelList[prevNo].PlayReverse();
		m_charaPanelList[m_nowChara].Play();
		SetLight(prevNo, m_nowChara);
		SetStatusBarTicket();
		// Clears the NEW icon of the character being left, on both its panel and its light.
		SetNewIcon( prevNo ) ;
		SetPage();
	}

	private void SetPrevPage()
	{
		if( m_scrollView.enabled==false )
			return;

		int prevNo = m_nowChara;
		m_nowChara--;
		if (m_nowChara < 0)
		{
			m_nowChara = m_charaCount - 1;
		}

		m_charaPanelList[prevNo].PlayReverse();
		m_charaPanelList[m_nowChara].Play();
		SetLight(prevNo, m_nowChara);
		SetStatusBarTicket();
		SetNewIcon( prevNo ) ;
		SetPage();
	}

	private void SetPage()
	{
		//ここまでにキャラの切り替えを終わらせておく
		if (onSetChara != null)
			onSetChara(m_charaList[m_nowChara]);

		// The caller's onSetChara and onDragEnd callbacks run before recentering, so m_nowChara
		// must already hold the new index.
		if (onDragEnd != null)
			onDragEnd();
        
		//こっちに変更して色々連動させる
		m_center.CenterOn(m_charaPanelList[m_nowChara].transform);

		BCR_LocalSaveManager.Instance.AddReleaseMarshaling(m_charaList[m_nowChara].GetID());
		//ローカルセーブにキャラ切り替え記録保存
		BCR_LocalSaveManager.Instance.AddReleaseChange(m_charaList[m_nowChara].GetID());

		//選択したキャラを渡す
		if( BCF_OutGame_Database.Instance.GetBattleCharaChange() != null )
		{
			BCF_OutGame_Database.Instance.GetBattleCharaChange().SetChangeID( m_charaList[m_nowChara].GetID() );
		}
		else
		{
			BCF_OutGame_Database.Instance.InitializeBattleCharaChange();
			BCF_OutGame_Database.Instance.GetBattleCharaChange().SetChangeID( m_charaList[m_nowChara].GetID() );
		}
	}

	private void SetPage(int _no)
	{
		if (m_nowChara >= m_charaCount)
		{
			_no = 0;
		}
		if (m_nowChara < 0)
		{
			m_nowChara = _no - 1;
		}
		m_nowChara = _no;
		SetPage();
	}

	private void OnSetCenter()
	{
	}

	private void SetLight(int _prev, int _now)
	{
		int prev = _prev;
		int now = _now;
		// Folds duplicate indexes onto the two real lights: panel 2 maps to light 0 and panel 3 to
		// light 1.
		if( m_specialSet )
		{
			if( prev >= SPECIAL_NUM )
				prev -= SPECIAL_NUM;
			if( now >= SPECIAL_NUM )
				now -= SPECIAL_NUM;
		}
		m_lightList[prev].enabled = false;
		m_lightList[now].enabled = true;
	}

	private void SetStatusBarTicket()
	{
		BCF_OutGame_StatusBar.Instance.SetTicketCharater(m_charaList[m_nowChara]);
	}

	private void SetNewIcon( int _prev )
	{
		int prev = _prev;

		// The panel list includes duplicates, so its icon uses the raw index; the light icon list
		// needs the folded one.
		m_charaPanelList[_prev].NewIconActive( false );

		if( m_specialSet ) 
		{
			if( prev >= SPECIAL_NUM )
				prev = prev - SPECIAL_NUM;
		}

		m_lightNewObjList[prev].SetActive( false );
	}

	/// <summary>
	/// ドラッグ開始位置保存
	/// </summary>
	private void OnDragStartItem()
	{
		m_startPos = m_charaPanelList[ m_nowChara ].transform.position;
	}

	/// <summary>
	/// ドラッグの移動量に応じてパネルの見た目位置を変更
	/// </summary>
	private void OnDragItem( Vector2 delta )
	{
		// Example: a drag with delta.x 100 lowers the recorded start x by 1, biasing the
		// comparison in OnDragEndItem.
		float force = delta.x * m_dragForce;
		m_startPos.x -= force;
	}

	/// <summary>
	/// ドラッグ開始と終了を比べてページ変更
	/// </summary>
	private void OnDragEndItem()
	{
		Vector3 dragEndPos = m_charaPanelList[ m_nowChara ].transform.position;
		// A leftward move of the current panel advances and a rightward move goes back; equal
		// positions change nothing.
		if( m_startPos.x > dragEndPos.x )
		{			
			SetNextPage();
		}
		else if( dragEndPos.x > m_startPos.x )
		{	
			SetPrevPage();
		}
	}

	private void Cleanup()
	{
		for (int i = 0; i < m_charaPanelList.Count; i++)
		{
			m_charaPanelList[i].transform.parent = null;
			Destroy(m_charaPanelList[i].gameObject);
		}

		for (int i = 0; i < m_lightList.Count; i++)
		{
			// Each light sprite sits under its instantiated light prefab, which is what gets
			// detached and destroyed.
			m_lightList[i].transform.parent.parent = null;
			Destroy(m_lightList[i].transform.parent.gameObject);
		}

		m_charaPanelList.Clear();
		m_charaList.Clear();
		m_lightList.Clear();
		m_lightNewObjList.Clear();
	}

	private void Start()
	{
	}
	
	private void Update()
	{
	}
}
