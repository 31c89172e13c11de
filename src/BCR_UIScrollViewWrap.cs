using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Scroll View wrap
/// </summary>
public class BCR_UIScrollViewWrap : MonoBehaviour
{
    /// <summary> Momentum amount </summary>
    public const int MomentumAmount = 100;
    /// <summary> Smooth drag start </summary>
    public const bool SmoothDragStart = false;

    /// <summary> rootPanel depth </summary>
    [HideInInspector, SerializeField] private int m_rootPanelDepth = 20;
    /// <summary> Scroll View Type </summary>
    [SerializeField] private ScrollViewType m_scrollViewType;
    /// <summary> For window </summary>
    [SerializeField] private bool m_isWindow;
    /// <summary> Scroll view </summary>
    [SerializeField] private UIScrollView m_scrollView;
    /// <summary> wrap content </summary>
    [SerializeField] private BCR_UIWrapContent m_wrapContent;
    /// <summary> backgound </summary>
    [SerializeField] private UISprite m_background;
    /// <summary> Scroll Bar </summary>
    [SerializeField] private UIScrollBar m_scrollBar;
    /// <summary> Scroll Bar Offset </summary>
    [SerializeField] private ScrollBarOffset m_scrollBarOffset;
    /// <summary> m_scrollBarTopWidget </summary>
    [SerializeField] private UIWidget m_scrollBarTopWidget = null;
    /// <summary> ScrollBar bottom widget </summary>
    [SerializeField] private UIWidget m_scrollBarBottomWidget = null;
    /// <summary> Center point of communication </summary>
    [SerializeField] private Transform m_centerPoint;
    /// <summary> For centre spring strength </summary>
    [SerializeField] private float m_centerSpringStrength;
    /// <summary> For destroy tween left </summary>
    [SerializeField] private TweenPositionParam m_destroyTweenLeft;
    /// <summary> For destroy tween up </summary>
    [SerializeField] private TweenPositionParam m_destroyTweenUp;
    /// <summary> Scroll Bar perfab </summary>
    [HideInInspector, SerializeField] private GameObject m_scrollBarPerfab;
    /// <summary> Content perfab </summary>
    [HideInInspector, SerializeField] private GameObject m_itemPrefab;
    /// <summary> Is battle chapter </summary>
    [SerializeField] private bool m_isBattleChapter;

    /// <summary> Panel </summary>
    private UIPanel m_panel;
    /// <summary> Items </summary>
    private List<Item> m_items;
    /// <summary> m_state </summary>
    private State m_state = State.Ready;
    /// <summary> m_tweenScrollView </summary>
    private UITweener m_tweenScrollView;
    /// <summary> Is end destroy bottom item </summary>
    private bool m_isDestroyBottomItem = false;
    /// <summary> Destroy item </summary>
    private Item m_destroyItem;
    /// <summary> m_centerItem </summary>
    private Item m_centerItem;
    /// <summary> Is destroy to end at bottom loop item </summary>
    private bool m_isDestroyLoopBottomItem = false;
    /// <summary> Pool transform </summary>
    private Transform m_poolTransform;
    /// <summary> Poolsl </summary>
    private List<GameObject> m_pools;
    /// <summary> Item count </summary>
    private int m_itemCount;
    /// <summary> Max item count </summary>
    private int m_maxItemCount = 30;
  /// <summary> reset </summary>
  private bool m_isReset = false;
    /// <summary> m_scrollViewPrePosition </summary>
    private Vector3 m_scrollViewPrePosition;
    /// <summary> m_initPosition </summary>
    private Vector3 m_initPosition;
    /// <summary> m_initOffset </summary>
    private Vector2 m_initOffset;
    /// <summary> m_initEnd </summary>
    private bool m_initEnd;
    /// <summary> Item Type </summary>
    private System.Type m_itemType;
    /// <summary> m_initEndRuntime </summary>
    private float m_initEndRunTime = -1f;

    /// <summary> On initialize item </summary>
    public OnInitializeItem onInitializeItem;
    /// <summary> On click item </summary>
    public OnClickItem onClickItem;
    /// <summary> On destroy item </summary>
    public OnDestroyItem onDestroyItem;
    /// <summary> On loading </summary>
    public OnLoading onLoading;
    /// <summary> On finish move center </summary>
    public OnFinishMoveCenter onFinishMoveCenter;
    /// <summary> On pass center </summary>
    public OnPassCenter onPassCenter;
    /// <summary> On scroll bar value change </summary>
    public OnScrollBarValueChange onScrollBarValueChange;
    /// <summary> On drag started </summary>
    public UIScrollView.OnDragNotification onDragStarted;
    /// <summary> On drag finished </summary>
    public UIScrollView.OnDragNotification onDragFinished;
    /// <summary> On momentum move </summary>
    public UIScrollView.OnDragNotification onMomentumMove;
    /// <summary> On stopped moving </summary>
    public UIScrollView.OnDragNotification onStoppedMoving;
    /// <summary> On initialize end </summary>
    public System.Action onInitilizeEnd;

    public bool isLoadingIcon { get; set; }
    private bool isNormalScrollView { get; set; }

    #region Public Methods

    /// <summary>
    /// Returns true if ReadyComplete
    /// </summary>
    /// <returns>True if ReadyComplete</returns>
    public bool IsReadyComplete()
    {
        // Every state except Ready counts as ready, including drag and destroy states.
        return m_state != State.Ready;
    }

    /// <summary>
    /// Returns true if Idle
    /// </summary>
    /// <returns>True if Idle</returns>
    public bool IsIdle()
    {
        return m_state == State.Idle;
    }

    /// <summary>
    /// Returns true if is destory animation
    /// </summary>
    /// <returns>True if is destory animation</returns>
    public bool IsDestoryAnimation()
    {
        // MoveScrollView is included because it is the final phase of the removal sequence.
        return (m_state == State.DestroyLeft || m_state == State.DestroyUp || m_state == State.MoveScrollView);
    }

    /// <summary>
    /// Scroll view
    /// </summary>
    public UIScrollView GetScrollView()
    {
        if (m_scrollView == null)
        {
            m_scrollView = GetComponentInChildren<UIScrollView>();
        }
        return this.m_scrollView;
    }

    /// <summary>
    /// For scroll bar
    /// </summary>
    public UIScrollBar GetScrollBar()
    {
        return m_scrollBar;
    }

    /// <summary>
    /// Returns panel
    /// </summary>
    public UIPanel GetPanel()
    {
        // Both the cached panel and the cached wrap content are resolved lazily on first use and
        // kept afterwards.
        return m_panel = (m_panel == null) ? GetScrollView().panel : m_panel;
    }

