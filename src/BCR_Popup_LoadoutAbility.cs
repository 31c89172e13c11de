/*
 * Drives the popup in which the player picks an ability from a scroll view and unlocks it, for
 * either a loadout or a character's physical body. One of the two Setup overloads fills the header
 * UI and sets m_windowType. Update then dispatches on m_state: the Setup state waits for the popup
 * open animation, and each ability tap runs a reverse animation that hides what is shown, then a
 * forward animation that shows the panel matching the ability type. The go button opens a cost
 * confirmation; on yes with enough cash a network unlock request is sent, and on success the
 * button's learn animation plays, user data is fetched again, the scroll view is updated and a
 * window naming the ability is shown before Idle. m_state, m_selectAbility, m_selectInfo and
 * m_unselect are shared across these steps and tell each animation stage which tween to wait on.
 */
using UnityEngine;
using System;
using OBMEREX.Network;

/// <summary>
/// 装備能力開放画面 .
/// </summary>
public class BCR_Popup_LoadoutAbility : MonoBehaviour
{
	[SerializeField] private BCR_Popup_WindowL 			m_windowL		= null;				///< 画面L
	[SerializeField] private LoadoutUI 					m_lodaoutUI		= null;				///< ロードアウトUI
	[SerializeField] private PhysicalUI 				m_physicalUI	= null;				///< 素体用UI
	[SerializeField] private GameObject					m_selectObj		= null;				///< セレクトオブジェクト
	[SerializeField] private TweenAlpha 				m_selectTweenAlpha = null;			///< セレクトトゥイーンアルファ
	[SerializeField] private OBMEREX_UILabel 				m_selectLabel	= null;				///< セレクトラベル
	[SerializeField] private GameObject					m_unSelectObj	= null;				///< アンセレクトオブジェクト
	[SerializeField] private OBMEREX_UILabel 				m_unSelectLabel	= null;				///< アンセレクトラベル
	[SerializeField] private TweenAlpha					m_unselectTweenAlpha= null;			///< アンセレクトトゥイーンアルファ
	[SerializeField] private BCR_UIStatus				m_abilityInfoGuage	= null;			///< 能力情報ゲージ
	[SerializeField] private BCR_UIStatus 				m_abilityInfoNum	= null;			///< 能力情報数値
	[SerializeField] private BCR_UIStatus 				m_abilityInfoAttribute = null;		///< 能力情報属性
	[SerializeField] private BCR_UIAbilityScrollView	m_abilityScorllView	= null;			///< アビリティスクロールビュー
	[SerializeField] private GameObject					m_window2011Prefab	= null;			///< プレハブ2011
	[SerializeField] private GameObject					m_window2008Prefab	= null;			///< プレハブ2008

	/// <summary>
	/// Read by Update each frame; only Setup, ForwardAnim, ReverseAnim and UnlockAnimation have
	/// per-frame work, the other states move on through popup or network callbacks.
	/// </summary>
	private State							m_state			= State.Ready;						///< 状態
	/// <summary>
	/// Chooses whether m_loadout or m_character feeds the info panels, the learned check and the
	/// unlock request.
	/// </summary>
	private WindowType						m_windowType	= WindowType.Loadout;				///< ウィンドウタイプ
	private BCR_UserData_Loadout			m_loadout		= null;								///< ロードアウト
	private BCR_UserData_Character 			m_character		= null;								///< キャラクター
	/// <summary>
	/// Replaced on each ability tap; later steps read its ability param, line number and line
	/// index.
	/// </summary>
	private BCR_UIPanelAbilityButton		m_selectAbility	= null;								///< 選択している能力
	/// <summary>
	/// Whichever of the three status panels the last forward animation showed, so the reverse
	/// animation can play that same panel back out.
	/// </summary>
	private BCR_UIStatus 					m_selectInfo	= null;								///< 選択している情報
	/// <summary>
	/// True while the guide label is the element on screen rather than an info panel; picks which
	/// tween the animation updates wait on.
	/// </summary>
	private bool							m_unselect		= false;							///< 未選択
	
	/// <summary>
	/// Fetched from window slot 2 by InitializeGoButton, which each Setup overload calls before it
	/// touches the button.
	/// </summary>
	private BCR_UIWindowGoButton			m_goButton		= null;								///< ゴーボタン

