/*
 * Runs the sortie setup step of a battle flow: it shows the burst skills of the player's machine
 * and of a support user, plus the cash and ticket cost of the selected single or multi battle.
 * Begin fills the support burst and the ticket and cost labels, then requests the character list.
 * The list response sets up the character change control, whose callbacks store the chosen
 * character, refresh the player's burst and start the wait animation. Update rechecks the cost and
 * ticket labels every tenth frame. StartEffect and ConsumeFalse switch between the consume display
 * and the price and ticket display.
 */
using BCR;
using OBMEREX;
using OBMEREX.Audio;
using BCR.Network;
using BCR.Network.Task;
using OBMEREX.Network;
using ResponseParamBase = OBMEREX.Network.HttpConnection.ResponseParamBase;
using UnityEngine;

/// <summary>
/// 編成.
/// </summary>
[System.Serializable]
public class BCF_OutGame_BattleMarshaling2 : BCF_OutGame_BattleBase
{
	/// <summary>
	/// Update compares Time.frameCount modulo this value with zero, so frames 0, 10, 20 and so on
	/// run the label checks.
	/// </summary>
	public const int UpdateIntervalCount = 10;

	[SerializeField] private BCF_OutGame_BattleMarshaling2.BurstInfo burstPlayer;
	/// <summary>
	/// Its root is shown only for single battles, because only they carry a support user.
	/// </summary>
	[SerializeField] private BCF_OutGame_BattleMarshaling2.BurstInfo burstSupport;
	/// <summary>
	/// CheckCost rewrites value and eff_value on each interval, while CheckTicket rewrites only
	/// value; the ticket eff_value is set once in SetMarshalingInfo.
	/// </summary>
	[SerializeField] private BCF_OutGame_BattleMarshaling2.MarshalingInfo m_marshalingCost;
	[SerializeField] private BCF_OutGame_BattleMarshaling2.MarshalingInfo m_marshalingTicket;
	
	[SerializeField] private GameObject m_objTicket;
	[SerializeField] private GameObject m_objPrice;
	[SerializeField] private GameObject m_objConsume;
	[SerializeField] private BCR_UIBattleCharaChange m_charaChange;
	
	/// <summary>
	/// Set in the inspector and returned unchanged by GetConsumeTime.
	/// </summary>
	[SerializeField] private float m_consumeTime;
	
	/// <summary>
	/// Stored by Initialize and read by SetBurstSupport for single battles, so Initialize must run
	/// before Begin in that case.
	/// </summary>
	SupportUser m_supportUser = null;


	/// <summary>
	/// シーンタイプの取得
	/// </summary>
	public override BCF_OutGame_Battle.BattleSceneType GetSceneType()
	{
		return BCF_OutGame_Battle.BattleSceneType.Marshaling2;
	}

	/// <summary>
	/// Only the support user is kept; the character argument is ignored.
	/// </summary>
	public void Initialize( BCR_UserData_Character _character, SupportUser _support )
	{
		m_supportUser = _support;
	}

	/// <summary>
	/// シーン開始時の処理
	/// </summary>
	/// <param name="_battle">Battle.</param>
	public override void Begin( BCF_OutGame_Battle _battle )
	{
		BCF_OutGame_StatusBar.InputDisable();
		// m_battle must be set before the calls below, because they all read it.
		m_battle = _battle;

		m_objConsume.SetActive( false);
		m_objPrice.SetActive( true );
		m_objTicket.SetActive( true );

		this.SetBurstSupport();
		// Stores the battle's ticket cost and marshaling conditions, which OnNetwork_CharaGetList
		// reads for the power range, so this must run before the request.
		this.SetMarshalingInfo();
		BCR_NetworkInterface.RequestCharaGetList( this.OnNetwork_CharaGetList ,OnNetwork_CharaSelectError );
	}
	
	/// <summary>
	/// 定期的に情報を更新する
	/// </summary>
	public override void Update()
	{
		// Runs on every frame while the previous scene was matching, so input is re-enabled each
		// frame.
		if ( OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetPreSceneId() == BCR_SceneManager.SCENE_ID.MATCHING ) 
		{
			// 入力禁止を戻す.
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		}

		// 一定フレームごとにコストとチケットの表示を確認する
		if ( Time.frameCount % UpdateIntervalCount == 0 )
		{
			// The price template with its [PRICE] placeholder is fetched once per interval and
			// shared by both checks.
			string sub = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Price_M" );
			this.CheckCost( sub );
			this.CheckTicket( sub );
		}
	}

	/// <summary>
	/// シーン終了時の処理
	/// </summary>
	public override void End()
	{
	}
	
	public override bool IsLoadComplete()
	{
		return true;
	}
	