    /// <summary>
    /// Returns wrap
    /// </summary>
    public BCR_UIWrapContent GetWrapContent()
    {
        return m_wrapContent = (m_wrapContent == null) ? GetComponentInChildren<BCR_UIWrapContent>() : m_wrapContent;
    }

    /// <summary>
    /// Returns background
    /// </summary>
    public UISprite GetBackground()
    {
        return m_background;
    }

    /// <summary>
    /// Returns items
    /// </summary>
    public List<Item> GetItems()
    {
        return m_items;
    }

    /// <summary>
    /// Returns items count
    /// </summary>
    public float GetItemCountInPanel()
    {
        // This is the number of rows that fit the clip height, possibly fractional. For example, a
        // 450-high clip with 100-high rows gives 4.5.
        return m_scrollView.panel.baseClipRegion.w / m_wrapContent.itemSize;
    }

    /// <summary>
    /// Returns top item
    /// </summary>
    private Item GetTopItem()
    {
        Item item = null;
        // The search starts at 0, so only rows above world y 0 can be found, and the result is
        // null if none is.
        float maxPosY = 0f;
        foreach (var c in m_items)
        {
            if (c.GetButton().transform.position.y > maxPosY)
            {
                maxPosY = c.GetButton().transform.position.y;
                item = c;
            }
        }
        return item;
    }

    /// <summary>
    /// Returns bottom item
    /// </summary>
    private Item GetBottomItem()
    {
        Item item = null;
        // The search starts at 0, so only rows below world y 0 can be found, and the result is
        // null if none is.
        float minPosY = 0f;
        foreach (var c in m_items)
        {
            if (c.GetButton().transform.position.y < minPosY)
            {
                minPosY = c.GetButton().transform.position.y;
                item = c;
            }
        }

        return item;
    }

    /// <summary>
    /// Returns true if scroll vew
    /// </summary>
    public bool CanScrollView(int _count)
    {
      // This is true only when the rows strictly exceed what the clip height holds.
      return m_scrollView.panel.baseClipRegion.w / m_wrapContent.itemSize < _count;
    }

    /// <summary>
    /// Sets enable panel
    /// </summary>
    public void SetEnablePanel(bool _enabled)
    {
        m_scrollView.panel.enabled = _enabled;
    }

        /// <summary>
    /// Refreshs panel
    /// </summary>
    public void RefreshPanel()
    {
      m_scrollView.panel.Refresh();
    }

    /// <summary>
    /// Sets max item count
    /// </summary>
    public void SetMaxItemCount(int _max)
    {
        m_maxItemCount = _max;
    }

    /// <summary>
    /// Resets position
    /// </summary>
    public void ResetPosition()
    {
        m_scrollView.ResetPosition();
        if (m_scrollBar != null)
        {
            // The foreground fills the whole track when the view is reset.
            m_scrollBar.foregroundWidget.height = m_scrollBar.backgroundWidget.height;
            if (!m_items.IsNullOrEmpty())
            {
                int adjust = 0;
                for (int i = 0; i < m_items.Count; ++i)
                {
                    var c = m_items[i];
                    c.oldPosition = c.transform.position;
                    c.transform.localPosition = new Vector3(0f, -m_wrapContent.itemSize * adjust, 0f);
                    ++adjust;
                }
            }
       }
    }

    /// <summary>
    /// Sets the enable collider using the specified enabled
    /// </summary>
    /// <param name="_enabled">The enabled</param>
    public void SetEnableCollider(bool _enabled)
    {
        if (m_items.IsNullOrEmpty())
        {
            return;
        }
        foreach (Item item in m_items)
        {
            if (item == null)
            {
                continue;
            }
            if (item.GetButton() != null)
            {
                BoxCollider[] args = item.GetButton().gameObject.GetComponentsInChildren<BoxCollider>();
                if (args.IsNullOrEmpty())
                {
                    continue;
                }
                foreach (BoxCollider c in args)
                {
                    c.enabled = _enabled;
                }
            }
        }
    }

    public void SetItemPrefab(GameObject prefab)
    {
        m_itemPrefab = prefab;
    }
    #endregion

    #region Unity methods
    /// <summary>
    /// Start this instance
    /// </summary>
    private void Start()
    {
        if (this.m_scrollView == null)
        {
            m_scrollView = GetComponentInChildren<UIScrollView>();
        }
        if (m_scrollBar == null)
        {
            m_scrollBar = GetComponentInChildren<UIScrollBar>();
        }
        if (m_wrapContent == null)
        {
            m_wrapContent = GetComponentInChildren<BCR_UIWrapContent>();
        }
        if (m_scrollBar == null)
        {
            CreateScrollBar();
        }

        if (Application.isPlaying)
        {
            //For Events
            this.m_scrollView.onDragStarted = OnDragStarted;
            this.m_scrollView.onDragFinished = OnDragFinished;
            this.m_scrollView.onMomentumMove = OnMomentumMove;
            this.m_scrollView.onStoppedMoving = OnStoppedMoving;
        }

        if (m_items == null)
        {
            m_items = new List<Item>();
        }
        if (m_pools == null)
        {
            m_pools = new List<GameObject>();
        }

        if (m_scrollView != null)
        {
            m_scrollView.momentumAmount = MomentumAmount;
            m_scrollView.smoothDragStart = SmoothDragStart;
        }
    }

    /// <summary>
    /// Update this instance
    /// </summary>
    private void Update()
    {
        UpdatePopup();
        UpdateCenter();
        UpdateAnimation();
        // This must run after UpdateCenter, which compares against last frame's scroll position.
        // Saving it first would make every crossing test see no movement.
        m_scrollViewPrePosition = m_scrollView.transform.position;
        // Each row's position and index are saved after the centre test for the same reason, so
        // the next frame compares against this frame.
        m_items.ForEach(c => { c.SetPreFrameData(); });
        // When the list does not overflow the panel, the rows are re-stacked from the top every
        // idle frame. Row i sits at -itemSize * i, for example at 0, -100 and -200 for an item
        // size of 100.
        if (m_state == State.Idle && !m_scrollView.shouldMoveVertically && !m_items.IsNullOrEmpty())
        {
          int adjust = 0;
          foreach (var c in m_items)
          {
              c.oldPosition = c.transform.position;
              c.transform.localPosition = new Vector3(0f, -m_wrapContent.itemSize * adjust, 0f);
              ++adjust;
          }
        }
        // Initialization finishes 0.2 seconds of real time after Initialize, so the panel and
        // bounds have settled before the start position is captured. The value -1 means no pending
        // end.
        if (!m_initEnd && m_initEndRunTime != -1 && Time.realtimeSinceStartup > m_initEndRunTime)
        {
            InitializeEnd();
        }
    }