	/// <summary>
	/// ロードアウトUI.
	/// </summary>
	[Serializable]
	public class LoadoutUI
	{
		public GameObject				root				= null;								///< ルート
		public OBMEREX_UILabel 				nameLabel			= null;								///< 名前ラベル
		public BCR_UIIconGrid			grid				= null;								///< アイコングリッド
		public OBMEREX_UILabel				rankLabel			= null;								///< ランクラベル
		public OBMEREX_UILabel 				costLabel			= null;								///< コストラベル
		public BCR_UIRequestImage		loadoutImage		= null;								///< ロードアウト画像
	}

	/// <summary>
	/// Header widgets shown instead of LoadoutUI when the popup is set up for a character's
	/// physical body.
	/// </summary>
	[Serializable]
	public class PhysicalUI
	{
		public	GameObject 			root				= null;								///< ルート
		public	OBMEREX_UILabel 		nameLabel			= null;								///< 名前ラベル
		public 	OBMEREX_UILabel			lvLabel				= null;								///< レベルラベル
		public 	OBMEREX_UILabel			physicalLvLabel		= null;								///< 素体レベルラベル
		public  BCR_UIRequestImage	physicalImage		= null;								///< 素体画像
	}

	/// <summary>
	/// 状態.
	/// </summary>
	public enum State
	{
		Ready,									///< 準備
		Setup,									///< セットアップ
		ForwardAnim,							///< フォワードアニメーション
		ReverseAnim,							///< リバースアニメーション
		WindowAbilityConf,						///< ウィンドウ能力確認
		NetworkUnlockAbility,					///< ネットワーク能力開放
		UnlockAnimation,						///< アンロックアニメーション
		WidnowAbilityLearning,					///< ウィンドウ能力習得
		WindowLoadoutGet,						///< ウィンドウロードアウト習得
		Idle,									///< アイドル
	}

	/// <summary>
	/// ステータス .
	/// </summary>
	public enum Status
	{
		Gauge,									///< ゲージ
		Num,									///< 数値
		Attribute,								///< 属性
		Learn,									///< 習得
		Hide,									///< 隠し
	}

	/// <summary>
	/// ウィンドウタイプ.
	/// </summary>
	public enum WindowType
	{
		/// <summary>
		/// With default enum values Physical is 0 and Loadout is 1, and BeginNetworkUnlockAbility
		/// sends that int as the request type, so member order matters.
		/// </summary>
		Physical,								///< フィジカル
		Loadout,								///< ロードアウト
	}



	/// <summary>
	/// キャラ用セットアップ.
	/// </summary>
	/// <param name="_title">Title.</param>
	/// <param name="_loadout">Loadout.</param>
	/// <param name="_character">Character.</param>
	/// <param name="_onAcquire">On acquire.</param>
	public void Setup( string _title, BCR_UserData_Loadout _loadout, BCR_UserData_Character _character, Action _onAcquire )
	{
		// Only the loadout header is visible in this mode.
		m_lodaoutUI.root.SetActive( true );
		m_physicalUI.root.SetActive( false );
		
		// Update now waits in UpdateSetup for the popup open animation before going Idle.
		m_state		= State.Setup;
		m_windowType = WindowType.Loadout;
		m_loadout	= _loadout;
		m_character	= _character;

		m_windowL.SetupTitle( _title );

		InitializeGoButton();

		m_lodaoutUI.nameLabel.text	= m_loadout.GetName();

		// The affinity and equipped flags toggle their icons in the grid, and Reposition then lays
		// out the icons again.
		bool affinity = m_loadout.IsAffinity( m_character.GetID() );
		bool equip	= m_character.IsEquipLoadout( m_loadout.GetID() );
		m_lodaoutUI.grid.SetActive( BCR_UIIcon.Type.Advantage,	affinity 	, false );
		m_lodaoutUI.grid.SetActive( BCR_UIIcon.Type.Equip,		equip		, false );
		m_lodaoutUI.grid.Reposition();
		
		m_lodaoutUI.rankLabel.text	= BCF_OutGame_Utility.GetStringRank( m_loadout.GetRank() );

		// The cost label shows the cash computed for this character and loadout pair.
		int cash	= BCF_OutGame_Utility.CalcLoadoutCash( m_character.GetID(), m_loadout );
		m_lodaoutUI.costLabel.text	= cash.ToString();

		m_lodaoutUI.loadoutImage.Request( m_loadout.GetParam().asset_icon_atlas, m_loadout.GetParam().asset_icon);

		// Both overloads start with the guide text visible and the go button blank and disabled
		// until an ability is tapped.
		m_unSelectObj.SetActive( true );
		m_selectObj.SetActive(false);
		
		m_unSelectLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_LearnGuide" );
		m_goButton.SetupText( string.Empty );
		m_goButton.GetButton().isEnabled = false;
		
		// OnButtonAbility becomes the tap handler for the ability buttons in the view.
		m_abilityScorllView.Initialize( m_loadout, OnButtonAbility );

		// Marks the guide as the shown element so the first tap's reverse animation fades the
		// unselect tween.
		m_unselect = true;
	}

