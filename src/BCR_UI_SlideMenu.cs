/*
 * Drives a slide-out menu with a state machine over Close, OpenAnim, Open, Drag and CloseAnim.
 * Start builds one button per displayed menu entry, but Update does nothing until UnLock is
 * called, because Awake sets the lock. In Close or Open, a touch that begins and then moves enters
 * Drag. Its release plays the slide clip forward to open or backward to close. The animation
 * states switch the colliders and the scroll view when the clip stops, and the button handlers
 * start the same animations after their own checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class BCR_UI_SlideMenu : MonoBehaviour
{
  public enum State
  {
    Close,      // 閉じてる
    CloseAnim,  // 閉じてる最中
    Open,       // 開いてる
    OpenAnim,   // 開いてる最中
    Drag,       // ドラッグ中
  }

  public const float SlidePosX = 24.0f;

  [SerializeField]
  private GameObject m_menuButttonPrefab;

  [SerializeField]
  private UIScrollView m_scrollView;

  [SerializeField]
  private UIGrid m_grid;

  [SerializeField]
  private BoxCollider m_collider;

  [SerializeField]
  private BoxCollider m_bgCollider;

  [SerializeField]
  private BCR_UIButton m_menuButton;

  [SerializeField]
  private Transform m_topLocator;

  [SerializeField]
  private Transform m_bottomLocator;

  [SerializeField]
  private AnimationClip m_slideAnim;

  private BoxCollider m_menuCollider;
  private Animation m_anim;
  private State m_state;
  private List<BCR_UIMenuButton> m_menuButtonList;
  private Touch m_touch;
  private bool m_lock;
  private bool m_slideLock;
  private bool m_firstOpen;

  public struct Touch
  {
    public BCR_TPS_Input.Touch touch;
    public Vector2 startPos;
    public Vector2 totalPos;
    public State startState;
    public bool isOut;
    public bool isTutorial;
  }

	#region 関数
	/// <summary>
	/// True in every state except Close, including the animation and drag states.
	/// </summary>
	public bool IsOpen() {
		return m_state != State.Close;
	}

  public bool IsClose()
  {
    return m_state == State.Close;
  }

  public bool IsDrag()
  {
    return m_state == State.Drag;
  }

  /// <summary>
  /// Orders grid children by ascending menu id; returns 0 only when neither child has a
  /// BCR_UIMenuButton.
  /// </summary>
  public static int SortId( Transform a, Transform b ) 
  {
    var aa = a.GetComponent<BCR_UIMenuButton>();
    var bb = b.GetComponent<BCR_UIMenuButton>();

    if( aa == null && bb == null ) {
    	return 0;
    }

    return aa.GetId() - bb.GetId();
  }

  private void Awake() 
  {
    m_lock = true;
  }

  private void Start() 
  {
    m_grid.sorting = UIGrid.Sorting.Custom;
    m_grid.onCustomSort = SortId;


    m_menuCollider = GetComponent<BoxCollider>();
    if( m_menuCollider != null ) {
      m_menuCollider.enabled = false;
    }

    m_anim = GetComponent<Animation>();

    m_menuButtonList = new List<BCR_UIMenuButton>();       

    SetUp();

    BCR_TPS_Input.Initialize();
  }

  private void Update() 
  {
    if( m_lock )
    {
      return;
    }

    if( BCF_OutGame_StatusBar.Instance.IsInput() == false )
    {
      return;
    }

    BCR_TPS_Input.Update();

    m_touch.touch = BCR_TPS_Input.GetTouch(0);

    // Until the first open has finished, the scroll list is pinned to its start on each frame of
    // the opening clip.
    if( m_state == State.OpenAnim )   //開いてる最中
    {
      if( m_firstOpen == false ) {
        m_scrollView.SetDragAmount(0, 0, false);
      }

      if( IsPlayAnimation() == false )
      {
        m_menuButton.collider.enabled = true;
        m_scrollView.enabled = true;
        m_touch.isOut = false;
        m_firstOpen = true;
        m_state = State.Open;
      }
    }
    else if( m_state == State.CloseAnim )  //閉じてる最中
    {
      if( IsPlayAnimation() == false )
      {
      	if( m_menuCollider != null ) {
      		m_menuCollider.enabled = false;
      	}

        m_touch.isOut = false;

        // The scroll view is switched on only for the reset so the list returns to its start, then
        // left off while the menu is closed.
        m_scrollView.enabled  = true;
        m_scrollView.ResetPosition();
        m_scrollView.enabled = false;

        m_menuButton.collider.enabled = true;
        m_collider.enabled = false;
        m_bgCollider.enabled = false;

        m_state = State.Close;
      }
    }
    else if(( m_state == State.Close) || ( m_state == State.Open ) )
    {
      // New touches are read only while resting in Close or Open, and only when no lock, scene
      // change, tutorial window, popup or hidden status bar blocks them.
      if(m_slideLock == true)
      {
        return;
      }

      if(OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsSceneChange())
      {
        return;
      }

      if( OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.IsTutorialOpen() )
      {
        return;
      }

      if( BCR_PopupManager.Instance.IsOpen() )
      {
        return;
      }

      if( BCF_OutGame_StatusBar.IsActiveSelf() == false )
      {
        return;
      }

      if( m_touch.touch.phase == TouchPhase.Began )
      {
        m_touch.startPos = m_touch.touch.position;

        if( m_state == State.Close )
        {
          // The out-of-band check runs only when a touch begins on a closed menu; the flag is
          // cleared when either animation finishes.
          m_touch.isOut = IsOut();
        }

        m_touch.isTutorial = IsTutorial();
      }
      else if( m_touch.touch.phase == TouchPhase.Moved )
      {
        if(m_touch.isOut||m_touch.isTutorial)
        {
          return;
        }

        if( m_state == State.Open )
        {
          // totalPos is set only here and at the Close branch, never during the drag, so its x
          // decides the release: 460 from Open leads to a close, and zero from Close leads to an
          // open.
          m_touch.totalPos = new Vector2( 460.0f, 0.0f );
          m_touch.startState = m_state;
          m_state = State.Drag;
        }
        else if( m_state == State.Close )
        {
          // A closed menu starts dragging only from the left edge: a touch beginning at x 30
          // pixels is ignored, while one at 20 starts a drag.
          if( m_touch.startPos.x > SlidePosX ) 
          {
            return;
          }

          m_touch.totalPos = Vector2.zero;

          m_touch.startState = m_state;
          m_state = State.Drag;
        }
      }
    }
    else if( m_state == State.Drag )
    {
      if( m_touch.touch.phase == TouchPhase.Ended ||  m_touch.touch.phase == TouchPhase.Canceled )
      {
        if( m_touch.totalPos.x <= 0.0f )
        {
          PlayOpenAnimation();  
        }
        else
        {
          PlayCloseAnimation();
        }
      }
    }
  }

  /// <summary>
  /// Adds a prefab instance under the grid and wires its click to OnClickMenuButton; returns null
  /// if the prefab lacks BCR_UIMenuButton.
  /// </summary>
  private BCR_UIMenuButton CreateMenuButton( BCR_List_Menu _menuParam ) 
  {
    var obj = NGUITools.AddChild( m_grid.gameObject, m_menuButttonPrefab );

    var menuButton = obj.GetComponent<BCR_UIMenuButton>();
    if( menuButton != null )
    {
      menuButton.SetUp( _menuParam, OnClickMenuButton );
    }

    return menuButton;
  }

  #region 外部で動いてるか判定
  /// <summary>
  /// True when the touch start lies at or above the top locator or at or below the bottom locator,
  /// both projected to the screen through the system camera; false when no camera is found.
  /// </summary>
  private bool IsOut()
  {
    var camera = OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.GetSystemCamera();
    if( camera != null )
    {
      Vector3 top = camera.WorldToScreenPoint(m_topLocator.transform.position );
      Vector3 bottom = camera.WorldToScreenPoint(m_bottomLocator.transform.position );

      if( (top.y <= m_touch.startPos.y) ||
         (bottom.y >= m_touch.startPos.y ) )
      {
        return true;
      }
    }

    return false;

  }
  #endregion

  #region チュートリアル中判定
  /// <summary>
  /// Blocks menu input until the OutgameEnd tutorial is cleared, except in the OutgameStart state
  /// while the tutorial battle progress flag is set.
  /// </summary>
  private bool IsTutorial()
  {
    bool ret = true;

    BCR_UserData_Status status = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status();

    if( status.IsClearTutorial( BCR_UserData_Status.TutorialState.OutgameEnd ) == false )
    {
      BCR_UserData_Status.TutorialState tutorial_state = status.GetTutorialState();

      if( tutorial_state == BCR_UserData_Status.TutorialState.OutgameStart && status.IsProgress( BCF_OutGame_Battle.TutorialBattleProgress) == true )
      {
        ret = false;  //戦闘中
      }
    }
    else
    {
      ret = false;
    }

    return ret;
  }
  #endregion

  #region ステート
  public State GetState()
  {
    return m_state;
  }
  #endregion

  /// <summary>
  /// Only entries with display equal to 1 get a button; the grid is then laid out by SortId and the
  /// scroll view is reset.
  /// </summary>
  public void SetUp()
  {
    if( OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance != null ) 
    {
      List<BCR_List_Menu> menuParamList = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetMenu();

      // 表示するメニューを生成する
      if( menuParamList != null ) 
      {
        foreach( var param in menuParamList ) 
        {
          if( param.display == 1 )
          { 
            var menuButton = CreateMenuButton( param );
            m_menuButtonList.Add( menuButton );
          }
        }
      }
    }
    m_grid.Reposition();
    m_scrollView.ResetPosition();
  }

  public void Lock()
  {
    m_lock = true;
  }

  public void UnLock()
  {
    m_lock = false;
  }

  public void SlideLock()
  {
    m_slideLock = true;
  }

  public void SlideUnLock()
  {
    m_slideLock = false;
  }

  public bool IsPlayAnimation()
  {
    return animation.isPlaying;
  }

  #region ボタン押下
  /// <summary>
  /// Toggles the menu from the button: it opens from Close with the clip from its start and closes
  /// from Open. Presses are ignored in other states, or while input, animation, tutorial, scene
  /// change or network activity blocks them.
  /// </summary>
  public void OnClickDragDropMenuButton()  //ドラッグスライドボタン
  {
    if( BCF_OutGame_StatusBar.Input() == false )
    {
      return;
    }

    if( IsPlayAnimation() == true )
    {
      return;
    }

    if( IsTutorial() == true )
    {
      return;
    }

    if(OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsSceneChange())
    {
      return;
    }

    if(BCR_NetworkInterface.IsBusy() == true)
    {
      return;
    }

    if( m_state == State.Close )
    {
      PlayOpenAnimation(0.0f);
    }
    else if( m_state == State.Open )
    {
      PlayCloseAnimation();
    }
  }

  public void OnClickMenuOutside() //メニュー外
  {
    if( IsPlayAnimation() == true )
    {
      return;
    }
    
    // A tap that is part of a moving touch does not count as a click outside, so a drag does not
    // close the menu.
    if( m_touch.touch.phase == TouchPhase.Moved )
    {
      return;
    }

    if(BCR_NetworkInterface.IsBusy() == true)
    {
        return;
    }

    if( m_state == State.Open ) 
    {
      PlayCloseAnimation();
    }
  }

  public void OnClickMenuButton( BCR_UIMenuButton _btn ) //メニューボタンが押された
  {
    if(BCR_NetworkInterface.IsBusy() == true)
    {
      return;
    }

    // Colliders on all buttons are turned off so no second selection lands while the menu closes.
    if( OBMEREX_IEnumerableExtensions.IsNullOrEmpty<BCR_UIMenuButton>( m_menuButtonList) == false ) 
    {
      for( int i = 0; i < m_menuButtonList.Count; i++)
      {
        m_menuButtonList[i].SetCollider( false );
      }
    }

    PlayCloseAnimation();
  }
  #endregion
  #region アニメーション
  private void PlayOpenAnimation( float _normalizedTime = 0.0f ) //開くアニメーション
  {
    if( m_state == State.Open ) 
    {
      return;
    }

    if( IsPlayAnimation() == true )
    {
      return;
    }

    if( m_slideAnim == null )
    {
      return;
    }

    foreach( var button in m_menuButtonList ) 
    {
      button.SetNew();
    }

    foreach( var button in m_menuButtonList ) 
    {
      button.SetCollider( true );
    }

    // The toggle button stays unclickable until the opening clip ends, when Update turns it back
    // on.
    m_menuButton.collider.enabled   = false;

    m_state = State.OpenAnim;

    m_anim[m_slideAnim.name].speed           = 1.0f;
    m_anim[m_slideAnim.name].normalizedTime  = _normalizedTime;     

    m_collider.enabled   = true;
    m_bgCollider.enabled = true;
    m_anim.Play(m_slideAnim.name);
  }

  private void PlayCloseAnimation( float _normalizedTime = 1.0f ) //閉じるアニメーション
  {   
    if( m_state == State.Close )
    {
    	return;
    }

    if( IsPlayAnimation()  == true )
    {
      return;
    }

    if( m_slideAnim == null )
    {
      return;
    }

    foreach( var button in m_menuButtonList ) 
    {
      button.SetCollider( false );
    }

    m_menuButton.collider.enabled   = false;
    m_scrollView.enabled = false;

    // Negative speed from normalized time 1 plays the open clip from its end back to its start, so
    // one clip serves both directions.
    m_anim[m_slideAnim.name].speed           = -1.0f;  //逆再生
    m_anim[m_slideAnim.name].normalizedTime  = _normalizedTime;

    m_anim.Play(m_slideAnim.name);

    m_state = State.CloseAnim;
  }

  /// <summary>
  /// Poses the object at one point of the slide clip without leaving it playing: the state is
  /// enabled, sampled and then disabled again.
  /// </summary>
  private void SampleAnimation( float _normalizedTime ) 
  {
    animation[m_slideAnim.name].enabled = true;
    animation[m_slideAnim.name].weight = 1.0f;
    animation[m_slideAnim.name].normalizedTime = _normalizedTime;
    animation.Sample();
    animation[m_slideAnim.name].enabled = false;
  }
  #endregion
	#endregion
}