    private void LateUpdate()
    {
        if (!m_initEnd && !isNormalScrollView)
        {
            // Until initialization ends, the scroll bar is forced invisible every frame after NGUI
            // may have shown it. Lists that fit in the panel skip this.
            m_scrollBar.alpha = 0f;
        }
    }

    /// <summary>
    /// Raises the destroy event
    /// </summary>
    private void OnDestroy()
    {
        // Setting this state first makes any later Initialize call on this object return at once.
        m_state = State.DestroyScrollView;
        if (m_scrollBar != null)
        {
            m_scrollBar.gameObject.SetActive(false);
            m_scrollBar = null;
        }

        if (BCR_OutGameManager.Instance != null && m_itemType != null)
        {
            // When rows came from the shared pool (an item type was given), they are handed back
            // to it instead of being destroyed with this object.
            for (int i = 0; i < m_items.Count; ++i)
            {
                BCR_OutGameManager.Instance.Pool(m_items[i].transform.gameObject);
            }
        }
    }

    /// <summary>
    /// Update popup
    /// </summary>
    private void UpdatePopup()
    {
        if (m_isWindow)
        {
            // While a popup is animating, the list is re-laid out each frame. Once the popup is no
            // longer animating, the window flag is cleared for good and this check stops.
            if (m_state == State.Ready || m_state == State.Idle)
            {
                if (BCR_PopupManager.Instance.IsOpenAnimation())
                {
                    ResetPosition();
                    BCR_PopupManager.Instance.RefreshPanel();
                }
                else
                {
                    m_isWindow = false;
                }
            }
        }
    }

    /// <summary>
    /// It updates for center
    /// </summary>
    private void UpdateCenter()
    {
        if (m_centerPoint == null)
        {
            return;
        }

        UIPanel panel = m_scrollView.panel;
        foreach (var item in m_items)
        {
            // The panel's world corners give the bottom (index 0) and top (index 1) limits used to
            // filter out rows that were outside the clip area.
            var passCenter = item.IsPassCenter(m_centerPoint.position.y, panel.worldCorners[0].y, panel.worldCorners[1].y);
            if (passCenter != Item.PassCenter.None)
            {
                // The scroll view moving down in world space means the content moves down, so only
                // rows crossing upward relative to the centre are reported in this direction.
                if (m_scrollViewPrePosition.y > m_scrollView.transform.position.y)
                {
                    if (passCenter == Item.PassCenter.Up)
                    {
                        if (onPassCenter != null)
                        {
                            onPassCenter(item, passCenter);
                        }
                    }
                }
                if (m_scrollViewPrePosition.y < m_scrollView.transform.position.y)
                {

                    if (passCenter == Item.PassCenter.Down)
                    {
                        if (onPassCenter != null)
                        {
                            onPassCenter(item, passCenter);
                        }
                    }
                }
            }
        }
    }

    #region Animation
    /// <summary>
    /// Update animation
    /// </summary>
    private void UpdateAnimation()
    {
        // Removal animations only run for fixed-length lists.
        if (m_scrollViewType == ScrollViewType.Unlimited)
        {
            return;
        }
        if (m_state == State.DestroyLeft)
        {
            UpdateAnimDestroyLeft();
        }
        // This is a separate if rather than an else-if, so the up phase begun by the left phase
        // is checked in the same frame.
        if (m_state == State.DestroyUp)
        {
            UpdateAnimDestroyUp();
        }
        else if (m_state == State.MoveScrollView)
        {
            UpdateAnimMoveScrollView();
        }
    }
    #endregion
    #endregion

    #region DestroyItem
    /// <summary>
    /// Destroies begin
    /// </summary>
    private void DestroyBegin()
    {
        // Removal locks wrapping, dragging and global input until DestroyEnd restores all three.
        m_state = State.DestroyLeft;
        m_wrapContent.UpdateWrapContent = false;
        m_scrollView.enabled = false;
        BCR_MainSystem.Instance.InputEnable(false);
    }

    /// <summary>
    /// Destroies end
    /// </summary>
    private void DestroyEnd()
    {
        m_wrapContent.UpdateWrapContent = true;
        m_scrollView.enabled = true;
        BCR_MainSystem.Instance.InputEnable(true);
        if (onDestroyItem != null)
        {
            onDestroyItem();
        }
        // The state is set to Idle last, after the callback, so the callback still sees the
        // removal in progress.
        m_state = State.Idle;
    }

    #region Animation

    private void UpdateAnimDestroyLeft()
    {
        if (!m_items.IsNullOrEmpty())
        {
            // Any row's tween still running holds the phase open. With no rows, the next phase
            // begins immediately.
            if (m_items.Any((c) => { return c.IsAnimation(); }))
            {
                return;
            }
        }
        BeginAnimDestroyUp();
    }

    /// <summary>
    /// Begins the anim destroy up
    /// </summary>
    private void BeginAnimDestroyUp()
    {
        m_destroyItem.GetButton().gameObject.SetActive(false);
        bool isNext = false;
        // Only rows after the removed one in list order are shifted up by one item size. Earlier
        // rows stay where they are.
        for (int i = 0; i < m_items.Count; ++i)
        {
            Item item = m_items[i];
            if (isNext)
            {
                Transform trans = item.GetButton().transform;
                Vector3 newPos = new Vector3(trans.localPosition.x, trans.localPosition.y + m_wrapContent.itemSize, trans.localPosition.z);
                item.tween = PlayTweenPosition(TweenGroup.MoveUpItem, item.GetButton().gameObject, newPos);
            }
            if (!isNext && item == m_destroyItem)
            {
                isNext = true;
            }
        }
        m_state = State.DestroyUp;
    }

    /// <summary>
    /// Updates the anim destroy up
    /// </summary>
    private void UpdateAnimDestroyUp()
    {
        if (!m_items.IsNullOrEmpty())
        {
            if (m_items.Any((c) =>{ return c.IsAnimation(); }))
            {
                return;
            }
        }
        BeginAnimMoveScrollView();
    }

    /// <summary>
    /// Begin animation move scroll view
    /// </summary>
    private void BeginAnimMoveScrollView()
    {
        // The scroll view returns to the position captured when initialization ended.
        m_tweenScrollView = PlayTweenPosition(TweenGroup.MoveUpScrollView, m_scrollView.gameObject, m_initPosition);
        m_state = State.MoveScrollView;
    }