	/// <summary>
	/// バック時の処理
	/// </summary>
	/// <returns>バックを処理できるか（終了中でない）</returns>
	public override bool Back()
	{
		// Restores the user's own character from user data and drops any choice made on this
		// screen, then reapplies its colour before leaving.
		m_battle.SetCharacter( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character() );
		m_battle.GetCharacter().ApplyCharacterColor();
		m_battle.BeginSceneMoveOut( BCR_SceneManager.SCENE_ID.BATTLE, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
		return true;
	}

	/// <summary>
	/// チュートリアル
	/// </summary>
	public override void Tutorial(bool _isTutorial)
	{
		if(_isTutorial) 
		{
			this.TutorialCost();
		}
	}
	
	/// <summary>
   /// チュートリアル：キャラ性能表示
   /// </summary>
	private void TutorialCost()
	{
		// Starts a chain of windows: cost, then ticket, then the sortie window pointed at the
		// marshaling button. Each one opens from the previous window's callback, and the scroll
		// view is locked first.
		m_charaChange.SetEnableScrollView(false);
		OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback
		(
			BCR_TutorialWindowData.TutorialWindowID.BATTLE_MARSHALING_COST,
			this.TutorialTicket
		);
	}

	/// <summary>
   /// チュートリアル：チケット必要数表示
   /// </summary>
	private void TutorialTicket()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback
		(
			BCR_TutorialWindowData.TutorialWindowID.BATTLE_MARSHALING_TICKET,
			this.TutorialMarshaling
		);
	}
	
