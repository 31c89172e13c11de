/*
 * Runs the build-up step of the customize screen in two modes. In armour mode, owned armours are
 * fed into a chosen base armour. In loadout mode, abilities are unlocked on a chosen loadout. Each
 * mode starts from a list built by CreateList, moves to picking a base (ListTapBase or
 * ListTapBaseLoadout), then to a twelve-slot material grid or an ability pick, and ends in a
 * network request whose success plays absorb or learn animations and a result popup. Coroutines
 * chain the steps by polling Animation.IsPlaying, scroll readiness and popup close state, while
 * input and the active BCR_UIButton objects are locked. Selection lives in the root
 * BCF_OutGame_Customize's m_selectDataArmour, and local state in m_baseArmour, the slot-aligned
 * m_armourDataList and the predicted m_nextLvArmour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBMEREX.Audio;
using OBMEREX.Network;
using PGN = OBMEREX.Network;
using BCN = BCR.Network;

/// <summary>
/// Expects a BCF_OutGame_Customize on the root of its hierarchy (looked up in Start); almost every
/// method goes through that m_game reference, so none of them may run before Start.
/// </summary>
public class BCR_UICustomizeBuildUp : MonoBehaviour {

	//リセットフレーム数
	private const float RESET_CNT = 1f;
	//1帯同時から2体以下のとき間隔を入れる
	private const float ABSORB_WAIT_TIME = 0.12f;
	/// <summary>
	/// Clip names played on the Animation components in m_anime; the scroll, set, out and
	/// frame-fade clips are reused across both modes, so renaming one affects every coroutine that
	/// polls it with IsPlaying.
	/// </summary>
	private const string SELECT_IN   = "BCF_Customize_SelectIn_anim";
	private const string SELECT_OUT  = "BCF_Customize_SelectOut_anim";
	private const string SCROLL_OUT  = "BCF_Customize_ScrollOut_anim";
	private const string SCROLL_BG_OUT = "BCF_Customize_ScrollBGOut_anim";
	private const string SCROLL_IN  = "BCF_Customize_ScrollIn_anim";
	private const string SCROLL_BG_IN  = "BCF_Customize_ScrollBGIn_anim";
	private const string DECIDED     = "BCF_Customaize_Decided_anim";
	private const string DELETED     = "BCF_Customaize_Deleted_anim";
	private const string SET         = "BCF_Customaize_Set_anim";
	private const string SELECTAND_SET = "BCF_Customize_SelectAndSet_anim";
	private const string OUT         = "BCF_Customaize_Out_anim";
	private const string DECIDED_OUT = "BCF_Customize_DecidedOut_Build_anim";
	private const string INFO_FADE   = "BCF_Customaize_InfoFade_anim";
	private const string ARMOUR_FRAMEFADE   = "BCF_Customaize_ArmourSet_FrameFade_anim";
	private const string ARMOUR_SET_DECIDED = "BCF_Customaize_ArmourSetDecide_anim";
	private const string ARMOUR_SET_IN      = "BCF_Customaize_ArmourSetIn_anim";
	private const string ABILITY_LEARN="BCF_AbilityLearned_anim";
	private const string BUILD_UP_END		= "BCF_Customaize_BuildUpEnded_anim";
	private const string BUILD_LV_UP		= "BCF_Customize_EFF_hole_circle_anim01";
	private const string BUILD_LV_PARTICLE 	= "BCF_Customize_EFF_lighting_anim";
	/// <summary>
	/// Shared by lvupEndCenter (armour result plate) and buildUpLoadoutEnd (loadout result plate);
	/// both skip handlers jump this clip to its end.
	/// </summary>
	private const string BUILD_LV_UP_CENTER	= "BCF_Customize_EFF_LevelUpText_anim";

	/// <summary>
	/// Inspector-assigned groups of Animation components and info panels; the nested classes at the
	/// bottom define which slots must be filled.
	/// </summary>
	[SerializeField]
	private CustomizeAnimation m_anime;
	[SerializeField]
	private EquipmentInfo m_eInfo;
	//強化中
	[SerializeField]
	private GameObject m_panelBuildUpParent;
	[SerializeField]
	private BCR_UICustomizeAbilityScrollView m_abilityScroll;
	[SerializeField]
	private GameObject m_cautionExBuild;
	[SerializeField]
	private GameObject m_buildUpLoadout;

	/// <summary>
	/// Ability button currently selected in loadout mode; null means no pick, which makes
	/// AbilityLearning and SkipBuildupCenterLoadout do nothing.
	/// </summary>
	BCR_UIPanelAbilityButtonCustomize			m_saveAbility;

	/// <summary>
	/// GameObjects handed out by GetArmourList; ReplayConfilm destroys every entry before clearing,
	/// while BuildUpSelect only clears the list without destroying.
	/// </summary>
	private List<GameObject> m_armourList = new List<GameObject>();
	private BCF_OutGame_Database.Customize.SelectCustomize m_customize = BCF_OutGame_Database.Customize.SelectCustomize.NONE;
	/// <summary>
	/// Indexed by grid slot: WaitGridArmour adds one entry per slot in slot order, and a removed
	/// panel's entry is set to null rather than deleted, so index i always matches grid child i
	/// until the list is cleared.
	/// </summary>
	private List<BCR_UserData_Armour> m_armourDataList     = new List<BCR_UserData_Armour>();
	/// <summary>
	/// Panel buttons whose set-in animation has finished, in completion order.
	/// </summary>
	private List<BCR_UIPanelArmourButton> m_buttonSetList = new List<BCR_UIPanelArmourButton>();

	/// <summary>
	/// Armour chosen as the base to be built up; SetBuildUpPoint and the combine request read it,
	/// and WaitCloseDoneWindow reloads it from user data after a successful combine.
	/// </summary>
	private BCR_UserData_Armour m_baseArmour;

	/// <summary>
	/// Predicted result of the combine, computed by SetBuildUpPoint; the done window compares it
	/// with m_baseArmour, and WaitCloseDoneWindow checks its level against the maximum.
	/// </summary>
	private BCR_UserData_Armour m_nextLvArmour;

	private BCR_UserData_Loadout	m_baseLoadout;

	/// <summary>
	/// Owned armours minus the base, rebuilt by both ConfilmCreate methods and read by their
	/// item-initialize callbacks.
	/// </summary>
	private List<BCR_UserData_Armour> m_armourListConfilm = new List<BCR_UserData_Armour>();

	/// <summary>
	/// Number of grid panels still placed: incremented when a panel finishes appearing, decremented
	/// when one is removed; reaching zero sends the screen back to the material list.
	/// </summary>
	private int m_setListCnt;

	private BCF_OutGame_Customize m_game;

	/// <summary>
	/// Set once the done window closes and reset when a new grid is laid out; while true,
	/// ReturnSetList skips the set-in animation on the grid panels.
	/// </summary>
	private bool m_windowReturn;

	/// <summary>
	/// Whether the armour scroll has enough items to scroll; applied only when the position-reset
	/// period in BuildUpUpdateInfo ends.
	/// </summary>
	private bool m_canScroll = true;

	//強化時のオーバレイ表示のフラグ（装備)
	private bool m_overlayLoadout = false;
	//強化時のオーバレイ表示のフラグ（アーマー)
	private bool m_overlayArmour = false;

	//常時行うScrollの始点リセットに使うフレーム数
	private float m_scrollResetCnt;

	//始点リセットが始まりますの合図
	private bool m_reset = false;
	//アーマー一体でも強化対象に入っていれば少し待つ
	private float m_absorbWaitTime = ABSORB_WAIT_TIME;
	private static System.Action acn;

	/// <summary>
	/// Returns the live list, not a copy; callers that add GameObjects hand their destruction over
	/// to ReplayConfilm.
	/// </summary>
	public List<GameObject> GetArmourList()
	{
		return m_armourList;
	}

	/// <summary>
	/// Drops the whole material selection and hides the build-up panel, without touching the grid
	/// or m_armourDataList.
	/// </summary>
	public void ClearArmourList()
	{
		m_game.m_selectDataArmour.Clear();
		m_panelBuildUpParent.SetActive(false);
	}


	/// <summary>
	/// True when the shared database's current customize mode equals _select; used where the mode
	/// must be re-read rather than taken from m_customize.
	/// </summary>
	private bool CustomizeState(BCF_OutGame_Database.Customize.SelectCustomize _select)
	{
		return _select == BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
	}

	void Start () {
		// Overlay flags are reset here, so each help overlay appears at most once per lifetime of
		// this component, not once per visit.
		m_game = gameObject.transform.root.gameObject.GetComponent<BCF_OutGame_Customize>();
		m_overlayLoadout = false;
		m_overlayArmour = false;
	}

	/// <summary>
	/// Per-update callback registered through m_game.SetUpdate once a list finishes initializing;
	/// it holds the scroll at its start while the reset timer runs, then forwards tap-skips to the
	/// level-up and result animations.
	/// </summary>
	private void BuildUpUpdateInfo()
	{
		//強化
		if (  m_customize != BCF_OutGame_Database.Customize.SelectCustomize.NONE && m_reset )
		{
			//フレーム数が0以上、つまりまだリセット終わってない時はInputを出来ない状態に
			m_scrollResetCnt -= Time.deltaTime;
			// m_scrollResetCnt counts down in seconds, not frames: with RESET_CNT at 1 and 60
			// updates per second, about 60 updates pin the scroll before input is allowed. If
			// MoveInCall was never called the counter is already at or below zero, so the reset
			// ends on the first update.
			if ( m_scrollResetCnt > 0 )
			{
				if ( m_customize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR )
				{
					m_game.GetScrollArmour().ResetPosition();
				}
				else if ( m_customize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT )
				{
					m_game.GetScrollLoadout().ResetPosition();
				}
			}
			else
			{
				m_scrollResetCnt = 0f;
				m_reset= false;

				// Only the armour scroll gets its enabled state restored; the loadout scroll is
				// left as it is when the reset ends.
				if ( m_customize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR )
				{
					m_game.GetScrollArmour().enabled = m_canScroll;
				}
			}
		}

		//シーンをタップすると次ステップへ
		if ( m_eInfo.m_BuildUpNow.IsSkipBuildUp() )
		{
			// Jumps whichever level-up clip is running to the one-second mark; only one of the two
			// clips is advanced per skip.
			if ( m_anime.lvupEnd.IsPlaying(BUILD_LV_UP) )
			{
				m_anime.lvupEnd[BUILD_LV_UP].time = 1f;
			}
			else if ( m_anime.lvupParticleEnd.IsPlaying(BUILD_LV_PARTICLE) )
			{
				m_anime.lvupParticleEnd[BUILD_LV_PARTICLE].time = 1f;
			}
			// Zero makes NowBuildClear stop pausing between absorbed panels; it is set back to
			// ABSORB_WAIT_TIME at the start of every NowBuildClear run.
			m_absorbWaitTime = 0f;
		}

		SkipBuildupCenterArmour();
		SkipBuildupCenterLoadout();

	}

	//  アーマー強化の中央プレートスキップ処理
	private void SkipBuildupCenterArmour()
	{
		// A mouse-button release while the armour result plate plays moves it to its clip length,
		// so the OpneDoneWindow wait on this clip ends on the next frame.
		if ( m_anime.lvupEndCenter.IsPlaying( BUILD_LV_UP_CENTER ) ){
			if( Input.GetMouseButtonUp( 0 ) ){
				m_anime.lvupEndCenter[ BUILD_LV_UP_CENTER ].time = m_anime.lvupEndCenter[ BUILD_LV_UP_CENTER ].clip.length;
			}
		}
	}

	//  装備強化の中央プレートスキップ処理
	private void SkipBuildupCenterLoadout()
	{
		// The loadout result plate can be skipped only while an ability button is selected,
		// because the skip request comes from that button.
		if( m_saveAbility != null )
		{
			if ( m_saveAbility.IsSkipAnimation() )
			{
				m_anime.buildUpLoadoutEnd[ BUILD_LV_UP_CENTER ].time = m_anime.buildUpLoadoutEnd[ BUILD_LV_UP_CENTER ].clip.length;
			}
		}
	}

	/// <summary>
	/// Entry point for (re)building the mode's list: resets the guide text, caches the mode in
	/// m_customize and builds the armour or loadout list; any other mode changes only the label and
	/// caution object.
	/// </summary>
	public void CreateList()
	{
		m_eInfo.m_labelGuide.text = BCR_ParamMessageManager.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_BuildUpGuide1" );
		m_cautionExBuild.SetActive( false );
		// This cached mode is what BuildUpUpdateInfo uses to decide which scroll to pin.
		m_customize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();

		if ( m_customize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR )
		{
			string result = BCR_ParamMessageManager.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_ArmourBuildUp" );
			BCF_OutGame_StatusBar.Instance.SetModeTitle( result );
			CreateListArmour();
		}
		else if ( m_customize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT )
		{
			string result = BCR_ParamMessageManager.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_LoadoutBuildUp" );
			BCF_OutGame_StatusBar.Instance.SetModeTitle( result );
			CreateListLoadout();
		}
	}

	//ドラッグ出来ないスクロールでの所持アーマーリストの作成
	private void CreateListArmour()
	{
		// Refreshes the owned-armour data before the scroll reads it through OnInitializeItem.
		m_game.SetHaveArmour();
		//ターゲット登録なしのスクロールにしか使えない
		m_game.m_selectDataArmour.Clear();
		m_game.InitializeScrollArmour(OnInitializeItem,OnInitializeEndArmour);
	}

	//ドラッグ出来ないスクロールでの所持装備リストの作成
	private void CreateListLoadout()
	{
		m_panelBuildUpParent.SetActive( true );
		m_game.m_selectDataArmour.Clear();
		m_game.InitializeScrollLoadout(OnInitializeItemLoadout,OnInitializeEndLoadout);
	}

	/// <summary>
	/// Rebuilds the current mode's list without touching the guide label, mode title or
	/// m_customize.
	/// </summary>
	public void CreateListSort()
	{
		BCF_OutGame_Database.Customize.SelectCustomize	select = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();

		if ( select == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR )
		{
			CreateListArmour();
		}
		else if ( select == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT )
		{
			CreateListLoadout();
		}
	}

	/// <summary>
	/// Rebuilds the confirm list around the current base armour; only armour mode acts, and
	/// m_baseArmour must already be set.
	/// </summary>
	public void CreateListSortConfilm()
	{
		BCF_OutGame_Database.Customize.SelectCustomize	select = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
		m_customize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();

		if ( select == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR )
		{
			// Uses the database ID so the base is skipped even if m_baseArmour is a different
			// object for the same armour.
			ConfilmCreateArmourSort( m_baseArmour.GetDBID() );
		}
	}

	//ドラッグ出来ないスクロールでの基準アーマーが生成された状態での確認リストの作成
	private void ConfilmCreateArmourSort(int _baseID)
	{
		// Unlike ConfilmCreateArmour this does not clear the scroll first and fills items through
		// SetupArmourSortSell.
		m_eInfo.m_BuildUpNow.ActiveArmour(true);
		m_eInfo.m_BuildUpNow.ActiveLoadout(false);
		m_armourListConfilm.Clear();
		m_game.m_selectDataArmour.GetDataSetList().Clear();

		// Copies every owned armour except the one whose DBID equals _baseID; for owned DBIDs 4,
		// 7, 9 and base 7, the list becomes 4, 9.
		for ( int i=0; i < OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours().Count; i++ )
		{	//基準アーマーは除き
			if ( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours()[i].GetDBID() != _baseID )
			{
				m_armourListConfilm.Add(  OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours()[i] );
			}
		}

		// OnInitializeEndArmour runs after the scroll builds its items, re-enabling the
		// pinned-scroll update.
		m_game.InitializeScrollArmour( OnInitializeItemConfilmSort,OnInitializeEndArmour);
	}

	//表示、またはSortオブジェ生成後に呼ぶスクロール位置似た用の相殺
	public void MoveInCall()
	{
		// Arms the reset timer read by BuildUpUpdateInfo; it only takes effect while m_reset is
		// true, which the initialize-end callbacks set.
		m_scrollResetCnt = RESET_CNT;
	}


	/// <summary>
	/// Snaps the armour scroll to its start and records whether it can scroll at all for the
	/// current item count, then starts the pin-and-skip update.
	/// </summary>
	private void OnInitializeEndArmour()
	{
		m_game.GetScrollArmour().GetScrollBar().value = 0.0f;
		m_game.GetScrollArmour().GetScrollView().UpdatePosition();
		// Scrolling stays disabled (applied when the reset ends) when the item count fits without
		// scrolling.
		m_canScroll = m_game.GetScrollArmour().CanScrollView(m_game.GetScrollArmour().GetItems().Count);
		m_reset = true;
		m_game.SetUpdate( BuildUpUpdateInfo );
	}
	/// <summary>
	/// The loadout list always counts as scrollable here.
	/// </summary>
	private void OnInitializeEndLoadout()
	{
		m_canScroll = true;
		m_reset = true;
		m_game.SetUpdate( BuildUpUpdateInfo );
	}

	/// <summary>
	/// 基準アーマー決定ボタン一連処理(次の画面へ移行)
	/// </summary>
	public void ListTapBase()
	{
		// Blocks the customize back action until StrengthScrollArmourWait has finished its
		// transition.
		m_game.CustomizeReturn = false;

		m_baseArmour = null;

		// Takes the first selected armour as the base; the selection must hold at least one entry.
		m_baseArmour = m_game.m_selectDataArmour.GetData(0);

		SetupBaseArmour();
	}

	/// <summary>
	/// Same flow as the parameterless overload, but the base is passed in and the mode is forced to
	/// armour.
	/// </summary>
	public void ListTapBase(BCR_UserData_Armour _armour)
	{
		m_customize = BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR;
		m_game.CustomizeReturn = false;

		m_baseArmour = null;

		m_baseArmour = _armour;

		SetupBaseArmour();
	}

	/// <summary>
	/// Shared second half of choosing a base armour: clears the selection so the base cannot also
	/// be picked as material, plays the set animation and enters the CONFIRM_STRENGTH state.
	/// </summary>
	private void SetupBaseArmour()
	{
		//指定されたものにできないように支持するListから消去
		m_game.m_selectDataArmour.Clear();

		// Passing true here and false in ListReturnConfilm toggles the m_game element tied to this
		// build-up step.
		m_game.ReturnBuildUpLoadoutActive(true);

		//基準アーマーのSetの移動
		m_game.GetTween().TweenStrengthSelect();
		// SetActionStrength is handed to the BCR_UIClip on the base panel as its action, so the
		// info panel is filled by that clip rather than here.
		m_anime.nowBuildUp.gameObject.GetComponent<BCR_UIClip>().SetAction(SetActionStrength);
		//基準アーマーをセットする
		ListTapAnimationBase();

		m_game.SetCustomizeState( BCF_OutGame_Customize.CustomizeState.CONFIRM_STRENGTH );
	}


	/// <summary>
	/// 強化用基準アーマーをセットするアニメーション
	/// </summary>
	private void ListTapAnimationBase()
	{
		//基準アーマーのSetの移動（完了したら右のアーマーリストが消える）
		m_anime.nowBuildUp.Play( SET );
		//アーマーリストも更新
		m_anime.scrollArmour.Play(SCROLL_OUT);

		// The coroutine waits for the scroll-out before rebuilding the list, so the old items are
		// never replaced while still visible.
		StartCoroutine( StrengthScrollArmourWait() );
	}

	//アーマーを選択しきった時の右上アイテムパネルの表示
	private void SetActionStrength()
	{
		// Casting to object makes this a plain reference check that bypasses any == overload on
		// the armour type.
		if ( (System.Object)m_baseArmour != null )
		{
			//アーマーステータスの表示
			m_eInfo.m_BuildUpNow.SetSelectPanelInfoArmour( m_baseArmour, OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID());
		}
	}

	/// <summary>
	/// Sequence after choosing a base armour: wait for the scroll to leave, rebuild it without the
	/// base, wait until the scroll reports ready, pause 0.2 seconds, slide it back in, then wait
	/// for the base set animation before allowing the back action again.
	/// </summary>
	private IEnumerator StrengthScrollArmourWait()
	{
		while	( m_anime.scrollArmour.IsPlaying( SCROLL_OUT ) )
		{
			yield return new WaitForEndOfFrame();
		}
		// Read after the wait, so m_baseArmour must still be set when the scroll-out finishes.
		int		base_id = m_baseArmour.GetDBID();
		this.ConfilmCreateArmour( base_id );

		while ( !m_game.GetScrollArmour().IsReadyComplete() )
		{
			yield return new WaitForEndOfFrame();
		}

		// Extra pause between the list being ready and the scroll-in.
		yield return new WaitForSeconds( 0.2f );

		StrengthArmourListUpdate();
		while ( m_anime.nowBuildUp.IsPlaying(SET) )
		{
			yield return new WaitForEndOfFrame();
		}

		// Re-enables the back action that ListTapBase blocked.
		m_game.CustomizeReturn = true;
	}

	/// <summary>
	/// アーマー強化アイテムリスト生成(基準アーマーを抜いて作る
	/// </summary>
	/// <param name='_baseID'>
	/// _baseID
	/// </param>
	private void ConfilmCreateArmour(int _baseID)
	{
		// Unlike ConfilmCreateArmourSort, this clears the scroll's existing items before
		// rebuilding.
		m_eInfo.m_BuildUpNow.ActiveArmour(true);
		m_eInfo.m_BuildUpNow.ActiveLoadout(false);
		// Clear(false) empties the armour scroll before it is initialized again with the filtered
		// list.
		m_game.GetScrollArmour().Clear( false );
		m_armourListConfilm.Clear();
		m_game.m_selectDataArmour.GetDataSetList().Clear();

		for ( int i=0; i < OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours().Count; i++ )
		{	//基準アーマーは除き
			if ( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours()[i].GetDBID() != _baseID )
			{
				m_armourListConfilm.Add(  OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours()[i] );
			}
		}


		// Items are set up through OnInitializeItemConfilm, which uses SetupArmour without the
		// sort variant.
		m_game.InitializeScrollArmour( OnInitializeItemConfilm,OnInitializeEndArmour );
	}

	/// <summary>
	/// 右上アーマーステータスの表示と配合ボタン(新しくはInitializeEndで呼ばれる)
	/// </summary>
	private void StrengthArmourListUpdate()
	{
		// Slides the material list in and, the first time per component when help overlays are on,
		// shows the armour build-up overlay.
		m_anime.scrollArmour.Play(SCROLL_IN);
		// Input stays disabled until the overlay's callback runs, so the overlay must call back or
		// the screen stays locked.
		if ( OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GetOverlayHelp() && !m_overlayArmour )
		{
			m_overlayArmour = true;
			//操作停止
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( false );
			//オーバレイ表示
			OBMEREX_SingletonMonoBehaviour<BCR_OverlayManager>.Instance.SetupOverlayAny(BCR_OverlayData.OverlayAny.CUSTOMIZE_BUILDUP_ARMOUR,
				()=>
				{	//コールバックで操作解除
					OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
				} 
			);
		}
	}
		
	/// <summary>
	/// Takes the base loadout from m_game's current selection and clears that selection; input
	/// stays off until StrengthScrollLoadoutWait turns it back on.
	/// </summary>
	public void ListTapBaseLoadout()
	{
		// Input is re-enabled only at the end of StrengthScrollLoadoutWait.
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

		// m_game.GetSelectLoadout() must be non-null here.
		m_baseLoadout = m_game.GetSelectLoadout().GetLoadoutData();
		m_game.SetSelectLoadout( null );

		SetupBaseLoadout();
	}

	/// <summary>
	/// Same as the parameterless overload but with the loadout passed in; it also forces loadout
	/// mode and shows the build-up panel, which CreateListLoadout normally does.
	/// </summary>
	public void ListTapBaseLoadout(BCR_UserData_Loadout _loadout)
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

		m_customize = BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT;
		m_panelBuildUpParent.SetActive( true );

		m_baseLoadout = _loadout;
		m_game.SetSelectLoadout( null );

		SetupBaseLoadout();
	}


	/// <summary>
	/// Switches the info panel to loadout, plays the base set animation and slides out the bottom,
	/// loadout, ability and background scrolls together before the wait coroutine swaps in the
	/// ability list.
	/// </summary>
	private void SetupBaseLoadout()
	{
		// SetPanelLoadout has an empty body, so the clip's action does nothing in this mode.
		m_anime.nowBuildUp.gameObject.GetComponent<BCR_UIClip>().SetAction(SetPanelLoadout);

		m_game.ReturnBuildUpLoadoutActive(true);

		m_eInfo.m_BuildUpNow.ActiveArmour(false);
		m_eInfo.m_BuildUpNow.ActiveLoadout(true);

		//基準アーマーのSetの移動
		m_game.GetTween().TweenStrengthSelect();
		//基準アーマーをセットする
		m_anime.nowBuildUp.Play( SET );
		m_anime.scrollBottom.Play( SCROLL_OUT );
		m_anime.scrollLoadout.Play( SCROLL_OUT );
		m_anime.scrollAbillity.Play( SCROLL_OUT );
		m_anime.scrollBG.Play( SCROLL_BG_OUT );

		// Started before the state change below; the coroutine's first check runs at once and
		// reads the scroll-out just started.
		StartCoroutine( StrengthScrollLoadoutWait() );

		m_game.SetCustomizeState( BCF_OutGame_Customize.CustomizeState.CONFIRM_STRENGTH );
	}

	private void SetPanelLoadout()
	{

	}

	/// <summary>
	/// Waits for the loadout list to leave, swaps the visible scroll from loadouts to abilities,
	/// fills the ability list, then waits for the base set animation before re-enabling input.
	/// </summary>
	private IEnumerator StrengthScrollLoadoutWait()
	{
		while	( m_anime.scrollLoadout.IsPlaying( SCROLL_OUT ) )
		{
			yield return new WaitForEndOfFrame();
		}
		// Activation order matters: the ability scroll must be active before
		// StrengthLoadoutListUpdate initializes it.
		m_anime.scrollAbillity.gameObject.SetActive( true );
		m_anime.scrollLoadout.gameObject.SetActive( false );

		StrengthLoadoutListUpdate();
		while ( m_anime.nowBuildUp.IsPlaying(SET) )
		{
			yield return new WaitForEndOfFrame();
		}

		// Matches the InputEnable(false) in ListTapBaseLoadout.
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);

	}

	/// <summary>
	/// Fills the ability scroll for m_baseLoadout, with OnButtonAbility as the tap handler, and
	/// updates the top-right loadout info.
	/// </summary>
	private void StrengthLoadoutListUpdate()
	{
		// Clears any ability selected on a previous visit, so AbilityLearning and the skip handler
		// do nothing until a new tap.
		m_saveAbility = null;
		m_anime.scrollAbillity.Play(SCROLL_IN);
		m_anime.scrollBG.Play( SCROLL_BG_IN );

		// InitializeEnd is deferred below; on the overlay path it runs only from the overlay
		// callback, together with re-enabling the scroll view.
		m_abilityScroll.Initialize( m_baseLoadout, OnButtonAbility );

		//右上情報の更新
		m_eInfo.m_BuildUpNow.SetSelectPanelInfoLoadout( m_baseLoadout, false, OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID() );

		//オーバレイ表示
		if ( OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GetOverlayHelp() && !m_overlayLoadout )
		{
			m_overlayLoadout = true;

			// The scroll view stays disabled while the overlay is open, so the list cannot be
			// dragged behind it.
			m_abilityScroll.GetScrollView().enabled = false;

			//オーバレイ表示
			OBMEREX_SingletonMonoBehaviour<BCR_OverlayManager>.Instance.SetupOverlayAny(BCR_OverlayData.OverlayAny.CUSTOMIZE_BUILDUP_LOADOUT,
				()=>
				{	//コールバックで操作解除
					m_abilityScroll.InitializeEnd();
					m_abilityScroll.GetScrollView().enabled = true;
				} 
			);
		}
		else
		{
			// Without an overlay the ability list finishes initializing straight away.
			m_abilityScroll.InitializeEnd();
		}

	}

	/// <summary>
	/// Handles a tap on an ability button: deselects the previously held button through OnTapPanel,
	/// selects the new one and shows its cost as enabled or disabled depending on whether it can be
	/// learned.
	/// </summary>
	private void OnButtonAbility( BCR_UIAbilityLine line, BCR_UIPanelAbilityButtonCustomize btn )
	{
		BCR_List_Ability param = btn.GetAbilityParam();
		// A missing parameter is only logged; the method carries on and reads the parameter below.
		if ( param == null )
		{
			Debug.LogWarning("OnButtonAility : not found param" );
		}

		// OnTapPanel on the old button runs before OnSelectPanel on the new one, so tapping the
		// same button again deselects and reselects it.
		if ( m_saveAbility != null )
		{
			m_saveAbility.OnTapPanel();
		}
		btn.OnSelectPanel();
		
		m_saveAbility = btn;

		if ( m_saveAbility.IsLearningPossible() )
		{
			m_game.GetTween().TweenBuildUpSetAvilityCash(m_saveAbility.GetAbilityParam().cash);
		}
		else
		{
			m_game.GetTween().TweenBuildUpSetAvilityCashDisable(m_saveAbility.GetAbilityParam().cash);
		}

		// Passes whether the ability is already learned, whether it can be learned now, and
		// GetPrebSum for the info panel's ability display.
		m_eInfo.m_BuildUpNow.SetLoadoutAbility(	m_baseLoadout, m_saveAbility.GetAbilityParam(),
												m_saveAbility.IsLearingAbility(false), m_saveAbility.IsLearningPossible(), m_saveAbility.GetPrebSum() );

	}

	/// <summary>
	/// Starts learning the selected ability: with enough cash it hides the build-up loadout object
	/// and opens the confirmation popup whose confirm goes to BeginNetworkUnlockAbility; otherwise
	/// it opens the OpenWindow5102 popup.
	/// </summary>
	public void AbilityLearning()
	{
		if ( m_saveAbility != null )
		{
			int userCash    = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetCash();
			int learningCash = m_saveAbility.GetAbilityParam().cash;

			// Equal cash is enough: with 500 cash and a 500 cost the confirmation opens.
			if ( userCash >= learningCash )
			{
				m_buildUpLoadout.SetActive( false );
				BCR_PopupManager.Instance.OpenWindow5106(BCR_PopupManager.Instance.Close, BeginNetworkUnlockAbility, learningCash);
			}
			else
			{
				BCR_PopupManager.Instance.OpenWindow5102(BCR_PopupManager.Instance.Close);
			}
		}
	}

	/// <summary>
	/// Confirm handler for the learn popup; it returns without closing the popup while another
	/// network request is busy, so the user can confirm again.
	/// </summary>
	private void BeginNetworkUnlockAbility()
	{
		if ( BCR_NetworkInterface.IsBusy() )
		{
			return;
		}

		BCR_PopupManager.Instance.Close();

		// 1 is the request's type (a loadout's ability); the character id sent is the selected one.
		int charaID = 1;
		int loadID = -1;

		loadID = m_baseLoadout.GetID();
		// The cost display and lock tween are switched off before the request goes out.
		m_game.GetTween().TweenLockAndCashOff();

		// The request takes the line number one lower and the index one higher than the button
		// reports: GetLineNo 3 and GetLineIndex 0 are sent as 2 and 1.
		int lineNo    = m_saveAbility.GetLineNo()     - 1;
		int lineIndex = m_saveAbility.GetLineIndex() + 1;

		//Lock
		var buttons = FindObjectsOfType( typeof(BCR_UIButton) ) as BCR_UIButton[];
		// Locks every active BCR_UIButton found in the scene; LearningAnimation unlocks them after
		// the learn animation.
		foreach( var button in buttons )
		{
			button.Lock( true );
		}

		// Success continues in NetworkharaUnlockAbilityComplete; the error handler only logs.
		BCR_NetworkInterface.RequestCharaUnlockAbility( charaID, loadID, lineNo, lineIndex, NetworkharaUnlockAbilityComplete, NetworkharaUnlockAbilityError );
	}

	/// <summary>
	/// Success path of the unlock request; the response contents are not read here.
	/// </summary>
	private void NetworkharaUnlockAbilityComplete( PGN.HttpConnection.ResponseParamBase _res )
	{
		LearningPopupClose();
	}

	//機材学習
	private void NetworkharaUnlockAbilityError( int _error )
	{
		Debug.Log("Error");
	}

	//機材ポップ表示演出
	private void LearningPopupClose()
	{
		// Input is disabled until the end of LearningAnimation.
		BCR_PopupManager.Instance.Close();
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

		StartCoroutine( LearningAnimation() );
	}

	/// <summary>
	/// Learn sequence: waits for the popup to close, marks the button learned and refreshes the
	/// loadout and info panel, waits for the button's learn animation, readies the next ability and
	/// the result plate, then unlocks input and shows the result popup.
	/// </summary>
	private IEnumerator LearningAnimation()
	{
		// Polls each frame because BCR_PopupManager closes with its own animation.
		while ( !BCR_PopupManager.Instance.IsClose() )
		{
			yield return new WaitForEndOfFrame();
		}

		//機能解除したパネルの取得
		BCR_List_Ability result = m_saveAbility.GetAbilityParam();
		//コストオフ
		m_game.GetTween().TweenBuildUpSetAvilityCashDisable( 0 );

		//解除状態変化
		m_saveAbility.Learn();
		//ステータスアビリティの更新
		m_saveAbility.UpdateLoadout ();
		//右側パーツの更新
		m_eInfo.m_BuildUpNow.SetLoadoutAbility(	m_baseLoadout, m_saveAbility.GetAbilityParam(),
												true, false, 0 );
		m_buildUpLoadout.SetActive( true );

		// NextStandby must not run until the learned button's own animation is over.
		while ( m_saveAbility.IsLearningAnimation() )
		{
			yield return new WaitForEndOfFrame();
		}

		// Uses the button's own line number and index, not the adjusted values sent in the
		// request.
		m_abilityScroll.NextStandby(m_saveAbility.GetLineNo(), m_saveAbility.GetLineIndex() );

		// When the button reports a skip, the standby animation is not waited for.
		if( !m_saveAbility.IsSkip() )
		{
			while ( m_abilityScroll.IsNextStandbyAnimation( m_saveAbility.GetLineNo(), m_saveAbility.GetLineIndex()) )
			{
				yield return new WaitForEndOfFrame();
			}
		}


		// The loadout result plate can be cut short by SkipBuildupCenterLoadout, which ends this
		// wait early.
		while( m_anime.buildUpLoadoutEnd.IsPlaying(BUILD_LV_UP_CENTER) )
		{
			yield return new WaitForEndOfFrame();
		}

		// Unlock
		var buttons = FindObjectsOfType( typeof(BCR_UIButton) ) as BCR_UIButton[];
		// Undoes the lock from BeginNetworkUnlockAbility for every active button found now.
		foreach( var button in buttons )
		{
			button.UnLock();
		}

		// The result popup opens after input returns, and its OK button runs LoadoutResult.
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		m_buildUpLoadout.SetActive( false );

		//機能習得したことの表示
		AbilityWindow( result, m_baseLoadout, LoadoutResult );
		OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_popup00");
	}

	/// <summary>
	/// Replaces m_baseLoadout with the loadout stored under the same ID in user data, so the info
	/// panel shows the values after learning, and drops the ability selection.
	/// </summary>
	private void LoadoutResult()
	{
		int id = m_baseLoadout.GetID();
		// Assumes the user data already holds the updated loadout under that ID.
		BCR_UserData_Loadout data = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().GetLoadout(id);
		m_eInfo.m_BuildUpNow.SetSelectPanelInfoLoadout( data, false, OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID() );
		m_baseLoadout = data;
		m_saveAbility = null;

		BCR_PopupManager.Instance.Close();
	}

	//強化リスト確定画面へ
	public void ListTapConfilm()
	{
		// Recomputes the preview whenever the material selection changes; 12 is the grid's slot
		// count, matching the twelve children looped over in the grid methods.
		int num = m_game.m_selectDataArmour.Count();
		if ( num > 0 )
		{
			// With three materials selected, the tween gets 3 and 12 and the preview is computed
			// from those three.
			m_game.GetTween().TweenStrengthSelectConfilm( num, 12 );
			SetBuildUpPoint( m_game.m_selectDataArmour.GetData() );
		}
		else
		{
			m_game.GetTween().TweenStrengthSelectConfilmReset( 12 );
			SetBuildUpPoint( null );
		}
	}

	//強化状態のステータス表示
	public void SetBuildUpPoint(List<BCR_UserData_Armour> _list)
	{
		// Does nothing until a base armour is chosen.
		if ( (System.Object)m_baseArmour == null )
		{
			return;
		}

		// Values of the base before combining; they are passed unchanged to the info panel as the
		// "before" side.
		int		character_id	= OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
		int base_exp		= m_baseArmour.GetExp();
		int base_next_level		= m_baseArmour.GetExpNextLevel();
		int base_battlepower	= m_baseArmour.GetBattlePower( character_id );
		string base_parameter_b	= BCF_OutGame_Utility.GetStringBurstGauge( m_baseArmour );

		string result_parameter_f = string.Empty;
		//コピー
		BCN.Task.UserArmour userArmour = new BCN.Task.UserArmour ();
		// Builds a fresh armour from the base's id, level and evolution only, so the simulation
		// below starts from level-table values rather than the base's accumulated experience.
		userArmour.id  = m_baseArmour.GetID ();
		userArmour.lv  = m_baseArmour.GetLevel ();
		userArmour.evo = m_baseArmour.GetEvolution ();
		BCR_UserData_Armour armour = new BCR_UserData_Armour ( userArmour );

		// Cleared first and reassigned at the end, so it always holds this call's prediction.
		m_nextLvArmour = null;

		//アーマーが並ぶ欄の表示リスト(強化対象リスト)
		if ( (System.Object)_list != null )
		{
			// Predicts the level after combining: the combine exp is added to the base exp, and
			// each full level threshold is subtracted while the level goes up by one.
			int exp = 0;
			//置いてあるアーマーによるベース経験値強化値
			exp = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().CalcCombineExp(m_baseArmour , _list);

			//ベースアーマーに加算された経験値
			int result_exp_temp        = exp + base_exp;

			//結果として割り出されたノーマルなアーマー
			while ( result_exp_temp >= armour.GetExpNextLevel() )
			{//基準値の減算
				// Worked case: base exp 30 plus combine exp 150 gives 180; with 100 needed, one
				// level is gained leaving 80, and if the next level needs 120 the loop stops
				// there.
				result_exp_temp = result_exp_temp - armour.GetExpNextLevel();

				//最大レベルに達していれば終了
				if ( armour.GetLevel() >= armour.GetLevelMax()  )
				{
					// At the level cap the loop stops after subtracting, so the predicted armour
					// never goes past GetLevelMax.
					break;
				}

				//強化素材を使って次レベルになる場合。
				userArmour = new BCN.Task.UserArmour ();
				// Each step builds a new armour one level higher with the same id and evolution,
				// so GetExpNextLevel and the battle power come from that level.
				userArmour.id  = armour.GetID ();
				userArmour.lv  = armour.GetLevel () + 1; //レベルアップ
				userArmour.evo = armour.GetEvolution ();
				armour = new BCR_UserData_Armour ( userArmour );
				// Stays empty when no level is gained, so the info panel then gets an empty result
				// gauge string.
				result_parameter_f = BCF_OutGame_Utility.GetStringBurstGaugeCustomize( armour );
			}

			// Battle power of the predicted armour for the current character.
			int result_next_battlepower = armour.GetBattlePower( character_id );

			m_eInfo.m_BuildUpNow.SetBuildUpArmour( base_exp, base_next_level, exp, base_battlepower, result_next_battlepower,
				base_parameter_b, result_parameter_f, m_baseArmour.GetLevel(), armour.GetLevel(), m_baseArmour.GetLevelMax() );

			// Passes the predicted level so the effect can reflect how far the base will rise.
			m_eInfo.m_BuildUpNow.SetBuildUpArmourEffect( m_baseArmour, armour.GetLevel() );
		}
		else
		{//強化対象が0の場合
			// With no materials, zeros are passed for gained exp, next power and result level.
			m_eInfo.m_BuildUpNow.SetBuildUpArmour( base_exp, base_next_level, 0,  base_battlepower, 0,
				base_parameter_b, result_parameter_f, m_baseArmour.GetLevel(), 0, m_baseArmour.GetLevelMax() );
			m_eInfo.m_BuildUpNow.SetBuildUpArmourEffect( m_baseArmour, 0 );
		}

		// With a null list this is just the copy of the base at its current level.
		m_nextLvArmour = armour;
	}

	/// <summary>
	/// Selling選択
	/// </summary>
	public void BuildUpSelect()
	{
		// Cost of combining the current selection into the base, shown by the tween below.
		int     cash = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().CalcCombineCash( m_baseArmour, m_game.m_selectDataArmour.GetData() );

		m_game.CustomizeReturn = false;
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem> .Instance.InputEnable( false );

		// Moves to the SET_LIST_STRENGTH state with input disabled until WaitGridFrame re-enables
		// it.
		m_game.GetTween().TweenStringSetList( cash );
		m_game.SetCustomizeState( BCF_OutGame_Customize.CustomizeState.SET_LIST_STRENGTH );

		//ボタンが消える
		m_game.ReturnBuildUpActive( true );

		//売却アイテムリストを削除
		m_armourList.Clear();

		//強化リスト確定アニメ
		AnimationListOut();
	}

	/// <summary>
	/// Slides out the lists and lays the selected armours into the grid.
	/// </summary>
	private void AnimationListOut()
	{
		m_anime.scrollBottom.Play(SCROLL_OUT);
		m_anime.scrollBG.Play(SCROLL_BG_OUT);
		m_anime.scrollArmour.Play(SCROLL_OUT);
		//リストの状態

		AnimationGridFrame( m_game.m_selectDataArmour.Count() );
	}

	//フレームの再生
	private void AnimationGridFrame( int _selectNum )
	{
		// Fades all twelve guide frames out, then waits on the frame at the last selected slot, so
		// _selectNum must be between 1 and 12.
		var gridFrame = m_anime.gridFrame;
		//仕様のアーマーパネルフレーム(+)の状態
		for ( int i = 0; i < 12 ; ++i )
		{
			// The Animation is enabled explicitly before playing, since other steps may have left
			// it disabled.
			gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>().enabled = true;
			gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>().PlayReverse( ARMOUR_FRAMEFADE );
		}

		//最後まで再生した物にコールバックを持たせる(中身を見てるだけで再生はしない)
		Animation anime = gridFrame.transform.GetChild(_selectNum-1).gameObject.GetComponent<Animation>();

		// The frame at _selectNum-1 is only watched, not played separately; with three selected,
		// child 2 is the one whose fade ends the wait.
		StartCoroutine( WaitGridFrame( _selectNum, anime ) );
	}

	//最後まで再生した物の待機
	private IEnumerator WaitGridFrame( int _selectNum, Animation _anime )
	{
		// Places one panel per selected armour, each after the CUSTOMIZE_SET_PANEL_INTERVAL pause,
		// then waits for the last panel's decided animation and 0.2 seconds before returning input
		// and the back action.
		while( _anime.IsPlaying( ARMOUR_FRAMEFADE ) )
		{
			yield return new WaitForEndOfFrame();
		}

		// Resets slot bookkeeping, so m_armourDataList and m_buttonSetList describe only this
		// grid.
		m_setListCnt = 0;
		m_buttonSetList.Clear();
		m_armourDataList.Clear();
		m_windowReturn = false;
		//アーマーパネルの表示
		for ( int i=0;i<_selectNum;++i )
		{
			// The pause comes before each panel, including the first.
			yield return new WaitForSeconds( OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat( BCR_Define_ConstValue.CUSTOMIZE_SET_PANEL_INTERVAL ) );
			// WaitGridArmour runs up to its first yield inside StartCoroutine, so its entry is
			// added to m_armourDataList before the next panel starts; this keeps list index equal
			// to slot index.
			StartCoroutine( WaitGridArmour( i, m_game.m_selectDataArmour.GetData(i) ) );
		}

		// The last panel's decided clip has already been started by the time this check runs, so
		// the wait covers that animation.
		Animation	last_anime = m_anime.gridArmour.transform.GetChild(_selectNum-1).gameObject.GetComponent<Animation>();
		while ( last_anime.IsPlaying( ARMOUR_SET_DECIDED ) )
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds( 0.2f );

		m_game.CustomizeReturn = true;
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem> .Instance.InputEnable( true );
	}

	//アーマーパネルの表示の演出
	private IEnumerator WaitGridArmour( int _index, BCR_UserData_Armour _info )
	{
		// Every grid child must have a Position/BCR_Btn_Panel_Armour descendant with a
		// BCR_UIPanelArmourButton.
		BCR_UIPanelArmourButton data = m_anime.gridArmour.transform.GetChild( _index ).Find("Position/BCR_Btn_Panel_Armour").gameObject.GetComponent<BCR_UIPanelArmourButton>();

		//設定データ
		data.Setup( _index +1, _info, TapSetListArmour);

		// The panel stays locked until its decided animation finishes, so a removal tap cannot
		// race the placement.
		data.GetButton().Lock(true);

		// Added before the first yield, keeping this entry at index _index.
		m_armourDataList.Add( data.GetArmourData() );

		//個別のアーマーアニメ一つ目
		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().enabled = true;

		// Time and speed are reset so the clip plays forward from the start even if it was last
		// played reversed.
		Animation decided = m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>();
		decided[ ARMOUR_SET_DECIDED ].time = 0;
		decided[ ARMOUR_SET_DECIDED ].speed = 1;
		decided.Play( ARMOUR_SET_DECIDED );

		OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_custom_sel01");

		while( m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().IsPlaying( ARMOUR_SET_DECIDED ) )
		{
			yield return new WaitForEndOfFrame();
		}

		// From here a tap calls TapSetListArmour with this slot index.
		data.GetButton().UnLock();

		//解除ボタンを表示
		m_buttonSetList.Add( data );



		//リストアニメ終了。
		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().PlayReverse( ARMOUR_SET_IN );

		// ガイドフレーム表示用
		m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation>().enabled = true;
		m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation> ()[ ARMOUR_FRAMEFADE ].time = 0;
		m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation> ()[ ARMOUR_FRAMEFADE ].speed = 1;
		m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation> ().Play (ARMOUR_FRAMEFADE);

		// Counted only after the placement animation, so m_setListCnt covers panels fully placed.
		m_setListCnt ++;
	}

	/// <summary>
	/// 価格選択に戻る
	/// ここから下に進んだ時の戻りの動作を考える(すでに実装済みかも)
	/// </summary>
	public void ListReturnConfilm()
	{
		// Input stays off until ReplayConfilm, which both return coroutines reach at their end.
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

		// Uses the database mode rather than m_customize to choose the return path.
		if ( CustomizeState(BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR) )
		{//ドラッグ出来ないスクロールでの、確認画面からの戻る時、基準アーマーを生成しているので、再生成非表示
			// Armour return: hides the base panel, slides the list out and rebuilds the
			// base-selection list.
			m_game.ReturnBuildUpActive(true);

			//装備が並ぶ欄の復活
			m_anime.scrollArmour.Play(SCROLL_OUT);
			m_anime.nowBuildUp.Play( OUT );

			m_game.GetTween().TweenStrengthSelectReturn();

			StartCoroutine( StrengthReturnWaitArmour() );

		}
		else if ( CustomizeState(BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT) )
		{//ドラッグ出来ないスクロールでの、確認画面からの戻る時、基準を生成しているので、再生成非表示
			// Loadout return: slides the ability list out and goes back to the loadout list.
			m_game.ReturnBuildUpLoadoutActive(false);

			//ボタンの復活
			m_anime.scrollAbillity.Play( SCROLL_OUT );
			m_anime.scrollBG.Play (SCROLL_BG_OUT);
			m_game.GetTween().TweenBuildUpConfilmloadoutReturn();

			StartCoroutine( StrengthReturnWaitLoadout() );
		}
	}
	/// <summary>
	/// アニメーションオブジェの多さ、見栄え、最終的な完成系で最も良いパターン最後に残しておく
	/// 戻りのアニメーション（確認リストのActiveOFF、装備が並ぶ欄の復活、基準アーマー生成の再生）
	/// </summary>
	private IEnumerator StrengthReturnWaitArmour()
	{
		// Waits for the slide-out, rebuilds the list through CreateList, waits for the scroll to
		// be ready, resets the shared state, then slides the list back in.
		while	( m_anime.scrollArmour.IsPlaying( SCROLL_OUT ) )
		{
			yield return new WaitForEndOfFrame();
		}
		// CreateList re-reads the mode, so the armour list comes back through CreateListArmour.
		CreateList();

		while ( !m_game.GetScrollArmour().IsReadyComplete() )
		{
			yield return new WaitForEndOfFrame();
		}

		ReplayConfilm();

		m_anime.scrollArmour.Play(SCROLL_IN);
	}

	/// <summary>
	/// アニメーションオブジェの多さ、見栄え、最終的な完成系で最も良いパターン最後に残しておく
	/// 戻りのアニメーション（確認リストのActiveOFF、装備が並ぶ欄の復活、基準アーマー生成の再生）
	/// </summary>
	private IEnumerator StrengthReturnWaitLoadout()
	{
		// Both the ability scroll and the background must have finished sliding out before the
		// loadout list is rebuilt.
		while	( m_anime.scrollAbillity.IsPlaying( SCROLL_OUT ) || m_anime.scrollBG.IsPlaying( SCROLL_BG_OUT )  )
		{
			yield return new WaitForEndOfFrame();
		}
		//絶対先にCreate
		CreateList();

		// Ability buttons are destroyed only after the loadout list reports ready.
		while ( !m_game.GetScrollLoadout().IsReadyComplete() )
		{
			yield return new WaitForEndOfFrame();
		}

		m_abilityScroll.DestroyAbilityButton();
		m_anime.scrollBottom.Play( SCROLL_IN );
		// Arms the reset timer so BuildUpUpdateInfo holds the rebuilt loadout list at its start
		// for about a second.
		MoveInCall();

		//基準アーマー非表示
		m_anime.nowBuildUp.Play( OUT );
		m_anime.scrollBG.Play (SCROLL_BG_IN);
		m_anime.scrollLoadout.Play (SCROLL_IN);
		// Reverses the swap made in StrengthScrollLoadoutWait: ability scroll hidden, loadout
		// scroll shown.
		m_anime.scrollAbillity.gameObject.SetActive( false );
		m_anime.scrollLoadout.gameObject.SetActive( true );

		// The base panel's info is reset only after its out animation ends.
		while ( m_anime.nowBuildUp.IsPlaying(OUT) )
		{
			yield return new WaitForEndOfFrame();
		}
		m_eInfo.m_BuildUpNow.BuildupLoadoutBaseReturn();

		// Shared tail of both returns; it also turns input back on.
		ReplayConfilm();
	}

	/// <summary>
	/// 戻る時共通の終了処理。
	/// </summary>
	private void ReplayConfilm()
	{
		//Aboption変更で生成した物 コピー品だった
		for ( int i=0;i<m_armourList.Count;i++ )
		{
			// Entries are destroyed before the list is cleared, so nothing from GetArmourList
			// survives a return.
			GameObject.Destroy( m_armourList[i] );
		}
		m_armourList.Clear();

		// Returns to base selection: state SELECT_STRENGTH, empty material selection and slot
		// list, and input on.
		m_game.SetCustomizeState( BCF_OutGame_Customize.CustomizeState.SELECT_STRENGTH );
		m_game.m_selectDataArmour.Clear();
		m_armourDataList.Clear();

		m_game.ReturnBuildUpActive(false);

		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem> .Instance.InputEnable( true );
	}

	/// <summary>
	/// 吸収予定リストに戻る(切り離し)
	/// </summary>
	public void ReturnSetList()
	{
		//戻った瞬間のReturn
		int		last_true_no = 0;
		// Fades all twelve guide frames back in and, unless the done window has closed, plays
		// set-in on each slot still holding an armour; last_true_no ends as the highest such slot,
		// or 0 if none.
		for ( int i = 0; i < 12 ; ++i )
		{
			m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>().enabled = true;
			m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation> ()[ ARMOUR_FRAMEFADE ].time = 0;
			m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation> ()[ ARMOUR_FRAMEFADE ].speed = 1;
			m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation> ().Play (ARMOUR_FRAMEFADE);

			// Skips slots past the end of m_armourDataList and slots emptied by a removal tap.
			if ( m_windowReturn == false && i < m_armourDataList.Count  && m_armourDataList[i] !=null )
			{
				m_anime.gridArmour.transform.GetChild(i).gameObject.GetComponent<Animation> ()[ ARMOUR_SET_IN ].time = 0;
				m_anime.gridArmour.transform.GetChild(i).gameObject.GetComponent<Animation> ()[ ARMOUR_SET_IN ].speed = 1;
				m_anime.gridArmour.transform.GetChild(i).gameObject.GetComponent<Animation> ().Play (ARMOUR_SET_IN);
				last_true_no = i;
			}
		}

		// 設定データをnullを削除
		int cnt = m_armourDataList.Count;
		// Removes the selection entries of emptied slots from the highest index down, so earlier
		// indices stay valid: with slots A, null, C only index 1 is removed and C keeps its
		// position until then.
		for ( int j = cnt-1; 0 <= j ;j-- )
		{
			if ( m_armourDataList[j] == null )
			{
				m_game.m_selectDataArmour.RemoveData( j );
			}
		}

		// Waits on the last slot that was animated, since its set-in finishes last.
		StartCoroutine( WaitReturnAnimationeConfilm(last_true_no) );
	}

	/// <summary>
	/// 吸収強化確認画面より更に戻る時の最後に引っかかるアニメパターン
	/// ほぼそのままのコピーと下の引数に頼ったループの関係で、_no破棄している
	/// </summary>
	/// <returns>
	/// The return animatione confilm.
	/// </returns>
	/// <param name='_no'>
	/// _no.
	/// </param>
	private IEnumerator WaitReturnAnimationeConfilm( int _no )
	{
		// Goes back from the grid to the material list while keeping the remaining selection; _no
		// is the slot whose set-in animation must finish first.
		m_game.GetTween().TweenSetListReturn();

		// Short pause so the set-in just started counts as playing when checked.
		yield return new WaitForSeconds( 0.1f );
		//強化のアーマーパネルが集まる瞬間までwait
		while	( m_anime.gridArmour.transform.GetChild(_no).gameObject.GetComponent<Animation>().IsPlaying( ARMOUR_SET_IN ) )
		{
			yield return new WaitForEndOfFrame();
		}

		m_game.SetCustomizeState( BCF_OutGame_Customize.CustomizeState.CONFIRM_STRENGTH );

		m_armourDataList.Clear();
		// Requires m_baseArmour; the list is rebuilt without the base and without clearing the
		// scroll first.
		ConfilmCreateArmourSort( m_baseArmour.GetDBID() );

		while ( !m_game.GetScrollArmour().IsReadyComplete() )
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds( 0.2f );

		m_anime.scrollBottom.Play(SCROLL_IN);
		m_anime.scrollBG.Play( SCROLL_BG_IN );
		m_anime.scrollArmour.Play(SCROLL_IN);
		m_game.GetTween().TweenStrengthSelect();

		// The preview is recomputed from whatever selection survived; with none left it falls back
		// to the base-only display.
		int num = m_game.m_selectDataArmour.Count();
		if ( num > 0 )
		{
			m_game.GetTween().TweenStrengthSelectConfilm( num, 12 );
			SetBuildUpPoint( m_game.m_selectDataArmour.GetData() );
		}
		else
		{
			SetBuildUpPoint( null );
		}

		//アーマーの説明文の更新
		m_game.CustomizeReturn = true;
	}

	/// <summary>
	/// Withdrawサインボタンで基準アーマー選択へ戻る
	/// </summary>
	/// <returns>
	/// The return animatione.
	/// </returns>
	/// <param name='_no'>
	/// _no.
	/// </param>
	private IEnumerator WaitReturnAnimatione( int _no )
	{
		// Goes all the way back to base-armour selection after the done window when the predicted
		// level reached the cap; _no is the slot to wait on.
		while	( m_anime.gridArmour.transform.GetChild(_no).gameObject.GetComponent<Animation>().IsPlaying( ARMOUR_SET_IN ) )
		{
			yield return new WaitForEndOfFrame();
		}

		// Rebuilds the owned-armour list, which now reflects the combine because
		// CallbackCompleteBuildupArmour re-sorted the data and OpneDoneWindow refreshed it through
		// SetHaveArmour.
		CreateList();

		//リストを作り直す作業が必要なコントロール

		//呼び出し用のタイミングを作る

		while ( !m_game.GetScrollArmour().IsReadyComplete() )
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds( 0.2f );

		m_anime.scrollBottom.Play(SCROLL_IN);
		m_anime.scrollBG.Play( SCROLL_BG_IN );
		m_anime.scrollArmour.Play(SCROLL_IN);

		// Clears selection and slot data only after the new list is ready.
		m_game.SetCustomizeState( BCF_OutGame_Customize.CustomizeState.SELECT_STRENGTH );
		m_game.m_selectDataArmour.Clear();
		m_armourDataList.Clear();

		//ボタンの表示
		m_game.ReturnBuildUpActive(false);

		// Hides the base panel last, after the lists have slid in.
		m_game.GetTween().TweenSetListReturn();
		m_anime.nowBuildUp.Play( OUT );
	}

	//強化アームパネルからのアイテムの解除
	private void TapSetListArmour( int _index)
	{
		//削除されたアーマーパネルの入れ替え(でかくなる時間を揃える)
		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation> ()[ ARMOUR_SET_IN ].time = 0;
		// Removing a panel plays its set-in clip forward from the start while its guide frame
		// plays in reverse from the end (speed -1), so the two animations swap.
		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation> ()[ ARMOUR_SET_IN ].speed = 1;
		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation> ().Play (ARMOUR_SET_IN);
		// ガイドフレーム入れ替え
		m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation>().enabled = true;
		// Starting at the clip length with speed -1 plays the frame fade backwards from its last
		// frame.
		m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation> ()[ ARMOUR_FRAMEFADE ].time = m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation> ()[ ARMOUR_FRAMEFADE ].clip.length ;
		m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation> ()[ ARMOUR_FRAMEFADE ].speed = -1;
		m_anime.gridFrame.transform.GetChild(_index).gameObject.GetComponent<Animation> ().Play (ARMOUR_FRAMEFADE);

		// The slot is only emptied once the panel animation finishes, in CheckSetListCnt.
		StartCoroutine( CheckSetListCnt( _index  ) );
	}

	//戻る動きをねじ込む処理
	private IEnumerator CheckSetListCnt( int _index )
	{
		// Clears the tapped slot after its animation, recomputes cost and preview from the
		// remaining panels, and returns to the material list when none are left.
		while	( m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().IsPlaying( ARMOUR_SET_IN ) )
		{
			yield return new WaitForEndOfFrame();
		}

		//対象を削除して再登録（nullを入れる）
		m_armourDataList[_index] = null;
		// Paired with the increment at the end of WaitGridArmour.
		m_setListCnt --;

		//計算用に一時的にコロンの形に変更
		List<BCR_UserData_Armour>	list = new List<BCR_UserData_Armour>();

		// Builds a compact list of the remaining armours; with slots A, null, C it holds A and C.
		for ( int i=0;i<m_armourDataList.Count;++i )
		{
			if ( m_armourDataList[i] != null )
			{
				list.Add( m_armourDataList[i] );
			}
		}

		// With nothing left, the preview and cost are not recomputed here;
		// WaitReturnAnimationeConfilm redoes them.
		if ( list.Count > 0 )
		{
			int cash_cost = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().CalcCombineCash( m_baseArmour, list );
			SetBuildUpPoint( list );
			m_game.GetTween().TweenBuildUpSetAvilityCash( cash_cost );
		}

		// At zero the whole grid is dismissed: frames fade back in and the selection is reset
		// before going back.
		if ( m_setListCnt <= 0 )
		{
			//変更アーマーパネルの空枠入れ替え
			for ( int i = 0; i < 12 ; ++i )
			{
				m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>().enabled = true;
				m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation> ()[ ARMOUR_FRAMEFADE ].time = 0;
				m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation> ()[ ARMOUR_FRAMEFADE ].speed = 1;
				m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation> ().Play (ARMOUR_FRAMEFADE);
			}

			//消費リストをクリア
			m_game.m_selectDataArmour.ResetSelect();

			// Waits on slot 0 as the reference panel.
			StartCoroutine( WaitReturnAnimationeConfilm( 0 ) );
		}

	}

	//アーマー吸収の完了処理を入れる。
	public void BuildUpRun()
	{
		//配合で作成したアーマーが８人以下でもランクに参加しているアーマーがあるかないかを判定
		List<BCR_UserData_Armour>	list = new List<BCR_UserData_Armour>();
		// Collects non-null slots; this is the material list both for the cost check and, in
		// BuildUpDone, for the request.
		for ( int i=0;i<m_armourDataList.Count;i++ )
		{
			if ( m_armourDataList[i] != null )
			{
				list.Add( m_armourDataList[i] );
			}
		}
		// Exactly enough cash passes: a cost of 300 with 300 cash opens the confirmation.
		int cash_cost = BCR_UserData.Instance.Armour().CalcCombineCash( m_baseArmour, list );

		int cash = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetCash();
		if ( cash >= cash_cost )
		{
			// Any material with GetRank() of 3 or more switches the confirmation to its other
			// message; the first match ends the search.
			bool	rank = false;
			foreach( var data in m_armourDataList )
			{
				if ( data != null )
				{
					if (data.GetRank() >= 3)
					{
						rank = true;

						//一つでもランクが入っていたらbreak
						break;
					}
				}
			}

			// Yes runs BuildUpDone, No only closes the popup.
			BuildUpConfWindow( rank, BuildUpDone, DoneCancel );
		}
		else
		{
			BCR_PopupManager.Instance.OpenWindow5102(BCR_PopupManager.Instance.Close);
		}
	}

	/// <summary>
	/// 強化ネットワーク開始
	/// </summary>
	private void BuildUpDone()
	{
		// Input, the status bar and every active BCR_UIButton are locked until the request
		// answers; success unlocks in OpneDoneWindow, failure in CallbackError.
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( false );
		BCF_OutGame_StatusBar.InputDisable();

		//Lock
		var buttons = FindObjectsOfType( typeof(BCR_UIButton) ) as BCR_UIButton[];
		foreach( var button in buttons )
		{
			button.Lock( true );
		}

		BCR_PopupManager.Instance.Close();

		// Material DBIDs in slot order, with emptied slots left out.
		List<int>			ids = new List<int>();

		for ( int i=0;i<m_armourDataList.Count;i++ )
		{
			if ( m_armourDataList[i] != null )
			{
				ids.Add( m_armourDataList[i].GetDBID() );
			}
		}
		// The base is identified by DBID, matching the GetArmour lookups that follow success.
		BCR_NetworkInterface.RequestArmourCombine ( m_baseArmour.GetDBID(), ids, CallbackCompleteBuildupArmour, CallbackError ); 
	}

	private void CallbackCompleteBuildupArmour( OBMEREX.Network.HttpConnection.ResponseParamBase res )
	{

		// Success plays the success tween, re-sorts the owned armours with the current sort type,
		// and starts the absorb sequence.
		m_game.GetTween().TweenBuildUpArmourSuccess();

		//モデルLvUp!! 完了後の配置の変換を入れる
		OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().Sort( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetSortType() );

		// AbsorpStart waits for the popup closed in BuildUpDone before any absorb animation.
		StartCoroutine( AbsorpStart() );
	}

	private void CallbackError(int code)
	{
		// Undoes the locks taken in BuildUpDone so the user can try again.
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
		BCF_OutGame_StatusBar.InputEnable();

		//Unlock
		var buttons = FindObjectsOfType( typeof(BCR_UIButton) ) as BCR_UIButton[];
		foreach( var button in buttons )
		{
			button.UnLock();
		}
	}

	/// <summary>
	/// 強化決定の処理
	/// </summary>
	/// <returns>
	/// The done window.
	/// </returns>
	/// <param name='_index'>
	/// _index
	/// </param>
	private IEnumerator OpneDoneWindow( int _index )
	{
		//おしながしが入らないように
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( false );

		// Final part of the combine sequence; _index is the last absorbed slot, whose set-in must
		// finish first.
		while( m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation>().IsPlaying( ARMOUR_SET_IN ) )
		{
			yield return new WaitForEndOfFrame();
		}

		// Refreshes m_game's owned-armour data before the list is rebuilt later.
		m_game.SetHaveArmour();

		//強化演出をぶち込む
		while( m_anime.lvupEnd.IsPlaying(BUILD_LV_UP) || m_anime.lvupParticleEnd.IsPlaying(BUILD_LV_PARTICLE) )
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds( 0.1f );

		// The result plate starts only after both level-up effects have ended, plus 0.1 seconds.
		m_eInfo.m_BuildUpNow.AnimationBuildUpCenter();

		while( m_anime.lvupEndCenter.IsPlaying(BUILD_LV_UP_CENTER) )
		{
			yield return new WaitForEndOfFrame();
		}

		// Returns every slot up to _index along its tween, so slots 0 to 3 are reset when _index
		// is 3.
		for ( int i=0;i<_index+1;++i )
		{
			AbsorbReverse( i );
		}

		// Waits for the info panel to clear its level-up flag before showing the reloaded armour.
		while ( m_eInfo.m_BuildUpNow.IsLevelUpFlg() )
		{
			yield return new WaitForEndOfFrame();
		}

		// Reloads the base by DBID from user data, which holds the combined result.
		BCR_UserData_Armour	data = BCR_UserData.Instance.Armour().GetArmour( m_baseArmour.GetDBID() );
		m_eInfo.m_BuildUpNow.SetSelectPanelInfoArmour( data, BCR_UserData.Instance.Character().GetID() );


		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
		BCF_OutGame_StatusBar.InputEnable();

		//Unlock
		var buttons = FindObjectsOfType( typeof(BCR_UIButton) ) as BCR_UIButton[];

		foreach( var button in buttons )
		{
			button.UnLock();
		}

		// m_baseArmour still holds the base chosen before the request (WaitCloseDoneWindow
		// reassigns it), so the window shows the level and power before combining beside the
		// predicted ones.
		int charaID 		= OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID ();
		string lv_now       = m_baseArmour.GetLevel().ToString();
		string lv_next      = m_nextLvArmour.GetLevel().ToString(); 
		string power_now    = m_baseArmour.GetBattlePower( charaID ).ToString();
		string power_next   = m_nextLvArmour.GetBattlePower( charaID ).ToString();
		// OK runs CloseDoneWindow.
		BuildUpDoneWindow( lv_now, lv_next, power_now, power_next, CloseDoneWindow );
		OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_popup00");
	}

	/// <summary>
	/// 強化決定のウィンドウを閉じる時の処理（元画面に戻る）
	/// </summary>
	/// <returns>
	/// The close done window!
	/// </returns>
	private void CloseDoneWindow()
	{
		// Closes the done popup, then continues once it has finished closing.
		BCR_PopupManager.Instance.Close();
		StartCoroutine( WaitCloseDoneWindow() );
	}

	private IEnumerator WaitCloseDoneWindow()
	{
		while	( !BCR_PopupManager.Instance.IsClose() )
		{
			yield return new WaitForEndOfFrame();
		}

		// Marks that the done window has closed, so a later ReturnSetList does not replay panel
		// set-in animations.
		m_windowReturn = true;
		// A predicted level at or above the cap sends the screen back to base selection, since the
		// base can no longer be built up; otherwise the base is reloaded and the material list is
		// rebuilt.
		m_eInfo.m_BuildUpNow.LevelUpFalse();
		//余りがlevelMaxかその上の場合だけ基準が選択できなくなるので、強化対象全てを連れて戻る
		if ( m_nextLvArmour.GetLevel() >= m_nextLvArmour.GetLevelMax() )
		{
			StartCoroutine( WaitReturnAnimatione( 0 ) );
		}
		else
		{
			//リストを残す形で復帰
			m_baseArmour = BCR_UserData.Instance.Armour().GetArmour( m_baseArmour.GetDBID() );
			// Resets the selection before the confirm list is rebuilt around the refreshed base.
			m_game.m_selectDataArmour.ResetSelect();
			StartCoroutine( WaitReturnAnimationeConfilm( 0 ) );
		}
	}

	/// <summary>
	/// 強化のウィンドウを閉じる時の処理
	/// </summary>
	private void DoneCancel()
	{
		BCR_PopupManager.Instance.Close();
	}

	/// <summary>
	/// 吸収アニメーション開始
	/// </summary>
	/// <returns>
	/// The start.
	/// </returns>
	public IEnumerator AbsorpStart()
	{
		// Waits for the confirmation popup to finish closing before starting absorption.
		while	( !BCR_PopupManager.Instance.IsClose() )
		{
			yield return new WaitForEndOfFrame();
		}

		//少し待つ
		StartCoroutine( NowBuildClear() );
	}

	/// <summary>
	/// 基準アーマーがレベルアップ時のエフェクトを終えて入れ替わるコルーチン
	/// </summary>
	/// <returns>
	/// The build clear.
	/// </returns>
	private IEnumerator NowBuildClear()
	{
		// Absorbs each placed panel into the base in slot order, pausing m_absorbWaitTime before
		// each, and fades in the frames of empty slots.
		int		last_replay = 0;
		//アーマーのレベルアップの表示
		m_eInfo.m_BuildUpNow.SetSelectPanelInfoArmourLevelUp(m_baseArmour, BCR_UserData.Instance.Character().GetID() );
		m_anime.nowBuildUp.Play( INFO_FADE );

		// A skip during an earlier run left this at zero; it is restored so each combine starts
		// with pauses.
		m_absorbWaitTime = ABSORB_WAIT_TIME;

		// Empty slots only fade their frame back and add no pause.
		for ( int i=0; i<m_armourDataList.Count; i++)
		{
			if ( m_armourDataList[i] == null )
			{//つぎからはどうせ入ってることはないので待つ必要がない
				m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>().enabled = true;
				m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation> ()[ ARMOUR_FRAMEFADE ].time = 0;
				m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation> ()[ ARMOUR_FRAMEFADE ].speed = 1;
				m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation> ().Play (ARMOUR_FRAMEFADE);
				continue;
			}

			//強化アームパネルの空きの均衡を取る
			if( m_absorbWaitTime != 0 )
			{
				// No pause when the skip has zeroed the wait.
				yield return new WaitForSeconds( m_absorbWaitTime );
			}
			AbsorpList( i );
			// Ends as the highest non-empty slot, or 0 if every slot was empty.
			last_replay = i;
		}


		// Fades the frames from the last absorbed slot to slot 11, covering slots the selection
		// never reached.
		for ( int i=last_replay; i < 12; i++ )
		{	//最後以外消える処理

			m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation>().enabled = true;
			m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation> ()[ ARMOUR_FRAMEFADE ].time = 0;
			m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation> ()[ ARMOUR_FRAMEFADE ].speed = 1;
			m_anime.gridFrame.transform.GetChild(i).gameObject.GetComponent<Animation> ().Play (ARMOUR_FRAMEFADE);
		}

		// The done-window coroutine waits on the last absorbed slot.
		StartCoroutine( OpneDoneWindow( last_replay ) );
	}

	/// <summary>
	/// 強化リストを基準アーマーへ吸収する動き
	/// </summary>
	/// <param name='_index'>
	/// _index
	/// </param>
	private void AbsorpList( int _index )
	{
		//吸われる時はSetアニメに戻る
		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation> ()[ ARMOUR_SET_IN ].time = 0;
		// Plays the set-in clip from the start and starts the panel's TweenPosition forward toward
		// the base.
		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation> ()[ ARMOUR_SET_IN ].speed = 1;
		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<Animation> ().Play (ARMOUR_SET_IN );
		// AbsorbReverse later plays this tween back, so each grid child needs a TweenPosition
		// component.
		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<TweenPosition>().PlayForward();

		// 演出用SE
		OBMEREX_AudioManager.Play("sys_armour_up00");
	}

	/// <summary>
	/// Tweenで動かすので、アニメーションで溢れる問題の対応の言い訳をここで遅らせて削除だけにした。
	/// </summary>
	/// <param name='_index'>
	/// _index
	/// </param>
	private void AbsorbReverse(int _index)
	{
		// Moves the absorbed panel back to its grid position by reversing the tween from
		// AbsorpList.
		m_anime.gridArmour.transform.GetChild(_index).gameObject.GetComponent<TweenPosition>().PlayReverse();
	}

	//実際にドラッグ出来るワープスクロールで作成されたBtn(BCF_OutGame_Customize.cs)に生成をゆだねる
	private void OnInitializeItem(BCR_UIButton btn, int index)
	{
		// Item callback for the base-armour list: sets up the button from the full owned-armour
		// list with the shared selection, passing true where the confirm lists pass false.
		var script = btn.GetComponent<BCR_UICustomizeWrapScroll> ();
		script.SetupArmour (index, OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour ().GetArmours (), m_game.m_selectDataArmour, true);
	}
	/// <summary>
	/// Item callback for the confirm list, reading m_armourListConfilm, which excludes the base.
	/// </summary>
	private void OnInitializeItemConfilm(BCR_UIButton btn, int index)
	{
		var script = btn.GetComponent<BCR_UICustomizeWrapScroll> ();
		script.SetupArmour (index,m_armourListConfilm, m_game.m_selectDataArmour, false);
	}
	/// <summary>
	/// Sort variant of the confirm callback, going through SetupArmourSortSell.
	/// </summary>
	private void OnInitializeItemConfilmSort(BCR_UIButton btn, int index)
	{
		var script = btn.GetComponent<BCR_UICustomizeWrapScroll> ();
		script.SetupArmourSortSell (index, m_armourListConfilm, m_game.m_selectDataArmour, false);
	}
	/// <summary>
	/// Item callback for the loadout list, reading every owned loadout.
	/// </summary>
	private void OnInitializeItemLoadout(BCR_UIButton btn, int index)
	{
		var script = btn.GetComponent<BCR_UICustomizeWrapScroll> ();
		script.SetupLoadoutBuildup (index, OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout ().GetLoadouts ());
	}

	//アーマー強化決定時
	private void BuildUpConfWindow( bool	rankCheck, System.Action _action, System.Action _close)
	{
		// Builds a three-slot button list in which slot 0 is empty, slot 1 is No and runs _close,
		// and slot 2 is Yes and runs _action.
		var mgr = BCR_ParamMessageManager.Instance;
		var sheetType = BCR_ParamMessageManager.Sheet.UI;

		string title = mgr.GetMessage(sheetType, "UI_Customize_W_BuildUp_Conf1");
		string btn0  = mgr.GetMessage(sheetType, "UI_Common_No");
		string btn1  = mgr.GetMessage(sheetType, "UI_Common_Yes");
		string body  = string.Empty;
		// rankCheck picks between the two message keys for the body text.
		if ( !rankCheck )
		{
			body = mgr.GetMessage(sheetType, "UI_Customize_W_BuildUp_Conf2");
		}
		else
		{
			body = mgr.GetMessage(sheetType, "UI_Customize_W_BuildUp_Conf3");
		}

		// The null entry leaves slot 0 without a button; the slot positions matter to
		// OpenWindow0510.
		var btnList = new List<BCR_PopupButtonParam>{
			null,
			new BCR_PopupButtonParam{ onClick = _close,  text = btn0 },
			new BCR_PopupButtonParam{ onClick = _action, text = btn1 },
		};

		BCR_PopupManager.Instance.OpenWindow0510(	title, body,
			OBMEREX_PopupStack.Push, Vector3.zero, btnList );
	}

	//強化決定時のウィンドウ
	private void BuildUpDoneWindow(string prevLv, string nextLv, string prevParam, string nextParam, System.Action _action)
	{
		// Done window with only an OK button in slot 2.
		var mgr = BCR_ParamMessageManager.Instance;
		var sheetType = BCR_ParamMessageManager.Sheet.UI;

		string title = mgr.GetMessage(sheetType, "UI_Customize_W_BuildUp_Done1");
		string wav0 = mgr.GetMessage(sheetType, "UI_Customize_W_BuildUp_Done2");
		string body1 = "\n" + mgr.GetMessage(sheetType, "UI_Customize_W_BuildUp_Done3");
		string btn0 = mgr.GetMessage(sheetType, "UI_Common_Ok");

		// Two null entries leave slots 0 and 1 empty.
		var btnList = new List<BCR_PopupButtonParam>{
			null,
			null,
			new BCR_PopupButtonParam{ onClick = _action, text = btn0 },
		};

		string lv_str    = mgr.GetMessage (sheetType, "UI_Common_CharaInfo_Lv");
		string power_str = mgr.GetMessage (sheetType, "UI_Customize_TotalPower");
		// The level label's [VALUE] placeholder receives each level, so "5" and "7" fill the same
		// template twice.
		prevLv    = lv_str.Replace ("[VALUE]", prevLv);
		nextLv    = lv_str.Replace ("[VALUE]", nextLv);
		prevParam = power_str + prevParam;
		nextParam = power_str + nextParam;
		// Body is before level, separator, after level, a line break, the same pattern for power,
		// then the closing message.
		string body = prevLv + wav0 + nextLv + "\n" + prevParam + wav0 + nextParam  + body1;

		BCR_PopupManager.Instance.OpenWindow0510( title, body,
			OBMEREX_PopupStack.Push, Vector3.zero, btnList );
	}

	//レベルアップ時のウィンドウ
	private void  CheckLoadoutWindow()
	{

	}


	//能力解除決定時のウィンドウ再生成しない場合の開閉処理システム
	private void AbilityWindow( BCR_List_Ability _ability, BCR_UserData_Loadout _loadout,System.Action _callback )
	{
		// Builds the learn-result popup: fire and attribute-change abilities show the attribute
		// name, the other handled types show before and after values of the stat they raise.
		var mgr = BCR_ParamMessageManager.Instance;
		var sheetType = BCR_ParamMessageManager.Sheet.UI;
		string kmPrarame = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_UnitMeter");
		// The loadout's current ability totals, to which the new ability's type_value is added to
		// compute the after value.
		BCR_UserData_Ability nowParam = _loadout.GetAbility();

		int type                  = _ability.type;
		float add_param           = _ability.type_value;
		string name               = string.Empty;
		string before             = string.Empty;
		string after              = string.Empty;
		bool attribute            = false;

		// A type not listed below leaves name, before and after empty, and the numeric window is
		// shown with those empty strings.
		switch ( ( ABILITY_TYPE )type )
		{
		// Both types read type_value as an attribute number for the name.
		case ABILITY_TYPE.FIRE:
		case ABILITY_TYPE.ATTRIBUTE_CHANGE:
			name       = BCF_OutGame_Utility.LoadoutAttribute( ( int )add_param );
			attribute  = true;
			break;
		// Example: with attackPower 10 and type_value 2, the after value is LifeDamage(12, -1).
		case ABILITY_TYPE.ATTACK_POWER:
			before = _loadout.GetLifeDamage( -1 ).ToString();
			after  = _loadout.LifeDamage( nowParam.attackPower + add_param, -1 ).ToString();
			name   = mgr.GetMessage (sheetType, "UI_Common_LoadoutStatus_LifeDamage");
			break;
		case  ABILITY_TYPE.MAGAZINE_SIZE:
			before = _loadout.GetBulletCapacity().ToString();
			after  = _loadout.BulletCapacity( nowParam.bulletCapacity + ( int )add_param ).ToString();
			name   = mgr.GetMessage (sheetType, "UI_Common_LoadoutStatus_Bulletcapacity");
			break;
		case  ABILITY_TYPE.SHOOTING_RANGE_DISTANCE:
			before = kmPrarame.Replace("[VALUE]", _loadout.GetRange().ToString());
			after  = kmPrarame.Replace("[VALUE]", _loadout.Range( nowParam.range + add_param ).ToString());
			name   = mgr.GetMessage (sheetType, "UI_Common_LoadoutStatus_Range");
			break;
		case  ABILITY_TYPE.RESPONSIVENESS:
			before = _loadout.GetFiringSpeed().ToString();
			after  = _loadout.Firingspeed( nowParam.firingspeed + add_param ).ToString();
			name   = mgr.GetMessage (sheetType, "UI_Common_LoadoutStatus_Firingspeed");
			break;
		// Unlike the other cases, the after value is computed from type_value alone, and the
		// before value comes as a ready string.
		case  ABILITY_TYPE.ACCURACY:
			before = _loadout.GetDispersionString();
			after  = _loadout.DispersionEquipment( add_param ).ToString();
			name   = mgr.GetMessage (sheetType, "UI_Common_LoadoutStatus_Dispersion");
			break;
		case ABILITY_TYPE.EXPLOSION:
			before = kmPrarame.Replace("[VALUE]", _loadout.GetExplosionRange().ToString());
			after  = kmPrarame.Replace("[VALUE]", _loadout.ExplosionRange( nowParam.explosionRange + add_param ).ToString());
			name   = mgr.GetMessage( sheetType, "UI_Common_LoadoutStatus_Explosionradius" );
			break;
		}

		//属性上昇かそれ以外で表示を変える
		if( attribute )
		{
			// _callback runs when OK is pressed; LearningAnimation passes LoadoutResult.
			CustomizeBuildUpAttribute( name, _callback );
		}
		else
		{
			CustomizeBuildUpNum( name, before, after,_callback);
		}
	}

	//追加・変更属性のウィンドウ
	private void CustomizeBuildUpAttribute(string _body, System.Action _action )
	{
		// Shows the attribute name followed by the closing message on a new line.
		var mgr = BCR_ParamMessageManager.Instance;
		var sheetType = BCR_ParamMessageManager.Sheet.UI;

		string title = mgr.GetMessage(sheetType, "UI_Customize_W_BuildUp_Done1");
		string body1 = "\n" + mgr.GetMessage(sheetType, "UI_Customize_W_BuildUp_Done4");
		// _body is the attribute name computed by AbilityWindow.
		string str    = _body + body1;
		string btn0 = mgr.GetMessage(sheetType, "UI_Common_Ok");

		var btnList = new List<BCR_PopupButtonParam>{
			null,
			null,
			new BCR_PopupButtonParam{ onClick = _action, text = btn0 },
		};
		BCR_PopupManager.Instance.OpenWindow0510( title, str,
			OBMEREX_PopupStack.Push, Vector3.zero, btnList );
	}
	//数値上昇ウィンドウ
	public void CustomizeBuildUpNum(string _type, string _nowNum,string _nextNum, System.Action _action )
	{
		// Shows the stat name with its old value, the separator, then the name again with the new
		// value, and the closing message.
		var mgr = BCR_ParamMessageManager.Instance;
		var sheetType = BCR_ParamMessageManager.Sheet.UI;

		string title = mgr.GetMessage(sheetType, "UI_Customize_W_BuildUp_Done1");
		string wav0  = mgr.GetMessage(sheetType, "UI_Customize_W_BuildUp_Done2");
		string body1 = "\n" + mgr.GetMessage(sheetType, "UI_Customize_W_BuildUp_Done3");
		// Example: name "Range", values "10" and "12" give Range10, separator, Range12, then the
		// closing line.
		string str    = _type + _nowNum + wav0 + _type + _nextNum + body1;
		string btn0 = mgr.GetMessage(sheetType, "UI_Common_Ok");

		var btnList = new List<BCR_PopupButtonParam>{
			null,
			null,
			new BCR_PopupButtonParam{ onClick = _action, text = btn0 },
		};
		BCR_PopupManager.Instance.OpenWindow0510( title, str,
			OBMEREX_PopupStack.Push, Vector3.zero, btnList );

	}

	public void TutorialCheck()
	{
		// Shows the first-time tutorial for the current mode once: the tutorial ID is recorded as
		// ended right after the window is started, not when it closes.
		BCF_OutGame_Database.Customize.SelectCustomize select = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();

		if ( select == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR )
		{
			// IDs 29 and 32 are kept separately for the armour and loadout modes.
			if ( !OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsEndTutorial(29) )
			{
				TutorialArmourBase();
				OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddTutorialID( 29 );
			}
		}
		else if ( select == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT )
		{
			if ( ! OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsEndTutorial(32) )
			{
				TutorialLoadoutBase();
				OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddTutorialID( 32 );
			}
		}
	}

	private void TutorialArmourBase()
	{
		// List colliders stay off until the tutorial window's callback, so the list cannot be
		// tapped while the tutorial is shown.
		m_game.GetScrollArmour().SetEnableCollider(false);
		OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback( BCR_TutorialWindowData.TutorialWindowID.ARMOUR_BUILD_FIRST, () =>
			{
				m_game.GetScrollArmour().SetEnableCollider(true);
			}
		);
	}

	private void TutorialLoadoutBase()
	{
		// Same pattern for the loadout list.
		m_game.GetScrollLoadout().SetEnableCollider(false);
		OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback( BCR_TutorialWindowData.TutorialWindowID.LOADOUT_BUILD_FIRST, () =>
			{
				m_game.GetScrollLoadout().SetEnableCollider(true);
			}
		);
	}

	//アニメーションの設定
	[System.Serializable]
	private class CustomizeAnimation
	{
		/// <summary>
		/// Each Animation is polled by name in the coroutines above, so every slot must be filled
		/// in the inspector.
		/// </summary>
		public Animation scrollBottom;
		public Animation scrollBG;
		public Animation scrollArmour;
		public Animation scrollLoadout;
		public Animation scrollAbillity;
		public Animation nowBuildUp;
		public Animation	lvupParticleEnd;
		public Animation lvupEnd;
		public Animation	lvupEndCenter;
		public Animation   buildUpLoadoutEnd;

		/// <summary>
		/// Both grids need at least twelve children in slot order; the frame and panel for slot i
		/// are child i of each.
		/// </summary>
		public GameObject gridFrame;
		public GameObject gridArmour;
	}

	//基準アーマーのパーツの設定
	[System.Serializable]
	private class EquipmentInfo
	{
		/// <summary>
		/// Info panel used for the base, preview, level-up and ability display in both modes.
		/// </summary>
		public BCR_UIEquipmentInfo m_BuildUpNow;

		public BCR_UIEquipmentInfo m_BuildUpNext;

		public OBMEREX_UILabel m_labelGuide;
	}
}