    /// <summary>
    /// Update animation move scroll view
    /// </summary>
    private void UpdateAnimMoveScrollView()
    {
        // A tween component disables itself when done, which ends the removal.
        if (!m_tweenScrollView.enabled)
        {
            DestroyEnd();
        }
    }
    #endregion
    #endregion

    #region Create Item
    /// <summary>
    /// Initializes the
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="_itemCnt">The item cnt</param>
    /// <param name="_onInitializeItem">The on initialize item</param>
    /// <param name="_onClickItem">The on click item</param>
    public void Initialize<T>(int _itemCnt, OnInitializeItem _onInitializeItem, OnClickItem _onClickItem, OnLoading _onLoading = null, int _maxCreateItemCnt = 0) where T : Component
    {
        m_itemType = typeof(T);
        this.Initialize(_itemCnt, _onInitializeItem, _onClickItem, _onLoading, _maxCreateItemCnt);
    }

    /// <summary>
    /// Initializes the
    /// </summary>
    /// <param name="_itemCnt">The item cnt</param>
    /// <param name="_onInitializeItem">The on initialize item</param>
    /// <param name="_onClickItem">The on click item</param>
    public void Initialize(int _itemCnt, OnInitializeItem _onInitializeItem, OnClickItem _onClickItem = null, OnLoading _onLoading = null, int _maxCreateItemCnt = 0)
    {
        // Once the owner is being destroyed, reinitialization is ignored.
        if (m_state == State.DestroyScrollView)
        {
            return;
        }

        m_state = State.Ready;
        m_itemCount = _itemCnt;
        if (m_scrollBar == null)
        {
            CreateScrollBar();
        }
        if (_maxCreateItemCnt > 0)
        {
            SetMaxItemCount(_maxCreateItemCnt);
        }
        // Colliders stay off until InitializeEnd, so rows cannot be clicked mid-setup.
        SetEnableCollider(false);
        // Except in battle chapters, wrap callbacks are detached during setup and reattached in
        // InitializeEnd.
        if (!m_isBattleChapter)
        {
            m_wrapContent.onInitializeItem = null;
        }

        m_items = new List<Item>();
        onInitializeItem = _onInitializeItem;
        onClickItem = _onClickItem;
        onLoading = _onLoading;
        isLoadingIcon = (_onLoading != null) ? true : false;
        isNormalScrollView = false;

        m_wrapContent.UpdateWrapContent = true;
        if (m_scrollViewType == ScrollViewType.Limited)
        {
            // When the maximum exceeds the item count, every item gets a real row. The list then
            // scrolls as a plain clamped view with no wrapping and no loading.
            if (m_maxItemCount > m_itemCount)
            {
                isLoadingIcon = false;
                m_wrapContent.UpdateWrapContent = false;
                m_scrollView.restrictWithinPanel = true;
                isNormalScrollView = true;
            }
        }
        // At most m_maxItemCount rows are built. For example, 100 items with a maximum of 30
        // creates 30 rows that wrap.
        int cnt = (m_itemCount >= m_maxItemCount) ? m_maxItemCount : m_itemCount;

        //Create wrap index
        if (m_scrollViewType == ScrollViewType.Limited)
        {
            // Fixed lists index from -(count-1) to 0, so 10 items gives -9..0, and real indices
            // are negated back in OnInitializeItemEvent.
            m_wrapContent.SetIndex(-m_itemCount + 1, 0);
        }
        else if (m_scrollViewType == ScrollViewType.Unlimited)
        {
            m_wrapContent.SetIndex(0, 0);
        }
        //Create items
        for (int i = 0; i < cnt; ++i)
        {
            Item item = CreateItem(i);
            m_items.Add(item);

            if (m_scrollViewType == ScrollViewType.Limited)
            {
              if (onInitializeItem != null)
              {
                  onInitializeItem(item.GetButton(), i);
              }
            }
            else if (m_scrollViewType == ScrollViewType.Unlimited)
            {
                // Endless lists fill only the first row here. The rest are filled by the wrap
                // callback once it is attached.
                if (i == 0)
                {
                    if (onInitializeItem != null)
                    {
                        onInitializeItem(item.GetButton(), i);
                    }
                }
            }
        }

        m_wrapContent.SortAlphabetically();

        ResetPosition();

        // Battle chapters become Idle immediately rather than after the delayed initialization
        // end.
        if (m_isBattleChapter)
        {
            m_state = State.Idle;
        }

        Transform topTrasm = null;
        if (!m_items.IsNullOrEmpty())
        {
            topTrasm = m_items.First().GetTransform();
        }
        InitializeScrollBar(topTrasm);
        // Real time is used here, so the delay still elapses when the time scale is zero.
        m_initEndRunTime = Time.realtimeSinceStartup + 0.2f;
        m_initEnd = false;
    }

    private void InitializeEnd()
    {
        // This guard makes the method run once per Initialize.
        if (m_initEnd)
        {
            return; 
        }
        m_initEnd = true;
        m_scrollView.UpdateScrollbars();

        m_initPosition = m_scrollView.transform.localPosition;
        UIPanel mPanel = m_scrollView.GetComponent<UIPanel>();
        if (mPanel != null)
        {
            m_initOffset = mPanel.clipOffset;
        }

        SetEnableCollider(true);

        // From here on, rewrapped rows are refilled through the event handler.
        m_wrapContent.onInitializeItem = OnInitializeItemEvent;
        if (!m_isBattleChapter)
        {
            m_state = State.Idle;
        }
        if (onInitilizeEnd != null)
        {
            onInitilizeEnd();
        }
    }
    #endregion

