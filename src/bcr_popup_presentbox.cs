/*
 * Runs the present box popup: it loads the box contents from the server, shows them in a scroll
 * list sorted by time, and lets the player take one present or all of them. A private State value
 * is both a re-entry guard and a progress marker; each Begin step sets it and chains to the next
 * step when its popup closes or its request returns. A receive goes through an item capacity
 * check, an optional confirm, a filter for expired presents and free armour slots, and the receive
 * request. It then shows the reward, expiry, loadout sell, gacha result, blueprint and armour
 * limit windows before BeginIdle rebuilds the list. Setup must run first, because it creates the
 * working lists that BeginIdle clears.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BCR_Popup_PresentBox : MonoBehaviour
{
    // ---------------------------------------------------
    // SerializeField
    // ---------------------------------------------------
    [SerializeField]
    private BCR_Popup_WindowL                       m_windowL           = null;

    [SerializeField]
    private BCR_UIScrollViewWrap                    m_scrollView        = null;

    [SerializeField]
    private OBMEREX_UILabel                             m_bodyLabel         = null;

    [SerializeField]
    private OBMEREX_UILabel                             m_noneLabel         = null;

/// <summary>
/// Prefab handed to window 1011, which lists the rewards of a successful receive.
/// </summary>
[SerializeField]
    [Header("Prefab")]
    private GameObject                              m_window1011        = null;

    [SerializeField]
    private GameObject                              m_blueprintCompPrefab = null;

    [SerializeField]
    private GameObject                              m_loadoutSellPrefab = null;

    /// <summary>
    /// Prefab handed to the gacha result window opened after the loadout sell step.
    /// </summary>
    [SerializeField]
    private GameObject                              m_window5005        = null;

    // ---------------------------------------------------
    // Variables
    // ---------------------------------------------------
    private List<BCR.Network.Task.PresentInfo>                                  m_presents              = null;
    /// <summary>
    /// Presents picked for the current receive: either the one clicked entry or copies of the whole
    /// box, filtered again just before the request.
    /// </summary>
    private List<BCR.Network.Task.PresentInfo>                                  m_receivePresents       = null;
    /// <summary>
    /// Picked presents whose time had already passed when the receive started; they are taken out
    /// of m_presents and make the expiry window appear.
    /// </summary>
    private List<BCR.Network.Task.PresentInfo>                                  m_expirePresents        = null;
    /// <summary>
    /// Presents that vanished from the server's box after a successful receive; their rewards feed
    /// the reward, gacha result and blueprint windows.
    /// </summary>
    private List<BCR.Network.Task.PresentInfo>                                  m_receivedPresents      = null;
    /// <summary>
    /// Loadout sell results from the last receive response; null or empty skips the loadout sell
    /// window.
    /// </summary>
    private List<BCR.Network.Task.LoadoutSell>                                  m_loadoutsells          = null;
    private BCR_UIWindowGoButton                                                m_goButton              = null;
    /// <summary>
    /// Last receive response; its presents list is what the server still holds in the box.
    /// </summary>
    private BCR.Network.Task.TaskTopPresentReceive.HttpResponseParam            m_response              = null;

    // -------------------------------------------
    // State
    // -------------------------------------------
    enum State
    {
        Ready,
        Setup,
        NetworkPresentList,
        NetworkPresentReceive,
        WindowItemFull,
        WindowAllRecive,
        WindowPresentBoxResponse,
        WindowExpire,
        WindowLoadoutSell,
        WindowGachaResultInit,
        WindowGachaResult,
        WindowBlueprintComp,
        WindowArmourLimit,
        RemoveAnimation,
        Idle
    }
    /// <summary>
    /// Begin methods return early when this already equals their own state, so a repeated tap or
    /// callback cannot open the same window twice; Update and LateUpdate also read it to drive
    /// per-frame work.
    /// </summary>
    private State m_state   = State.Ready;

    private void SetState(State _state)
    {
        m_state = _state;
    }

    private bool IsIdle()
    {
        return (m_state == State.Idle);
    }

    // ガチャ結果.
	private BCR_UIWindowGachaResult				m_windowGachaResult		= null;
    /// <summary>
    /// Popups returned by the loadout sell window; the gacha result step waits until every entry
    /// has been destroyed.
    /// </summary>
    private List<BCR_Popup_LoadoutSell>         m_loadoutSellPopups     = null;

    // アーマーが上限でない場合.
	private bool								m_isArmourLimit			= false;

    // -------------------------------------------
    // MonoBehaviour
    // -------------------------------------------
    private void Update()
    {
        // Only the gacha result and remove animation steps need per-frame polling; every other
        // state moves on through callbacks.
        switch( m_state )
        {
        case State.WindowGachaResult:
            UpdateWindowGachaResult();
            break;

        case State.RemoveAnimation:
            UpdateRemoveAnimation();
            break;
        }
    }

	private void LateUpdate() {
		// Active only while the list is being built, until OnInitializeEnd moves the state to
		// Idle.
		switch( m_state ){
		case State.Setup:
			LateUpdateSetupScrollView();
			break;
		}
	}

	// 最後に設置された位置.
	private Vector3		m_init_pos			= Vector3.zero;

    int m_presentNum = 0;
    /// <summary>
    /// Entry point that must come first: it creates the three working lists and wires the
    /// all-receive button at window button index 2. _presentNum only fills the header until the
    /// server list arrives.
    /// </summary>
    public void Setup( int _presentNum )
    {
        m_state = State.Idle;

        m_receivedPresents = new List<BCR.Network.Task.PresentInfo>();
        m_expirePresents = new List<BCR.Network.Task.PresentInfo>();
        m_receivePresents = new List<BCR.Network.Task.PresentInfo>();

        string title = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_PresentBox" );
        m_windowL.SetupTitle( title );
        m_goButton = m_windowL.GetButton<BCR_UIWindowGoButton>(2);
        m_goButton.GetButton().onClickBCR = this.OnButtonAllReceive;

        SetupPresentNum( _presentNum );

        BeginNetworkPresentList();
    }

    /// <summary>
    /// Fills the header by replacing [VALUE1] with the count and [VALUE2] with the box limit, so 5
    /// presents and a limit of 100 put 5 and 100 into the message. A count of zero disables the
    /// all-receive button and fades the empty label in from alpha 0 to 1 over 0.2 seconds.
    /// </summary>
    private void SetupPresentNum( int _presentNum )
    {
        string body = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_PresentHave" );
        m_bodyLabel.text =  body.Replace("[VALUE1]", _presentNum.ToString())
                                .Replace( "[VALUE2]", OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.LIMIT_PBOX ).ToString() );
        bool isEnable = ( _presentNum > 0 );
        if( m_goButton != null ) {
            m_goButton.GetButton().isEnabled = isEnable;
        }
        if( m_noneLabel != null )
        {
            m_noneLabel.gameObject.SetActive( ( isEnable == false ) );
            if( isEnable == false ) {
                m_noneLabel.color = new Color( 1f, 1f, 1f, 0f );
                TweenAlpha.Begin( m_noneLabel.gameObject, 0.2f, 1f );
            }
        }

    }

    /// <summary>
    /// Rebuilds the list from m_presents: it sorts the list, caps the item count at the box limit,
    /// clears the old items and initialises one item per present. The state stays Setup until the
    /// scroll view calls OnInitializeEnd. With no list loaded yet it only enters Setup.
    /// </summary>
    private void SetupScrollView()
    {
        if (m_presents == null){
            SetState(State.Setup);
            return;
        }

        Sort();

        m_scrollView.SetMaxItemCount( OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.LIMIT_PBOX ) );

        m_scrollView.Clear( true );

        m_scrollView.onInitilizeEnd = this.OnInitializeEnd;
        
        m_scrollView.Initialize(
            m_presents.Count,
            this.OnInitializeItem,
            this.OnClickItem
        );

        SetState( State.Setup );
		// Reference position that LateUpdateSetupScrollView restores while a single item is shown.
		m_init_pos = m_scrollView.GetScrollView().transform.localPosition;
    }
	/// <summary>
	/// Acts only when the list holds exactly one item. If the scroll view has drifted more than 0.2
	/// units vertically from the saved position, it is moved back by that offset; for example, a
	/// saved y of 0 and a current y of -3 give a move of +3. The single item is then pinned at its
	/// local origin.
	/// </summary>
	private void LateUpdateSetupScrollView(){
		if (m_scrollView.GetItems ().IsNullOrEmpty ()) {
			return;
		}
		if( m_scrollView.GetItems().Count > 1 ) {
			return;
		}
		var offset = m_init_pos - m_scrollView.GetScrollView().transform.localPosition;
		if (Mathf.Abs (offset.y) > 0.2f) {
			m_scrollView.GetScrollView ().MoveRelative (offset);
		}
		m_scrollView.GetItems()[0].GetTransform().localPosition = Vector3.zero;
	}

    private void OnInitializeEnd()
    {
        SetState( State.Idle );
    }

    /// <summary>
    /// The index maps straight into m_presents, which Sort has already ordered.
    /// </summary>
    private void OnInitializeItem(BCR_UIButton btn, int index)
    {
        var panel = btn.GetComponent<BCR_UIPanelPresentBoxButton>();
        if (panel != null){
            panel.Setup(m_presents[index]);
        }
    }

    /// <summary>
    /// Single receive: the button's own PresentInfo becomes the only picked present and the
    /// capacity check runs; a count of one later skips the confirm window.
    /// </summary>
    private void OnClickItem(BCR_UIButton btn)
    {
        var panel = btn.GetComponent<BCR_UIPanelPresentBoxButton>();
        if (panel != null) {
            var presentInfo = panel.GetInfo();  // ボタンが持っているPresentInfo.
            if( presentInfo != null ) {
                m_receivePresents = new List<BCR.Network.Task.PresentInfo>() { presentInfo };
				BeginWindowItemFull();
			} else {
				Debug.LogWarning ("presentInfo is null");
			}
        }
    }

    // --------------------------------------------------------------------
    // 次のシーケンスをバックグラウンドで起動させる.
    // --------------------------------------------------------------------
    /// <summary>通信：ボックスの中身.</summary>
    private void BeginNetworkPresentList()
    {
        if( m_state == State.NetworkPresentList ) {
            return;
        }
        SetState( State.NetworkPresentList );
        // Requests with the box limit as the count; success and error both end in BeginIdle.
        BCR_NetworkInterface.RequestPresentList(
            OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.LIMIT_PBOX ),    // 最大数はガチャ結果を格納する上限でもある.
            0,
            NetworkPresentListComplete,
            NetworkPresentListError
        );
    }
    private void NetworkPresentListComplete( OBMEREX.Network.HttpConnection.ResponseParamBase res )
    {
        var response = (BCR.Network.Task.TaskTopPresentList.HttpResponseParam)res;

        // A null list counts as 0 on the top page, and m_presents becomes null, so SetupScrollView
        // only enters Setup without building items.
        int presentNum = ( response.presents != null ) ? ( response.presents.Count ) : 0;
        SetTopPagePresentNum( presentNum );

        m_presents = response.presents;

        BeginIdle( true );
    }

    private void NetworkPresentListError( int _error )
    {
        Debug.Log( _error );

        // On error the list is not rebuilt; the working lists are cleared and the state goes
        // straight to Idle.
        BeginIdle( false );
    }

    /// <summary>通信：受け取る.</summary>
    private void BeginNetworkPresentReceive()
    {
        if( m_state == State.NetworkPresentReceive ) {
            return;
        }
        SetState( State.NetworkPresentReceive );

        // Reset for every receive, so only this pass can raise the armour limit window.
        m_isArmourLimit = false;

        List<int>       receivePIDs = new List<int>();

        // アーマーの枠の空きを参照する.
        int armourWindowLimit = ( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetCapacity() - OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours().Count );
        // Walks the picked presents from last to first. A present whose time is not after the
        // current real time counts as expired. Each type 4 reward uses one free slot; once none
        // remain, further type 4 presents are left out and set m_isArmourLimit. With 1 free slot
        // and two type 4 presents, the last one is sent and the earlier one stays in the box.
        for( int i = ( m_receivePresents.Count - 1 ); i >= 0; i-- ) {
            var pInfo = m_receivePresents[i];
            int current = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetRealTime();
            if( pInfo.time <= current ) {
                m_expirePresents.Add( pInfo );
            }else {
                if( pInfo.reward.type == 4 ) {
                    if( armourWindowLimit <= 0 ) {
                        m_isArmourLimit = true;
                        continue;
                    } else {
                        armourWindowLimit--;
                    }
                }
                receivePIDs.Add( pInfo.pid );
            }

        }
        // Expired presents leave the local list here, so they vanish from the next rebuild even
        // though no request names them.
        for( int i = 0; i < m_expirePresents.Count; i++ ) {
            m_presents.Remove( m_expirePresents[i] );
        }

        // When nothing remains to send, the request is skipped: an armour shortage opens the
        // armour limit window, otherwise window 1024 is shown and the list is rebuilt.
        if( receivePIDs.IsNullOrEmpty() ) {// 受け取るものが１つもない.
            if( m_isArmourLimit ) {
                BeginWindowArmourLimit();
            } else {
                BCR_PopupManager.Instance.OpenWindow1024( () =>
                {
                    BCR_PopupManager.Instance.Close();
                    BeginIdle( true );
                } );
            }
        } else {
            // Input stays blocked until the receive completes or fails; both handlers enable it
            // again.
            OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
            BCR_NetworkInterface.RequestPresentReceive(
                receivePIDs,
                NetworkPresentReceiveComplete,
                NetworkPresentReceiveError
            );
        }
    }
    private void NetworkPresentReceiveComplete( OBMEREX.Network.HttpConnection.ResponseParamBase res )
    {
        m_response = (BCR.Network.Task.TaskTopPresentReceive.HttpResponseParam)res;

        // Closes the popup still on the stack, such as the all-receive confirm window, which its
        // Yes handler leaves open.
        if( BCR_PopupManager.Instance.StackCount >= 1 ) {
            BCR_PopupManager.Instance.Close();
        }

        // APIで削除したPresentをリストから削除.
        for( int i = m_presents.Count-1; i >= 0; i-- ) {
            var pInfo = m_presents[i];
            var isExists = m_response.presents.Any( c => c.pid == pInfo.pid );
            if( isExists ) {
                continue;
            }
            m_receivedPresents.Add( pInfo );
            m_presents.Remove( pInfo );
        }

        m_loadoutsells = m_response.reward_result.loadout_sell;

        List<BCR.Network.Task.Reward>  rewards = new List<BCR.Network.Task.Reward>();
        foreach( var pInfo in m_receivedPresents ) {
            rewards.Add(pInfo.reward);
        }
        // The top page count follows the trimmed local list, not the response.
        SetTopPagePresentNum(m_presents.Count);
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);

        // The reward list keeps the order of m_receivedPresents.
        BeginWindowPresentBoxResponse( rewards );
    }
    private void NetworkPresentReceiveError( int _error )
    {
        Debug.Log( _error );
        // Input blocked on the request path is enabled again after an error.
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
        
        // The list on screen is kept; only the working lists are cleared.
        BeginIdle( false );
    }

    /// <summary>窓表示.容量が足りないかどうか.</summary>
    private void BeginWindowItemFull()
    {
        if( m_state == State.WindowItemFull ) {
            return;
        }
        SetState( State.WindowItemFull );

        bool    isItemFull  = false;    // アイテム持ちすぎかどうか.

        if( m_receivePresents.IsNullOrEmpty() == false ) {
            // 容量チェック（アイテム）.
            Dictionary<int, int> itemCounts = new Dictionary<int, int>();

            {// アイテム取得予定数を調べとく.
                // Counts picked type 6 rewards per reward value; two such presents with value 12
                // give {12: 2}. Each pair is then checked against the user's item capacity.
                foreach( var pInfo in m_receivePresents ) {
                    if( pInfo.reward.type != 6 ) {
                        continue;
                    }
                    if( itemCounts.Any( c => c.Key == pInfo.reward.value ) == false ) {
                        itemCounts.Add( pInfo.reward.value, 1 );
                    } else {
                        (itemCounts[ pInfo.reward.value ])++;
                    }
                }
            }

            // アイテム容量が越えているのかチェック.
            isItemFull = itemCounts.Any( c => OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.IsItemCapacityOver( c.Key, c.Value ) );
        }

        // If any item would overflow, window 1023 is shown and nothing is sent; closing it idles
        // without rebuilding.
        if( isItemFull == true ) {
            BCR_PopupManager.Instance.OpenWindow1023( () =>
            {
                BCR_PopupManager.Instance.Close();
                BeginIdle( false );
            } );
        } else {
            EndWindowItemFull();
        }
    }
    private void EndWindowItemFull()
    {
        // 選択受取か全て受取か.
        if( ( m_receivePresents.IsNullOrEmpty() == false ) && ( m_receivePresents.Count == 1 ) ) {
            BeginNetworkPresentReceive();
        } else {
            BeginWindowAllRecive();
        }
    }
    
    /// <summary>窓表示.プレゼントボックスレスポンス.</summary>
    private void BeginWindowPresentBoxResponse( List<BCR.Network.Task.Reward> _receiveRewards )
    {
        if( m_state == State.WindowPresentBoxResponse ) {
            return;
        }
        SetState( State.WindowPresentBoxResponse );

        // With no rewards the reward window is skipped and the chain goes straight to the expiry
        // step.
        if( _receiveRewards.IsNullOrEmpty() == false ) {
            OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance.OpenWindow1011(this.m_window1011, _receiveRewards, () =>
            {
                OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance.Close();
                OnCloseWindowPresentBoxResponse();
            } );
        } else {
            OnCloseWindowPresentBoxResponse();
        }
    }

    private void OnCloseWindowPresentBoxResponse()
    {
        BeginWindowExpire();
    }

    /// <summary>窓表示.期限切れ.</summary>
    private void BeginWindowExpire()
    {
        if( m_state == State.WindowExpire ) {
            return;
        }
        SetState( State.WindowExpire );
        // Window 1024 appears only when some picked presents had expired.
        if( m_expirePresents.IsNullOrEmpty() == false ) {
            OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance.OpenWindow1024( this.OnExpireCallback );
        } else {
            EndWindowExpire();
        }
    }
    private void OnExpireCallback()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance.Close();
        EndWindowExpire();
    }
    private void EndWindowExpire()
    {
		BeginWindowLoadoutSell ();
    }

    /// <summary>窓表示.すべて受け取るか聞く窓.</summary>
    private void BeginWindowAllRecive()
    {
        // Returns before the state changes when the box is empty.
        if( m_presents.IsNullOrEmpty() ) {// 受け取るプレゼントがない.
            return;
        }
        if( m_state == State.WindowAllRecive ) {
            return;
        }
        SetState( State.WindowAllRecive );
        // No closes the confirm window and idles without rebuilding; Yes starts the request with
        // the window still open.
        OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance.OpenWindow1012(this.OnButtonWindowAllReciveNo, this.OnButtonWindowAllReciveYes);
    }
    private void OnButtonWindowAllReciveNo()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance.Close();
        BeginIdle( false );
    }
    private void OnButtonWindowAllReciveYes()
    {
        // プレゼントボックス受取.
        BeginNetworkPresentReceive();
    }

    /// <summary>窓表示.武装分解.</summary>
    private void BeginWindowLoadoutSell()
    {
        if( m_state == State.WindowLoadoutSell ) {
            return;
        }
        m_state = State.WindowLoadoutSell;
        // The returned popups are kept so the gacha result step can wait for them.
        if( m_loadoutsells.IsNullOrEmpty() == false ) {
            m_loadoutSellPopups = OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance.OpenWindow3020( this.m_loadoutSellPrefab, m_loadoutsells, OnLoadoutSellWindowCallback );
        }else {
            EndWindowLoadoutSell();
        }
    }

    /// <summary>窓表示.武装分解.</summary>
    private void OnLoadoutSellWindowCallback()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance.Close();
        EndWindowLoadoutSell();
    }
    private void EndWindowLoadoutSell()
    {
        BeginWindowGachaResult();
    }

    /// <summary>窓表示.ガチャ結果表示.</summary>
    private void BeginWindowGachaResult()
    {
		// Both states count as running, because the coroutine holds WindowGachaResultInit while it
		// waits.
		if( m_state == State.WindowGachaResultInit || m_state == State.WindowGachaResult ) {
			return;
		}
		m_state = State.WindowGachaResultInit;
		StartCoroutine( CoroutineBeginWindowGachaResult() );
    }
	// 武将分解ポップアップが消えてから開く.
	private System.Collections.IEnumerator CoroutineBeginWindowGachaResult(){
		// Waits one frame at a time until every loadout sell popup reference compares equal to
		// null, which Unity reports for destroyed objects. It then opens the gacha result with all
		// received rewards, and EndWindowGachaResult is its close callback.
		if( m_loadoutSellPopups.IsNullOrEmpty() == false ) {
			while( m_loadoutSellPopups.Any( c => c != null ) ) {
				yield return null;
			}
		}
		m_loadoutSellPopups = null;
		m_state = State.WindowGachaResult;
		m_windowGachaResult = new BCR_UIWindowGachaResult();
		m_windowGachaResult.Open( 
			m_receivedPresents.Select( c=> c.reward ).ToList(),
			this.m_window5005,
			this.EndWindowGachaResult
		);
	}
    /// <summary>
    /// Called from Update every frame while the state is WindowGachaResult.
    /// </summary>
    private void UpdateWindowGachaResult()
    {
        m_windowGachaResult.Update();
    }
    private void EndWindowGachaResult()
    {
        BeginWindowBlueprintComp();
    }

    /// <summary>窓表示.設計図ゲット.</summary>
    private void BeginWindowBlueprintComp()
    {
        if( m_state == State.WindowBlueprintComp ) {
            return;
        }
        m_state = State.WindowBlueprintComp;

        // The blueprint window gets the same reward list, and its callback moves on to the armour
        // limit step.
        var configWBP = new BCR_UIWindowBlueprintComp();
        configWBP.Open(
            m_receivedPresents.Select(c=> c.reward).ToList(),
            m_blueprintCompPrefab,
            false,
            () =>
            {
                EndWindowBlueprintComp();
            }
        );
    }
    private void EndWindowBlueprintComp()
    {
        BeginWindowArmourLimit();
    }

    /// <summary>窓表示.アーマー枠がオーバーするである.</summary>
    private void BeginWindowArmourLimit()
    {
        if( m_state == State.WindowArmourLimit ) {
            return;
        }
        // Shown only if BeginNetworkPresentReceive skipped a type 4 present for lack of free
        // slots; it passes the current owned count and capacity.
        if( m_isArmourLimit == true ) {
			var userArmours = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour ();
			var armourCount = userArmours.GetArmours().Count;
			var armourWindow = userArmours.GetCapacity();
            OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance.OpenWindow1019(
				armourCount,
				armourWindow,
                this.OnArmourExtend,
                this.OnArmourCheckBuild,
                this.OnArmourCheckSell,
                _isPBox: true
            );
        } else {
            EndWindowArmourLimit();
        }
    }
    /// <summary>
    /// Closes every popup and hands control to the popup manager's build-up handler; the present
    /// box chain does not continue from here.
    /// </summary>
    private void OnArmourCheckBuild()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance.CloseAll();
        OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance._onWindow1019Buildup();
    }
    /// <summary>
    /// Same as OnArmourCheckBuild, but it hands control to the sell handler.
    /// </summary>
    private void OnArmourCheckSell()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance.CloseAll();
        OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance._onWindow1019Sell();
    }

    /// <summary>
    /// Closes the armour window and opens the shop on its Item tab; closing the shop returns to the
    /// chain, which rebuilds the list.
    /// </summary>
    private void OnArmourExtend()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance.Close();
        // ゲームショップが開くからコールバックで閉じる.
        OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance.OpenWindow0002(
            Vector3.zero,
            delegate()
			{
                OBMEREX_SingletonMonoBehaviour<BCR_PopupManager>.Instance.Close();
                EndWindowArmourLimit();
            },
            BCR_Popup_Shop.ShopTab.Item
        );
    }
    private void EndWindowArmourLimit()
    {
        BeginIdle( true );
    }

    /// <summary>アニメーション：ボタン削除.</summary>
    private void BeginRemoveAnimation()
    {
        // With exactly one received present, destroys the scroll item whose pid matches it and
        // waits in RemoveAnimation until the scroll view finishes; any other count goes straight
        // to idle.
        m_state = State.RemoveAnimation;
        if( ( m_receivedPresents.IsNullOrEmpty() == false ) && ( m_receivedPresents.Count == 1 ) ) {
            foreach( var item in m_scrollView.GetItems() )
            {
                var panel = item.GetButton().GetComponent<BCR_UIPanelPresentBoxButton>();
                if (panel != null && panel.GetInfo().pid == m_receivedPresents[0].pid)
                {
                    m_scrollView.DestroyItem( item );
                    break;
                }
            }
        } else {
            EndRemoveAnimation();
        }
    }
    private void UpdateRemoveAnimation()
    {
        if( m_scrollView.IsDestoryAnimation() == false ) {
            EndRemoveAnimation();
        }
    }
    private void EndRemoveAnimation()
    {
        BeginIdle( true );
    }

    /// <summary>待機状態へ.</summary>
    private void BeginIdle( bool _initialize )
    {
        // Every receive path ends here, so the three lists must already exist. True rebuilds the
        // list and header from m_presents and passes through Setup. False sets Idle directly and
        // keeps the current items on screen.
        m_receivedPresents.Clear();
        m_receivePresents.Clear();
        m_expirePresents.Clear();

        if( _initialize ) {
            SetupScrollView();

            int presentNum = ( m_presents != null ) ? ( m_presents.Count ) : 0;
            SetupPresentNum( presentNum );
        } else {
            m_state = State.Idle;
        }
	}
	private void EndIdle()
    {
	}

    /// <summary>ボタン：全部受け取る.</summary>
    private void OnButtonAllReceive( BCR_UIButton _btn )
    {
        // Ignored unless idle with a loaded list, so a tap during a request or window does
        // nothing.
        if( IsIdle() == false || m_presents == null ) {
            return;
        }

        // Copies each present into a new PresentInfo with the same pid, message, reward and time.
        foreach( var present in m_presents )
        {
            m_receivePresents.Add
            (
                new BCR.Network.Task.PresentInfo()
                {
                    pid = present.pid,
                    msg = present.msg,
                    reward = present.reward,
                    time = present.time
                }
            );
        }

        BeginWindowItemFull();
    }

    // 期限の昇順で並ぶから.
	private void Sort(){
        // Subtracting the times orders them ascending; times 300 and 100 put 100 first.
        m_presents.Sort((x, y) => x.time - y.time);
	}

    // 画面下部の未受け取りプレゼント数も更新（未受け取りプレゼント1個以上あると、画面下部にも表示されるもの）.
    private void SetTopPagePresentNum( int _presentNum )
    {
        // Skips the update when no top page exists.
        var topPage = BCF_OutGame_Database.Instance.GetTop();

        if (topPage != null)
        {
            topPage.SetPresentNum(_presentNum);
        }
    }
}