	/// <summary>
   /// チュートリアル：編成ボリュームあり
   /// </summary>
	private void TutorialMarshaling()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStart
		(
			BCR_TutorialWindowData.TutorialWindowID.SINGLE_BATTLE_SORTIE,
			m_battle.GetMarshalingButton()
		);
	}

	public void StartEffect() // UI遷移を呼ぶ.
	{
		// 料金分減らす.
		int cost = m_battle.GetCharacter().GetEquipLoadoutCost();
		// The status bar animates cash down to cash minus the loadout cost. For example, 500 cash
		// and a cost of 120 animate to 380.
		int count = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetCash() - cost;
		BCF_OutGame_StatusBar.Instance.DisableUpdate();
		BCF_OutGame_StatusBar.Instance.PlayCashAnimation( count , 0.15f );	//0.15秒でつめる.
			
		// チケット分減らす.
		// チュートリアル中、などは ★のチケットはない　ので減らさない
		if ( !m_battle.IsTicketFree() )
		{
			int ticket = m_battle.GetSelectBattleTicket();
			// Single battles subtract from the single ticket count and multi battles from the
			// multi count. For example, 3 tickets and a cost of 1 animate to 2.
			if ( !m_battle.IsMulti() )
			{
				 int ssTikcet = m_battle.GetCharacter().GetSBTicketNow();
				 BCF_OutGame_StatusBar.Instance.PlaySBTicketAnimation( ssTikcet - ticket);
			} 
			else
			{
				int msTicket = m_battle.GetCharacter().GetMBTicketNow();
				BCF_OutGame_StatusBar.Instance.PlayMBTicketAnimation( msTicket - ticket);
			}
		}
		
		m_objConsume.SetActive( true );
		m_objPrice.SetActive( false );
		m_objTicket.SetActive( false );
		
		// 有料・無料を再生.
		if( cost > 0 )
		{
			OBMEREX_AudioManager.Play("sys_money");
		}
		else
		{
			OBMEREX_AudioManager.Play("sys_free");
		}
	}

	public float GetConsumeTime()
	{
		return m_consumeTime;
	}

	public void ConsumeFalse()
	{
		// Restores the same visibility that Begin sets, which undoes StartEffect.
		m_objConsume.SetActive( false);
		m_objPrice.SetActive( true );
		m_objTicket.SetActive( true );
	}

	private void OnChangeEnd()
	{
		// Called by the character change control after a change, so the player's burst and colour
		// follow the new machine.
		this.SetBurstPlayer();
		m_battle.GetCharacter().ApplyCharacterColor();
	}

	/// <summary>
	/// 出撃コストを確認する.
	/// </summary>
	private void CheckCost( string _sub )
	{
		// おかしなラグ対策.
		if ( m_battle == null )
		{
			// Update can run before Begin assigns m_battle.
			return;
		}
		
		int cost = m_battle.GetCharacter().GetEquipLoadoutCost();
		// A cost of zero shows a bare "0" with no template and no warning.
		if( cost != 0)
		{
			int count = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetCash();
			// For example, a cost of 120 against 100 cash prefixes the warning tag to the label.
			if ( cost > count )
			{
				// not enough cash.
				_sub = BCR_UI_DEFINE.LABEL_TAG_WARNNING + _sub;
			}
				
			m_marshalingCost.value.text = _sub.Replace( "[PRICE]", cost.ToStringBCR() );
			m_marshalingCost.eff_value.text = _sub.Replace( "[PRICE]", cost.ToStringBCR() );
		}
		else	//0円の時.
		{
			m_marshalingCost.value.text = cost.ToString();
			m_marshalingCost.eff_value.text = cost.ToString();
		}
	}
	/// <summary>
	/// 出撃チケットを確認する.
	/// </summary>
	private void CheckTicket( string _sub )
	{
		// おかしなラグ対策.
		if ( m_battle == null )
		{
			return;
		}
		
		// おかしなラグ対策.
		if ( m_battle.GetCharacter() == null )
		{
			return;
		}

		// Refreshes the character before its ticket counts are read.
		m_battle.GetCharacter().Update();
		
		int ticket = m_battle.GetSelectBattleTicket();
		int userTicket = 0;
		if ( !m_battle.IsMulti() )
		{
			userTicket = m_battle.GetCharacter().GetSBTicketNow();
		} 
		else
		{
			userTicket = m_battle.GetCharacter().GetMBTicketNow();
		}

		// チュートリアル中、とかにメニュー選択に来た場合はチケットは無料
		if ( !m_battle.IsTicketFree() )
		{
			// For example, a cost of 2 tickets against 1 held shows the warning.
			if ( ticket > userTicket )
			{
				// not enough tickets.
				m_marshalingTicket.value.text = BCR_UI_DEFINE.LABEL_TAG_WARNNING + _sub.Replace( "[PRICE]", ticket.ToString() );
			}
			else
			{
				m_marshalingTicket.value.text = _sub.Replace( "[PRICE]", ticket.ToString() );
			}
		}
		else
		{
			// Free-ticket battles always show "0", whatever the counts.
			m_marshalingTicket.value.text = "0";
		}
	}

	/// <summary>
	/// 現在使用しているバーストスキルを設定する
	/// </summary>
	private void SetBurstPlayer()
	{
		// 選択したキャラを取る
		BCR_List_Character list = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter( m_battle.GetCharacter().GetID() );

		// 選択したキャラに装備している強化外部装甲を取る
		BCR_UserData_Armour setEquip = (BCR_UserData_Armour)m_battle.GetCharacter().GetEquipArmours()[2];
		
		// 乗せているバーストスキルを取る
		BCR_List_Burst burstEquip = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetBurst ( setEquip.GetParam().burst_id );
		if ( burstEquip == null ) 
		{
			Debug.LogError( "not found burst parameter : " + setEquip.GetParam().burst_id );
		}
		
		// バーストスキル名
		string strBurst = BCF_OutGame_Utility.GetStringBurstName( burstEquip );
		// バーストスキル説明
		string strBurstHelp = BCF_OutGame_Utility.GetStringBurstHelp( burstEquip );
		
		// 表示する
		burstPlayer.burstName.text = strBurst;
		burstPlayer.burstDis.text = strBurstHelp;
		// The icon comes from the character's parameter entry, not from the armour.
		this.burstPlayer.Image.Request( list.icon_atlas, list.icon );
	}

	/// <summary>
	/// 現在使用しているバーストスキルを設定する
	/// </summary>
	private void SetBurstSupport()
	{
		bool isMulti = m_battle.IsMulti();
		// In a multi battle the support block is hidden and nothing else is set.
		this.burstSupport.root.SetActive(!isMulti);
		if ( !isMulti )
		{
			// 選択したキャラを取る
			BCR_List_Character list = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter( m_supportUser.chara );

			// 選択したキャラに装備している強化外部装甲を取る
			UserArmour setEquip = m_supportUser.eq_armours[2];
			// Wraps the support user's raw armour entry so its parameters, and with them the burst
			// id, can be read the same way as the player's armour.
			BCR_UserData_Armour setEq = new BCR_UserData_Armour( setEquip );

			// 乗せているバーストスキルを取る
			BCR_List_Burst burstEquip = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetBurst ( setEq.GetParam().burst_id );
			if ( burstEquip == null )
			{
				Debug.LogError( "not found burst parameter : " + setEq.GetParam().burst_id );
			}

			// バーストスキル名
			string strBurst = BCF_OutGame_Utility.GetStringBurstName( burstEquip );
			// バーストスキル説明
			string strBurstHelp = BCF_OutGame_Utility.GetStringBurstHelp( burstEquip );

			// 表示する
			burstSupport.burstName.text = strBurst;
			burstSupport.burstDis.text = strBurstHelp;
			this.burstSupport.Image.Request( list.icon_atlas, list.icon );
		}
	}
	
	/// <summary>
	/// Both branches do the same work, differing only in the lookup (GetSB or GetMBSelect) and the
	/// ticket icon type. They store the ticket cost and the category, count and power limits that
	/// later code reads.
	/// </summary>
	private void SetMarshalingInfo()
	{
		// 編成情報表示.
		BCR_ParamMessageManager pmsg = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		string sub = pmsg.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Price_M" );
			
		var battle = m_battle.GetSelectBattle();
		if ( !m_battle.IsMulti() )
		{
			BCF_OutGame_Battle.BattleInfoSB info = new BCF_OutGame_Battle.BattleInfoSB();
			m_battle.GetSB( battle.id, out info);
				
			// チケット使用数.
			m_marshalingTicket.icon.Setup( BCR_UIIcon.Type.TicketS );
			m_marshalingTicket.eff_icon.Setup( BCR_UIIcon.Type.TicketS );
			
			m_battle.SetBattleTicket( info.param.ticket_cost );
			m_battle.SetConditionMarshaling(
				info.param.loadout_category_limit,
				info.param.loadout_num_limit,
				info.param.need_power_min,
				info.param.need_power_max);
		}
		else
		{
			// multi
			BCF_OutGame_Battle.BattleInfoMB info = new BCF_OutGame_Battle.BattleInfoMB();
			m_battle.GetMBSelect( battle.id, out info );
				
			// チケット使用数.
			m_marshalingTicket.icon.Setup( BCR_UIIcon.Type.TicketM );
			m_marshalingTicket.eff_icon.Setup( BCR_UIIcon.Type.TicketM );
			m_battle.SetBattleTicket( info.param.ticket_cost );
			m_battle.SetConditionMarshaling(
				info.param.loadout_category_limit,
				info.param.loadout_num_limit,
				info.param.need_power_min,
				info.param.need_power_max);
		}
			
			
		// Unlike CheckTicket, this path adds no shortage warning; the next interval check adds it
		// if needed.
		if ( !m_battle.IsTicketFree() )
		{
			int ticket = m_battle.GetSelectBattleTicket();
			m_marshalingTicket.value.text = sub.Replace( "[PRICE]", ticket.ToString() );
			m_marshalingTicket.eff_value.text = sub.Replace( "[PRICE]", ticket.ToString() );
		}
		else
		{
			m_marshalingTicket.value.text = "0";
			m_marshalingTicket.eff_value.text = "0";
		}
		
		// 必要コストの設定.
		int cost = m_battle.GetCharacter().GetEquipLoadoutCost();
		// Written once here, then replaced by CheckCost within ten frames.
		m_marshalingCost.value.text = sub.Replace( "[PRICE]", cost.ToString() );
	}

	/// <summary>
	/// 機体リストの取得完了
	/// </summary>
	private void OnNetwork_CharaGetList( ResponseParamBase _res )
	{
		// Read from the conditions stored by SetMarshalingInfo during Begin.
		int powerMin = m_battle.GetConditionMarshaling().needPowerMin;
		int powerMax = m_battle.GetConditionMarshaling().needPowerMax;
		
		// The callbacks are SetSelectCharacter on selection, OnChangeEnd after a change and
		// CenterFinish when centering completes.
		m_charaChange.Setup( m_battle.GetCharacter().GetID(), m_battle.IsMulti(), SetSelectCharacter, OnChangeEnd, CenterFinish );

		// 条件外の性能の機体の数値を赤くする処理.
		m_charaChange.SetPowerNumColor( powerMin, powerMax );
	}

	private void CenterFinish()
	{
		// Lets the battle flow start its wait animation once the list has centered.
		m_battle.SetWaitAnimationStart();
	}

	/// <summary>
	/// 機体リストの取得失敗
	/// </summary>
	private void OnNetwork_CharaSelectError( int code )
	{
		Debug.LogError( "error : " + code );
	}

	/// <summary>
	/// このシーン内で使用するキャラを選択する
	/// </summary>
	private void SetSelectCharacter( BCR_UserData_Character _chara)
	{
		m_battle.SetCharacter( _chara );
	}

	/// <summary>
	/// Groups the labels and icon of one burst display, either the player's or the support user's.
	/// </summary>
	[System.Serializable]
	private struct BurstInfo
	{
		public GameObject root;
		public BCR_UIRequestImage	Image;
		public OBMEREX_UILabel			burstName;
		public OBMEREX_UILabel			burstDis;
	}
	
	/// <summary>
	/// value holds the live label; eff_value and eff_icon hold the copies used for the effect
	/// display.
	/// </summary>
	[System.Serializable]
	private struct MarshalingInfo
	{
		public OBMEREX_UILabel			value;	// 値.
		public BCR_UIIcon			icon;		//  元に戻す、用.
		public OBMEREX_UILabel			eff_value;	// 値(Effect用).
		public BCR_UIIcon			eff_icon;		//  元に戻す、用.
		public Animation 			anim;
	}
}