    #region Initialize Scroll Bar
    private void InitializeScrollBar(Transform _topTransform)
    {
        if (m_scrollBar != null)
        {
            if (_topTransform != null)
            {
                if (m_scrollBarTopWidget == null)
                {
                    m_scrollBarTopWidget = NGUITools.AddChild<UIWidget>(m_scrollView.gameObject);
                    m_scrollBarTopWidget.name = "TopScrollBar";
                    m_scrollBarTopWidget.width = 2;
                    m_scrollBarTopWidget.height = 2;
                }
                m_scrollBarTopWidget.transform.position = _topTransform.position;
                // The top marker sits half a row above the first row's centre, at its top edge.
                m_scrollBarTopWidget.transform.AddLocalPositionY(m_wrapContent.itemSize * 0.5f);
                if (m_scrollBarBottomWidget == null)
                {
                    m_scrollBarBottomWidget = NGUITools.AddChild<UIWidget>(m_scrollView.gameObject);
                    m_scrollBarBottomWidget.name = "BottomScrollBar";
                    m_scrollBarBottomWidget.width = 2;
                    m_scrollBarBottomWidget.height = 2;
                }

                // The bottom marker sits half a row below the last index. For example, a minimum
                // index of -9, an item size of 100 and zero offsets gives -950. This marker and
                // the top one give the scroll bounds the full list length rather than only the
                // built rows.
                var offsetY = -(Mathf.Abs(m_wrapContent.minIndex) + 0.5f) * m_wrapContent.itemSize
                 + m_wrapContent.transform.localPosition.y
                 - m_scrollView.boundsOffsetMin;
                m_scrollBarBottomWidget.transform.localPosition = new Vector3(0, offsetY, 0);
            }
            else
            {
                ClearScrollBar();
            }

            if (!isNormalScrollView)
            {
                m_scrollBar.alpha = 0f;
            }
        }
    }

    /// <summary>
    /// Clears the scroll bar
    /// </summary>
    public void ClearScrollBar()
    {
        if (m_scrollBarTopWidget != null)
        {
            m_scrollBarTopWidget.transform.SetLocalPositionY(0f);
        }
        if (m_scrollBarBottomWidget != null)
        {
            m_scrollBarBottomWidget.transform.SetLocalPositionY(0f);
        }
    }
    #endregion

    #region Clear
    /// <summary>
    /// Clears the
    /// </summary>
    /// <param name="_isPool">The is pool</param>
    public void Clear(bool _isPool = false)
    {
        isNormalScrollView = false;
        m_isDestroyBottomItem = false;
        m_isDestroyLoopBottomItem = false;
        if (m_items != null)
        {
            // Children are copied first because pooling or unparenting changes the wrap content's
            // child list while it would be iterated.
            List<Transform> args = new List<Transform>();
            if (m_wrapContent != null)
            {
                for (int i = 0; i < m_wrapContent.transform.childCount; ++i)
                {
                    Transform child = m_wrapContent.transform.GetChild(i);
                    args.Add(child);
                }
            }
            for (int i = 0; i < args.Count; ++i)
            {
                Transform trans = args[i];
                if (_isPool)
                {
                    PoolObject(trans.gameObject);
                }
                else
                {
                    // The row is detached before it is disabled, so it leaves the wrap content at
                    // once rather than when destroyed at frame end.
                    trans.parent = null;
                    trans.gameObject.SetActive(false);
                    if (m_itemType != null)
                    {
                        BCR_OutGameManager.Instance.Pool(trans.gameObject);
                    }
                    else
                    {
                        Destroy(trans.gameObject);
                    }
                }
            }
            m_items.Clear();
        }
    }
    #endregion

    #region Not using
    public void EndLoadingScrollView(int _itemCnt)
    {
        m_state = State.Idle;
        HideLoadingIcon();
        SetEnableItems(true);
        // The loaded item count maps to a minimum wrap index of its negation.
        int minIndex = -_itemCnt;
        if (m_wrapContent.minIndex == minIndex)
        {
            return;
        }
      m_wrapContent.minIndex = minIndex;
    }
    #endregion
    #region Create Item
    //Create
    /// <summary>
    /// Creates item
    /// </summary>
    /// <param name="index">The index</param>
    /// <returns>The Items</returns>
    public Item CreateItem(int index)
    {
        if (m_itemPrefab == null)
        {
            Debug.LogWarning("contentPrefab is not found.");
            return null;
        }

        // A row is reused from the local pool before anything new is instantiated.
        GameObject obj = GetPooledObject();
        if (obj == null)
        {
            if (m_itemType == null)
            {
                obj = Instantiate(m_itemPrefab) as GameObject;
            }
            else
            {
                obj = BCR_OutGameManager.Instance.Instantiate(m_itemPrefab, m_itemType);
            }
        }

        // Rows take the wrap content's layer, so the panel's camera renders them and sends them
        // input.
        OBMEREX_Utility_Function.SetLayerInChildren(obj, m_wrapContent.gameObject.layer);

        obj.transform.parent = m_wrapContent.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        BCR_UIButton btn = obj.GetComponent<BCR_UIButton>();

        bool isChild = false;
        // The button may sit on the root or on a direct child, and the child case makes the Item
        // track the parent transform.
        if (btn == null)
        {
            foreach (Transform trans in obj.transform)
            {
                btn = trans.GetComponent<BCR_UIButton>();
                if (btn != null)
                {
                    isChild = true;
                    break;
                }
            }
            if (btn == null)
            {
                Debug.LogError("[UIScrollViewItem] Not found BCR_UIButton");
            }
        }

        btn.onClickBCR = OnClickItemEvent;
        Item item = new Item(btn, index, isChild);
        return item;
    }

    public void AddItem()
    {
        // The count is re-derived from the rows actually built before growing by one.
        m_itemCount = m_items.Count;
        m_itemCount++;
        
        m_wrapContent.SetIndex(-m_itemCount + 1, 0);
        int index = m_items.Count;
        Item item = CreateItem(index);
        m_items.Add(item);
        var bottomItem = GetBottomItem();
        var pos = item.transform.localPosition;
        // The new row goes one item size below the current lowest row.
        item.transform.localPosition = new Vector3(pos.x, bottomItem.transform.localPosition.y - m_wrapContent.itemSize, pos.z);
        if (onInitializeItem != null)
        {
            onInitializeItem(item.GetButton(), index);
        }
    }

    public void DestroyItems(List<BCR_UIButton> _btns)
    {
    }
    #endregion