	/// <summary>
	/// Updates the setup.
	/// </summary>
	private void UpdateSetup()
	{
		// The scroll position is reset, and Idle entered, only once the popup manager reports the
		// open animation finished.
		if ( BCR_PopupManager.Instance.IsOpenAnimation() == false )
		{
			m_abilityScorllView.ResetPosition();
			BeginIdle();
		}
	}

	/// <summary>
	/// キャラ用セットアップ.
	/// </summary>
	/// <param name="_title">Title.</param>
	/// <param name="_character">Character.</param>
	/// <param name="_onAcquire">On acquire.</param>
	public void Setup( string _title, BCR_UserData_Character _character, Action _onAcquire )
	{
		// Unlike the loadout overload, this one also wires the status button in window slot 1 and
		// leaves m_loadout unchanged.
		m_lodaoutUI.root.SetActive( false );
		m_physicalUI.root.SetActive( true );

		m_state		= State.Setup;
		m_windowType = WindowType.Physical;
		m_character	= _character;
		
		m_windowL.SetupTitle( _title );
		
		InitalizeStatusButton();
		InitializeGoButton();
		
		m_physicalUI.nameLabel.text	= m_character.GetName();
		
		string physicalLvMessage	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_PhysicalLv" );
		int physicalLevel			= m_character.GetLevelPhysical();
		int characterLevel			= m_character.GetLevel();
		// Both level labels fill the [VALUE] placeholder of their templates, e.g. a character
		// level of 12 puts "12" in place of [VALUE].
		m_physicalUI.lvLabel.text				= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Lv" ).Replace( "[VALUE]", characterLevel.ToString() );
		m_physicalUI.physicalLvLabel.text		= physicalLvMessage.Replace( "[VALUE]", physicalLevel.ToString() );

		m_physicalUI.physicalImage.Request( m_character.GetParam().icon_atlas, m_character.GetParam().icon );
		
		m_unSelectObj.SetActive( true );
		m_selectObj.SetActive(false);
		
		m_unSelectLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_LearnGuide" );
		m_goButton.SetupText( string.Empty );
		m_goButton.GetButton().isEnabled = false;
		
		m_abilityScorllView.Initialize( m_character, OnButtonAbility );
		
		m_unselect = true;
	}

	/// <summary>
	/// キャラクターステータスボタンを初期化します .
	/// </summary>
	private void InitalizeStatusButton()
	{
		// The slot 1 button is shown and hooked to OnButtonCharacterStatus only if it carries a
		// BCR_UIWindowBlackButton.
		BCR_UIWindowBlackButton blackButton = m_windowL[ 1 ].buttonInstance.GetComponent<BCR_UIWindowBlackButton>();
		if ( blackButton != null )
		{
			blackButton.gameObject.SetActive( true );
			
			BCR_UIButton button	= blackButton.GetComponent<BCR_UIButton>();
			button.onClickBCR	= OnButtonCharacterStatus;
		}
	}

	/// <summary>
	/// ゴーウィンドウを初期化する .
	/// </summary>
	private void InitializeGoButton()
	{
		// When found, its click is routed to OnButtonAquire, which opens the cost confirmation.
		m_goButton = m_windowL[ 2 ].buttonInstance.GetComponent<BCR_UIWindowGoButton>();
		if ( m_goButton != null )
		{
			m_goButton.SetupLabelPosition( m_goButton.GetLabelPosition() );
			BCR_UIButton button	= m_goButton.GetComponent<BCR_UIButton>();
			button.onClickBCR = OnButtonAquire;
		}
	}