    #region Destroy Item Method
    /// <summary>
    /// Destroy item
    /// </summary>
    public void DestroyItem(Item _item, OnDestroyItem _onDestroyItem = null)
    {
        if (!IsIdle())
        {
            return;
        }
        // The row is matched by index, not by reference. Only an idle list accepts a removal, so
        // requests made during any other state are dropped.
        m_destroyItem = m_items.FirstOrDefault((c) => { return c.index == _item.index; });
        if (m_destroyItem == null)
        {
            return;
        }
        onDestroyItem = _onDestroyItem;
        DestroyBegin();
        m_destroyItem.isDestroy = true;
        Transform trans = m_destroyItem.GetButton().transform;
        // The row slides off by one screen width to the left, keeping its height.
        Vector3 pos = new Vector3(-Screen.width, trans.localPosition.y, trans.localPosition.z);
        m_destroyItem.tween = PlayTweenPosition(TweenGroup.MoveLeftItem, m_destroyItem.GetButton().gameObject, pos);
    }
    #endregion
    /// <summary>
    /// Plays the tween position using the specified _group
    /// </summary>
    private UITweener PlayTweenPosition(TweenGroup _group, GameObject _obj, Vector3 _position)
    {
        UITweener tween = null;
        if (_group == TweenGroup.MoveLeftItem)
        {
            tween = TweenPosition.Begin(_obj, m_destroyTweenLeft.duration, _position);
            tween.tweenGroup = (int)TweenGroup.MoveLeftItem;
            tween.animationCurve = m_destroyTweenLeft.curve;
        }
        else if (_group == TweenGroup.MoveUpItem)
        {
            tween = TweenPosition.Begin(_obj, m_destroyTweenUp.duration, _position);
            tween.tweenGroup = (int)TweenGroup.MoveUpItem;
            tween.animationCurve = m_destroyTweenUp.curve;
        }
        else if (_group == TweenGroup.MoveUpScrollView)
        {
            // The target is always the initial position, whatever position is passed in.
            tween = BCR_TweenScrollView.Begin(_obj, m_destroyTweenUp.duration, m_initPosition);
            tween.tweenGroup = (int)TweenGroup.MoveUpScrollView;
            tween.animationCurve = m_destroyTweenUp.curve;
        }
        if (tween != null)
        {
            // The group is reassigned from the argument after any branch.
            tween.tweenGroup = (int)_group;
        }
        return tween;
    }

    /// <summary>
    /// Moves the relative using the specified _relative
    /// </summary>
    public void MoveRelative(Vector3 _relative)
    {
        float relativeY = m_scrollView.transform.localPosition.y + _relative.y;
        // The upward clamp keeps the view from going below its initial position. Moving down past
        // it is replaced by the exact step back to the initial y.
        if (relativeY < m_initPosition.y)
        {
            relativeY = m_initPosition.y - m_scrollView.transform.localPosition.y;
            _relative = new Vector3(_relative.x, relativeY, _relative.z);
        }
        m_scrollView.MoveRelative(_relative);
    }

    /// <summary>
    /// Moves the absolute using the specified absolute
    /// </summary>
    public void MoveAbsolute(Vector3 absolute)
    {
        m_scrollView.MoveAbsolute(absolute);
    }

    /// <summary>
    /// Sorts the based on scroll movement
    /// </summary>
    public void SortBasedOnScrollMovement()
    {
        m_wrapContent.SortBasedOnScrollMovement();
    }

    #region Private Methods
    /// <summary>
    /// Sets enable items
    /// </summary>
    private void SetEnableItems(bool _enabled)
    {
        foreach (var item in m_items)
        {
            item.GetButton().isEnabled = _enabled;
        }
    }

    #region ScrollBar
    /// <summary>
    /// Creates scroll bar
    /// </summary>
    public UIScrollBar CreateScrollBar()
    {
        if (m_scrollBarPerfab == null)
        {
            Debug.LogWarning("scrollBarPrefab is not found.");
            return null;
        }
        if (m_scrollBar != null)
        {
            return m_scrollBar;
        }
        GameObject instance = Instantiate(m_scrollBarPerfab) as GameObject;
        // The bar takes this object's layer so the same camera draws it.
        OBMEREX_Utility_Function.SetLayerInChildren(instance, this.gameObject.layer);
        m_scrollBar = instance.GetComponent<UIScrollBar>();
        m_scrollBar.transform.parent = this.transform;
        m_scrollBar.transform.localPosition = Vector3.zero;
        m_scrollBar.transform.localScale = Vector3.one;

        m_scrollView.verticalScrollBar = m_scrollBar;
        m_scrollBar.backgroundWidget.updateAnchors = UIRect.AnchorUpdate.OnUpdate;
        // Both bar widgets anchor to the scroll view's right edge (relative 1 on left and right),
        // spanning its full height, with the inspector offsets in pixels.
        m_scrollBar.backgroundWidget.SetAnchor(m_scrollView.transform);
        m_scrollBar.backgroundWidget.leftAnchor.relative = 1f;
        m_scrollBar.backgroundWidget.leftAnchor.absolute = m_scrollBarOffset.left;
        m_scrollBar.backgroundWidget.rightAnchor.relative = 1f;
        m_scrollBar.backgroundWidget.rightAnchor.absolute = m_scrollBarOffset.right;
        m_scrollBar.backgroundWidget.bottomAnchor.relative = 0f;
        m_scrollBar.backgroundWidget.bottomAnchor.absolute = m_scrollBarOffset.bottom;
        m_scrollBar.backgroundWidget.topAnchor.relative = 1f;
        m_scrollBar.backgroundWidget.topAnchor.absolute = m_scrollBarOffset.top;
        m_scrollBar.backgroundWidget.depth = 1;

        m_scrollBar.foregroundWidget.updateAnchors = UIRect.AnchorUpdate.OnUpdate;
        m_scrollBar.foregroundWidget.SetAnchor(m_scrollView.transform);
        m_scrollBar.foregroundWidget.leftAnchor.relative = 1f;
        m_scrollBar.foregroundWidget.leftAnchor.absolute = m_scrollBarOffset.left;
        m_scrollBar.foregroundWidget.rightAnchor.relative = 1f;
        m_scrollBar.foregroundWidget.rightAnchor.absolute = m_scrollBarOffset.right;
        m_scrollBar.foregroundWidget.bottomAnchor.relative = 0f;
        m_scrollBar.foregroundWidget.bottomAnchor.absolute = m_scrollBarOffset.bottom;
        m_scrollBar.foregroundWidget.topAnchor.relative = 1f;
        m_scrollBar.foregroundWidget.topAnchor.absolute = m_scrollBarOffset.top;
        // The foreground depth is above the background, so the thumb draws on the track.
        m_scrollBar.foregroundWidget.depth = 2;

        m_scrollBar.onChange.Add(new EventDelegate(OnScrollBarValueChangeEvent));
        return m_scrollBar;
    }
    #endregion

    #region Loading Icon
    private void CreateLoadingIcon() { }
    private void OnRender(Material _mat) { }
    private void DrawLoadingIcon(Transform _parent) { }
    private void HideLoadingIcon() { }
    #endregion

    #region For Pool

    /// <summary>
    /// Gets pooled object
    /// </summary>
    private GameObject GetPooledObject()
    {
        if (m_pools.IsNullOrEmpty())
        {
            return null;
        }
        // The oldest pooled row is taken first. It is reactivated before being handed out, because
        // pooled rows are kept inactive.
        GameObject obj = m_pools[0];
        obj.SetActive(true);
        m_pools.Remove(obj);
        return obj;
    }

    /// <summary>
    /// Pools the object using the specified obj
    /// </summary>
    /// <param name="_obj">The obj</param>
    private void PoolObject(GameObject _obj)
    {
        if (m_pools == null)
        {
            m_pools = new List<GameObject>();
        }

        if (m_poolTransform == null)
        {
            // The pool holder is created inactive, so parked rows stay hidden even if one is
            // reactivated.
            GameObject obj = new GameObject("Pool");
            obj.SetActive(false);
            obj.transform.parent = this.transform;
            obj.transform.SetLocalPosition(0f, 0f, 0f);
            obj.transform.SetLocalScale(1f, 1f, 1f);
            m_poolTransform = obj.transform;
        }

        _obj.SetActive(false);
        _obj.transform.parent = m_poolTransform;
        m_pools.Add(_obj);
    }
    #endregion
    #endregion
    #region Events
    #region Internal call method
    /// <summary>
    /// On initialize item event
    /// </summary>
    private void OnInitializeItemEvent(GameObject go, int wrapIndex, int realIndex)
    {
        // Wrap refills are ignored until initialization has ended.
        if (m_state == State.Ready)
        {
            return;
        }

        if (m_scrollViewType == ScrollViewType.Unlimited)
        {
            BCR_UIButton btn = go.GetComponent<BCR_UIButton>();
            Item item = m_items.FirstOrDefault((c) =>
            {
                return (c.GetButton() == btn);
            });
            item.SetButton(btn);
            if (onInitializeItem != null)
            {
                onInitializeItem(btn, wrapIndex);
            }
        }
        else if (m_scrollViewType == ScrollViewType.Limited)
        {
            // Real indices run 0 down to -(count-1), so anything at or past -count has no data and
            // is left as it is.
            if (m_itemCount <= -realIndex)
            {
                return;
            }
            BCR_UIButton btn = go.GetComponent<BCR_UIButton>();
            if (btn == null)
            {
                foreach (Transform trans in go.transform)
                {
                    btn = trans.GetComponent<BCR_UIButton>();
                    if (btn != null)
                    {
                        break;
                    }
                }
            }
            Item item = m_items.FirstOrDefault((c) =>
            {
                return (c.GetButton() == btn);
            });
            item.SetButton(btn);
            if (onInitializeItem != null)
            {
                // The negated real index gives the caller a 0-based data index.
                onInitializeItem(btn, -realIndex);
            }
        }
    }

    /// <summary>
    /// On click item event
    /// </summary>
    private void OnClickItemEvent(BCR_UIButton _btn)
    {
        if (onClickItem != null)
        {
            onClickItem(_btn);
        }
    }
    /// <summary>
    /// Ons the scroll bar value change event
    /// </summary>
    private void OnScrollBarValueChangeEvent()
    {
        if (onScrollBarValueChange != null)
        {
            onScrollBarValueChange();
        }
    }
    #endregion
    #region Drag Event
    /// <summary>
    /// On drag started
    /// </summary>
    private void OnDragStarted()
    {
        m_state = State.Drag;
        if (this.onDragStarted != null) this.onDragStarted();
    }

    /// <summary>
    /// On drag finished
    /// </summary>
    private void OnDragFinished()
    {
        m_state = State.DragMomentum;
        if (this.onDragFinished != null) this.onDragFinished();
    }

    /// <summary>
    /// On momentum move
    /// </summary>
    private void OnMomentumMove()
    {
        if (this.onMomentumMove != null) this.onMomentumMove();
    }

    /// <summary>
    /// Ons the stopped moving
    /// </summary>
    private void OnStoppedMoving()
    {
        // When movement stops, the nearest row is snapped to the centre point. Without a centre
        // point, the list returns straight to Idle.
        Center();
        if (this.onStoppedMoving != null) this.onStoppedMoving();
    }
    #endregion

    #region Center
    /// <summary>
    /// On move finish event
    /// </summary>
    private void OnFinishMoveCenterEvent()
    {
        m_state = State.Idle;
        if (onFinishMoveCenter != null)
        {
            onFinishMoveCenter(m_centerItem);
        }
    }

    /// <summary>
    /// Centers this instance
    /// </summary>
    private void Center()
    {
        if (m_centerPoint != null)
        {
            m_centerItem = NearCentertItem();
            if (m_centerItem != null)
            {
                CenterOn(m_centerItem.transform, m_centerPoint.transform.position);
                m_state = State.CenterMove;
            }
            else
            {
                m_state = State.Idle;
            }
        }
        else
        {
            m_state = State.Idle;
        }
    }

    /// <summary>
    /// Near centert item
    /// </summary>
    private Item NearCentertItem()
    {
        float minY = float.MaxValue;
        Item minItem = null;

        foreach (var item in m_items)
        {
            Transform trans = item.transform;
            // Full 3D distance to the centre point is used. The first of equally near rows wins.
            float distance = Vector3.Distance(m_centerPoint.transform.position, trans.position);
            if (minY > distance)
            {
                minY = distance;
                minItem = item;

                minItem.transform = trans;
            }
        }
        return minItem;
    }

    /// <summary>
    /// Centers the on using the specified target
    /// </summary>
    private void CenterOn(Transform target, Vector3 panelCenter)
    {
        if (target != null && m_scrollView != null && m_scrollView.panel != null)
        {
            Transform panelTransform = m_scrollView.panel.cachedTransform;
            Vector3 worldCenter = panelTransform.InverseTransformPoint(target.position);
            Vector3 panelWorldCenter = panelTransform.InverseTransformPoint(panelCenter);
            // The offset is taken in panel space, so the spring moves the panel by exactly the
            // distance between the target and the centre.
            Vector3 delta = worldCenter - panelWorldCenter;

            if (!m_scrollView.canMoveHorizontally) delta.x = 0f;
            if (!m_scrollView.canMoveVertically) delta.y = 0f;
            delta.z = 0f;

            // The spring drives the panel's local position, and its finish returns the list to
            // Idle.
            SpringPanel sp = SpringPanel.Begin(m_scrollView.panel.cachedGameObject, panelTransform.localPosition - delta, m_centerSpringStrength);
            sp.onFinished = OnFinishMoveCenterEvent;
        }
    }
    #endregion
    #endregion
    #region Items (Class)
    /// <summary>
    /// Scroll view item
    /// </summary>
    public class Item
    {
        public enum PassCenter
        {
            None,
            Up,
            Down,
        }
        /// <summary>
        /// The button
        /// </summary>
        private BCR_UIButton button;
        /// <summary>
        /// The transform
        /// </summary>
        public Transform transform;
        /// <summary>
        /// The is destroy
        /// </summary>
        public bool isDestroy = false;
        /// <summary>
        /// The is end
        /// </summary>
        public bool isEnd = false;
        /// <summary>
        /// The tween
        /// </summary>
        public UITweener tween = null;
        /// <summary>
        /// The index
        /// </summary>
        public int index;
        /// <summary>
        /// The old position
        /// </summary>
        public Vector3 oldPosition;
        /// <summary>
        /// The pre position
        /// </summary>
        public Vector3 prePosition;
        /// <summary>
        /// The old index
        /// </summary>
        public int preIndex;
        /// <summary>
        /// The prev active
        /// </summary>
        private bool prevActive;