	/// <summary>
	/// 能力ボタンを押した時の処理 .
	/// </summary>
	/// <param name="_line">Line.</param>
	/// <param name="_btn">Button.</param>
	private void OnButtonAbility( BCR_UIAbilityLine _line, BCR_UIPanelAbilityButton _btn )
	{
		BCR_List_Ability abilityParam = _btn.GetAbilityParam();
		if ( abilityParam == null )
		{
			Debug.LogWarning( "OnButtonAility : not found param" );
		}

		// The reverse animation starts before m_selectAbility is replaced because it fades what
		// the previous selection showed; EndReverseAnim later reads the new selection.
		BeginReserseAnim();
		m_selectAbility	= _btn;
		Debug.Log( _line.lineNo + " , " + abilityParam.id + " , " + OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Ability, abilityParam.key_name ) );
	}

	/// <summary>
	/// 毎フレーム更新関数 .
	/// </summary>
	private void Update()
	{
		// Ready and the window and network states do nothing per frame and advance only through
		// callbacks.
		switch ( m_state )
		{
			case State.Idle:
				break;
			case State.Setup:
				UpdateSetup();
				break;
			case State.ForwardAnim:
				UpdateForwardAnim();
				break;
			case State.ReverseAnim:
				UpdateReverseAnim();
				break;
			case State.UnlockAnimation:
				UpdateUnloackAnimation();
				break;
		}
	}

	/// <summary>
	/// 状態をアイドルにする .
	/// </summary>
	private void BeginIdle()
	{
		m_state = State.Idle;
	}

	/// <summary>
	/// フォワードアニメーションを開始する .
	/// </summary>
	/// <param name="_abilityParam">Ability parameter.</param>
	/// <param name="_status">Status.</param>
	private void BeginForwardAnim( BCR_List_Ability _abilityParam, Status _status )
	{
		// Gauge, Num and Attribute each show only their own panel, fill it from the loadout or the
		// character depending on m_windowType, and play it in.
		if ( _status == Status.Gauge )
		{
			m_selectObj.SetActive( true );
			
			m_abilityInfoGuage.SetActive( true );
			m_abilityInfoNum.SetActive( false );
			m_abilityInfoAttribute.SetActive( false );
			
			if ( m_windowType == WindowType.Loadout )
			{
				m_abilityInfoGuage.Setup( m_loadout, _abilityParam );
			}
			else
			{
				m_abilityInfoGuage.Setup( m_character, _abilityParam );
			}
			
			m_abilityInfoGuage.Play( true );
			
			m_selectInfo	= m_abilityInfoGuage;
			m_unselect		= false;
		}
		else if ( _status == Status.Num )
		{
			m_selectObj.SetActive( true );
			
			m_abilityInfoGuage.SetActive( false );
			m_abilityInfoNum.SetActive( true );
			m_abilityInfoAttribute.SetActive( false );
			
			if ( m_windowType == WindowType.Loadout )
			{
				m_abilityInfoNum.Setup( m_loadout, _abilityParam );
			}
			else
			{
				m_abilityInfoNum.Setup( m_character, _abilityParam );
			}
			
			m_abilityInfoNum.Play( true );
			
			m_selectInfo	= m_abilityInfoNum;
			m_unselect		= false;
		}
		else if ( _status == Status.Attribute )
		{
			m_selectObj.SetActive( true );
			
			m_abilityInfoGuage.SetActive( false );
			m_abilityInfoNum.SetActive( false );
			m_abilityInfoAttribute.SetActive( true );
			
			if ( m_windowType == WindowType.Loadout )
			{
				m_abilityInfoAttribute.Setup( m_loadout, _abilityParam );
			}
			else
			{
				m_abilityInfoAttribute.Setup( m_character, _abilityParam );
			}
			
			m_abilityInfoAttribute.Play( true );
			
			m_selectInfo	= m_abilityInfoAttribute;
			m_unselect		= false;
		}
		else if ( _status == Status.Learn )
		{
			// Learn puts the learned message on both the guide label and the go button, keeps the
			// button disabled, and leaves m_unselect true so the next reverse animation fades the
			// guide.
			string quidTx = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Learned" );
			m_unSelectLabel.text = quidTx;
			m_unselectTweenAlpha.PlayForward();
			m_goButton.Setup( quidTx );
			m_goButton.GetButton().isEnabled = false;
			
			m_unselect = true;
		}
		else if ( _status == Status.Hide )
		{
			// Hide reuses the number panel but fills it with empty content.
			m_selectObj.SetActive( true );
			
			m_abilityInfoGuage.SetActive( false );
			m_abilityInfoNum.SetActive( true );
			m_abilityInfoAttribute.SetActive( false );

			m_abilityInfoNum.SetupEmpty();
			m_abilityInfoNum.Play( true );
			
			m_selectInfo	= m_abilityInfoNum;
			m_unselect		= false;
		}
		
		// For any panel status the ability name fades in and the go button shows the cost, wrapped
		// in the warning tag and "[-]" when CheckCash fails, e.g. a cost of 500 against 300 held.
		if ( m_unselect == false )
		{
			m_selectLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Ability, _abilityParam.key_name );
			m_selectTweenAlpha.PlayForward();
			
			string cashTx = string.Empty;
			
			if ( ! CheckCash( _abilityParam.cash ) )
			{
				cashTx = BCR_UI_DEFINE.LABEL_TAG_WARNNING + _abilityParam.cash.ToString() + "[-]";
			}
			else
			{
				cashTx = _abilityParam.cash.ToString();
			}
			
			// The button is enabled only when the selected ability button reports the ability as
			// learnable next.
			bool nextAquireAbility = m_selectAbility.IsLearingAbility( true );
			m_goButton.GetButton().isEnabled = nextAquireAbility;
			m_goButton.SetupIconLabel( cashTx, BCR_UIIcon.Type.Cash );
		}

		// Runs for every status, after the branch-specific setup above.
		string learnMessage = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Learn" );
		m_goButton.SetupText( learnMessage );
		
		m_state = State.ForwardAnim;
	}

	/// <summary>
	/// フォワードアニメーションを更新する .
	/// </summary>
	private void UpdateForwardAnim()
	{
		// Waits for the tweens this forward animation started: the info panel and select label, or
		// the guide fade alone.
		if ( m_unselect == false )
		{
			if ( m_selectInfo.IsPlaying() == false && m_selectTweenAlpha.enabled == false )
			{
				EndForwardAnim();
			}
		}
		else
		{
			if ( m_unselectTweenAlpha.enabled == false )
			{
				EndForwardAnim();
			}
		}
	}

	/// <summary>
	/// フォワードアニメーションを終了する .
	/// </summary>
	private void EndForwardAnim()
	{
		BeginIdle();
	}

	//--------------------------------------------------------
	
	/// <summary>
	/// リバースアニメーションを開始する .
	/// </summary>
	private void BeginReserseAnim()
	{
		// Fades out whichever element is currently shown, chosen by m_unselect.
		if ( m_unselect == true )
		{
			m_unselectTweenAlpha.PlayReverse();
		}
		else
		{
			m_selectInfo.Play( false );
			m_selectTweenAlpha.PlayReverse();
		}
		
		m_state = State.ReverseAnim;
	}

	/// <summary>
	/// リバースアニメーションを更新する .
	/// </summary>
	private void UpdateReverseAnim()
	{
		if ( m_unselect == false )
		{
			if ( m_selectInfo.IsPlaying() == false && m_selectTweenAlpha.enabled == false )
			{
				EndReverseAnim();
			}
		}
		else
		{
			if ( m_unselectTweenAlpha.enabled == false )
			{
				EndReverseAnim();
			}
		}
	}

	/// <summary>
	/// リバースアニメーションを終了する .
	/// </summary>
	private void EndReverseAnim()
	{
		// Cleared before the choice below; every status branch of BeginForwardAnim sets it again.
		m_unselect = false;
		
		// When IsLearningAbility reports true for the selection, the Learn status is shown;
		// otherwise the panel style is picked from the ability type.
		if (IsLearningAbility( ) )
		{
			BeginForwardAnim( m_selectAbility.GetAbilityParam(), Status.Learn );
		}
		else
		{
			PlayForwardAnim( m_selectAbility.GetAbilityParam() );
		}
	}

	/// <summary>
	/// 能力を習得中かどうか .
	/// </summary>
	/// <returns><c>true</c>, if learning ability was ised, <c>false</c> otherwise.</returns>
	private bool IsLearningAbility()
	{
		if ( m_windowType == WindowType.Loadout )
		{
			return m_loadout.IsLearningAbility( m_selectAbility.GetLineNo(), m_selectAbility.GetLineIndex() + 1 );
		}
		else if ( m_windowType == WindowType.Physical )
		{
			return m_character.IsLearningAbility( m_selectAbility.GetLineNo(), m_selectAbility.GetLineIndex() + 1 );
		}

		return false;
	}

	//--------------------------------------------------------

	/// <summary>
	/// 習得ボタンを押したときの処理 .
	/// </summary>
	/// <param name="_btn">Button.</param>
	private void OnButtonAquire( BCR_UIButton _btn )
	{
		BeginWindowAbilityConf();
	}
	
	/// <summary>
	/// キャラクターステータスボタンを押したときの処理 .
	/// </summary>
	/// <param name="_btn">Button.</param>
	private void OnButtonCharacterStatus( BCR_UIButton _btn )
	{
		// Opens Window2008 anchored at the slot 1 button's position, with OnWindow5102No as its
		// first callback.
		BCR_PopupManager.Instance.OpenWindow2008( m_window2008Prefab, m_windowL.GetButton( 1 ).transform.position, OnWindow5102No, null, null );
	}
	

	//--------------------------------------------------------

	/// <summary>
	/// ビギンウィンドウ能力確認 .
	/// </summary>
	private void BeginWindowAbilityConf()
	{
		// The confirmation gets the cost and a warning flag, and the state waits there until a yes
		// or no callback.
		bool cashWarning = ! CheckCash( m_selectAbility.GetAbilityParam().cash );
		BCR_PopupManager.Instance.OpenWindow2009( m_selectAbility.GetAbilityParam().cash, cashWarning, OnWindowAilityConfNo, OnWindowAilityConfYes );
		m_state = State.WindowAbilityConf;
	}

	/// <summary>
	/// ウィンドウ能力確認に対して選択しないを選択した時の処理 .
	/// </summary>
	private void OnWindowAilityConfNo()
	{
		BCR_PopupManager.Instance.Close();
		BeginIdle();
	}

	/// <summary>
	/// ウィンドウ能力確認に対して選択するを選択した時の処理 .
	/// </summary>
	private void OnWindowAilityConfYes()
	{
		// Cash is checked again on yes; too little closes the confirmation and opens Window5102
		// instead of sending a request.
		if ( ! CheckCash( m_selectAbility.GetAbilityParam().cash ) )
		{
			BCR_PopupManager.Instance.Close();
			BCR_PopupManager.Instance.OpenWindow5102( OnWindow5102No );
		}
		else
		{
			BeginNetworkUnlockAbility();
		}
	}

	/// <summary>
	/// ウィンドウ5102に対して選択しないを選択した時の処理.
	/// </summary>
	private void OnWindow5102No()
	{
		// Closing is skipped while a network request is in flight.
		if ( BCR_NetworkInterface.IsBusy() == true )
		{
			return;
		}
		
		BCR_PopupManager.Instance.Close();
	}
	
	//--------------------------------------------------------

	/// <summary>
	/// 能力開放のネットワーク開始 .
	/// </summary>
	private void BeginNetworkUnlockAbility()
	{
		// Physical sends type 0 with the character ID as target, Loadout sends type 1 with the
		// loadout ID.
		int		type		= ( int )m_windowType;
		int		targetId	= -1;
		
		if ( m_windowType == WindowType.Physical )
		{
			targetId	= m_character.GetID();
		}
		else
		{
			targetId	= m_loadout.GetID();
		}
		
		int lineNo	= m_selectAbility.GetLineNo() - 1;
		int index	= m_selectAbility.GetLineIndex() + 1;

		BCR_NetworkInterface.RequestCharaUnlockAbility( type, targetId, lineNo, index, NetworkharaUnlockAbilityComplete, NetworkharaUnlockAbilityError );
		m_state = State.NetworkUnlockAbility;
	}

	/// <summary>
	/// 能力開放の完了処理 .
	/// </summary>
	/// <param name="res">Res.</param>
	private void NetworkharaUnlockAbilityComplete( OBMEREX.Network.HttpConnection.ResponseParamBase res )
	{
		// Success closes the top popup before the unlock animation; an error closes it and returns
		// to Idle with no animation.
		BCR_PopupManager.Instance.Close();
		BeginUnlockAnimation();
	}

	/// <summary>
	/// 能力開放のエラー処理 .
	/// </summary>
	/// <param name="_error">Error.</param>
	private void NetworkharaUnlockAbilityError( int _error )
	{
		BCR_PopupManager.Instance.Close();
		BeginIdle();
	}

	/// <summary>
	/// アンロックアニメーションを開始する .
	/// </summary>
	private void BeginUnlockAnimation()
	{
		// Learn starts the button's animation, which UpdateUnloackAnimation polls each frame until
		// IsAnimation turns false.
		m_selectAbility.Learn();
		m_state = State.UnlockAnimation;
	}

	/// <summary>
	/// アンロックアニメーションの更新 .
	/// </summary>
	private void UpdateUnloackAnimation()
	{
		if ( ! m_selectAbility.IsAnimation() )
		{
			EndUnlockAnimation();
		}
	}

	/// <summary>
	/// アンロックアニメーションの終了 .
	/// </summary>
	private void EndUnlockAnimation()
	{
		// Fresh character and loadout objects are fetched from the user data singleton, the
		// loadout looked up again by its ID, before the scroll view's lines are updated.
		m_character	= OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();
		
		if ( m_windowType == WindowType.Loadout )
		{
			m_loadout	= OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().GetLoadout( m_loadout.GetID() );
		}
		
		m_abilityScorllView.UpdateAbilityLine();
		
		BeginWindowAbilityLearning();
	}
	
	/// <summary>
	/// ウィンドウアビリティラーニングを開始する .
	/// </summary>
	private void BeginWindowAbilityLearning()
	{
		string msg = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Ability, m_selectAbility.GetAbilityParam().key_name );
		// The window shows the localized name of the ability just unlocked; its callback closes
		// it.
		BCR_PopupManager.Instance.OpenWindow2010( msg, EndWindowAbilityLearning );
		m_state = State.WidnowAbilityLearning;
	}

	/// <summary>
	/// ウィンドウアビリティラーニングを終了する.
	/// </summary>
	private void EndWindowAbilityLearning()
	{
		BCR_PopupManager.Instance.Close();
		BeginWindowLoadoutGet();
	}

	/// <summary>
	/// ウィンドウロードアウト習得を開始する .
	/// </summary>
	private void BeginWindowLoadoutGet()
	{
		// This state is entered and left in the same call: EndWindowLoadoutGet closes the top
		// popup and returns to Idle at once.
		m_state				= State.WindowLoadoutGet;
		EndWindowLoadoutGet();
	}

	/// <summary>
	/// ウィンドウロードアウト習得を終了する .
	/// </summary>
	private void EndWindowLoadoutGet()
	{
		BCR_PopupManager.Instance.Close();
		BeginIdle();
	}

	//------------------------

	/// <summary>
	/// フォワードアニメーションを開始する .
	/// </summary>
	/// <param name="_abilityParam">Ability parameter.</param>
	private void PlayForwardAnim( BCR_List_Ability _abilityParam )
	{
		// Maps the ability type code to a panel style using the codes listed below.
		switch ( _abilityParam.type )
		{
			case 1:		// 属性装備.
				BeginForwardAnim( _abilityParam, Status.Attribute );
				break;

			case 2:		// 短鉄砲発射レート.
			case 3:		// 中鉄砲発射レート.
			case 4:		// 長鉄砲発射レート.
			case 5:		// HPアップ.
			case 8:		// 機動性.
			case 10:	// 長刀攻撃力.
				BeginForwardAnim( _abilityParam, Status.Gauge );
				break;

			case 6:		// 移動速度アップ.
			case 7:		// HP回復量アップ.
			case 9:		// 運動慣性.
			case 15:	// 居合モーションアップ.
			case 16:	// 納刀モーションアップ.
				BeginForwardAnim( _abilityParam, Status.Num );
				break;

			case 12:	// カスタム追加.
			case 13:	// アグレッシブ会心.
			case 14:	// 常時壁飛び付き.
				BeginForwardAnim( _abilityParam, Status.Hide );
				break;

			case 11:	// 炸裂弾攻撃力.
				// Type 11 is the one code whose style depends on the window: gauge for a loadout,
				// number for a character.
				if ( m_windowType == WindowType.Loadout )
				{
					BeginForwardAnim( _abilityParam, Status.Gauge );
				}
				else
				{
					BeginForwardAnim( _abilityParam, Status.Num );
				}
				break;
		}	
	}

	/// <summary>
	/// キャッシュチェック.
	/// </summary>
	/// <returns><c>true</c>, if cash was checked, <c>false</c> otherwise.</returns>
	/// <param name="_abilityCash">Ability cash.</param>
	private bool CheckCash( int _abilityCash )
	{
		// True when held cash covers the cost, equality included: a cost of 300 with 300 held
		// passes.
		int cash = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetCash();
		return ( _abilityCash <= cash );
	}
}