        /// <summary>
        /// Initializes a new instance of the <see cref="Item"/> class
        /// </summary>
        public Item(BCR_UIButton _btn, int _index, bool child)
        {
            this.button = _btn;
            // For a child button, the row's transform is the button's parent, the object that is
            // positioned and named.
            this.transform = (child == false) ? _btn.transform : _btn.transform.parent;
            this.isDestroy = false;
            this.isEnd = false;
            // The object name is the negated index formatted to two digits, so index 3 gives "-03"
            // and index 0 gives "00". Rows are renamed before the wrap content sorts its children
            // by name.
            this.SetObjectName((-_index).ToString("00"));
            this.index = _index;
        }

        /// <summary>
        /// Sets the btn
        /// </summary>
        public void SetButton(BCR_UIButton btn)
        {
            button = btn;
        }

        /// <summary>
        /// Returns the button
        /// </summary>
        public BCR_UIButton GetButton()
        {
            return button;
        }

        /// <summary>
        /// Gets the transform
        /// </summary>
        public Transform GetTransform()
        {
            return this.transform;
        }

        /// <summary>
        /// Returns true if animation
        /// </summary>
        public bool IsAnimation()
        {
            if (tween == null)
            {
                // A tween found on the row is cached. Without one, the row never counts as
                // animating.
                tween = transform.GetComponent<UITweener>();
            }
            return (tween != null) ? tween.enabled : false;
        }

        /// <summary>
        /// Sets the object name using the specified name
        /// </summary>
        public void SetObjectName(string name)
        {
            transform.gameObject.name = name;
        }

        /// <summary>
        /// Sets the pre frame data
        /// </summary>
        public void SetPreFrameData()
        {
            this.preIndex = index;
            this.prePosition = (this.transform != null) ? this.transform.position : Vector3.zero;
        }

        /// <summary>
        /// Defaults the active
        /// </summary>
        public void DefalutActive()
        {
            // This restores the active state saved by the last SetActive call.
            button.gameObject.SetActive(prevActive);
        }

        /// <summary>
        /// Clears this instance
        /// </summary>
        public void Clear()
        {
            button = null;
            isDestroy = false;
            isEnd = false;
            tween = null;
        }
        /// <summary>
        /// Sets the active using the specified _active
        /// </summary>
        public void SetActive(bool _active)
        {
            prevActive = button.gameObject.activeSelf;
            button.gameObject.SetActive(_active);
        }

        /// <summary>
        /// Ises the pass center using the specified _center pos y
        /// </summary>
        public PassCenter IsPassCenter(float _centerY, float _bottomY, float _topY)
        {
            // A row that was rewrapped this frame has moved by a whole list span, so comparing its
            // positions across frames would report a false crossing. An index change is treated as
            // no crossing.
            if (this.preIndex != index)
            {
                return PassCenter.None;
            }
            // The row counts as passing the centre moving down only when its position last frame
            // was below the centre and its position now is above it. The old position must also
            // lie under the panel's top edge, so rows entering from beyond the clip area are
            // ignored.
            if (_centerY > this.prePosition.y
                && _centerY < this.transform.position.y
                && this.prePosition.y < _topY)
            {
                return PassCenter.Down;
            }
            // This is the mirror case, from above the centre to below it, with the old position
            // inside the panel's bottom edge.
            if (_centerY < this.prePosition.y
                && _centerY > this.transform.position.y
                && this.prePosition.y > _bottomY)
            {
                return PassCenter.Up;
            }
            return PassCenter.None;
        }
    }
    #endregion

    #region For Scroll Bar
    [System.Serializable]
    public struct ScrollBarOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }
    #endregion

    #region Tween
    [System.Serializable]
    public class TweenPositionParam
    {
        /// <summary>
        /// The curve
        /// </summary>
        public AnimationCurve curve;
        /// <summary>
        /// The duration
        /// </summary>
        public float duration;
    }
    #endregion

    #region Enum, Delegate
    /// <summary>
    /// State enums
    /// </summary>
    private enum State
    {
        Ready,
        Idle,
        DestroyLeft,
        DestroyUp,
        Drag,
        DragMomentum,
        CenterMove,
        MoveScrollView,
        DestroyScrollView,
    }

    /// <summary>
    /// Scroll view type enums
    /// </summary>
    public enum ScrollViewType
    {
        Limited,
        Unlimited,
    }

    /// <summary>
    /// Tweengroup
    /// </summary>
    private enum TweenGroup
    {
        /// <summary>
        /// For m_item left
        /// </summary>
        MoveLeftItem = 10,
        /// <summary>
        /// For m_item up
        /// </summary>
        MoveUpItem,
        /// <summary>
        /// For move up munu list
        /// </summary>
        MoveUpScrollView,
    }

    /// <summary>
    /// on item name to delegate
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="index"></param>
    public delegate void OnInitializeItem(BCR_UIButton btn, int index);
    /// <summary>
    /// on item name to delegate
    /// </summary>
    /// <param name="btn"></param>
    public delegate void OnClickItem(BCR_UIButton btn);
    /// <summary>
    /// On name to delegate
    /// </summary>
    public delegate void OnLoading();
    /// <summary>
    /// On destroy item
    /// </summary>
    public delegate void OnDestroyItem();
    /// <summary>
    /// On finish move center
    /// </summary>
    public delegate void OnFinishMoveCenter(Item _item);
    /// <summary>
    /// On pass center
    /// </summary>
    public delegate void OnPassCenter(Item _item, Item.PassCenter _passCenter);
    /// <summary>
    /// On scroll bar value change
    /// </summary>
    public delegate void OnScrollBarValueChange();
    #endregion
}
