/*
 * Shows the character chosen for a battle slot: its status, icon, equipment slots and the single
 * or multi battle ticket count with its recovery time. Setup stores the character and mode, fills
 * everything through SetupCharaInfo and then locks the equipment and status buttons, which Play
 * unlocks and PlayReverse locks again. Once a character is set, Update rewrites the ticket labels
 * every frame from the character's current counts. The status button opens a popup window and
 * blocks repeat presses until the popup's close callback runs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バトルキャラクターチェンジパネル.
/// </summary>
public class BCR_UIBattleCharaChangePanel : MonoBehaviour
{
	/// <summary>
	/// Label and icon references for the ticket display, filled in the inspector; SetupCharaInfo
	/// switches the icon between the single and multi ticket types.
	/// </summary>
	[System.Serializable]
	private struct TicketInfo
	{
		public OBMEREX_UILabel num;
		public OBMEREX_UILabel time;
		public BCR_UIIcon icon;
	}
	[SerializeField]
	private TicketInfo m_ticket;
	public GameObject m_window2008Prefab;

	public TweenAlpha m_tween;
	public BCR_UIPanelCharaStatusButton	m_status;		// ステータス.
	public BCR_UIRequestImage			m_image;
	public BCR_UIEquipmentBox			m_equipmentBox;	// 装備ボックス.
	public GameObject m_newIcon;				// 未読がつくアイコン
	public List<GameObject>				m_dragList;		// 移動ボタンリスト.
	public BCR_UIButton					m_statusPanel;	// Statusパネル

	/// <summary>
	/// Null until Setup runs; Update checks it to skip ticket refreshes before then.
	/// </summary>
	private BCR_UserData_Character m_character;	// 現在編成中のキャラクタ.
	/// <summary>
	/// Set while the status popup is open so a second press does nothing; cleared only when the
	/// popup actually closes.
	/// </summary>
	private bool button_flg = false;

	/// <summary>
	/// Event triggers of the armour buttons followed by the loadout buttons, rebuilt by
	/// SetEquipTrigger on every Setup.
	/// </summary>
	private List<UIEventTrigger> m_dragListEventTrigger = new List<UIEventTrigger>();

	/// <summary>
	/// Message templates loaded in SetupCharaInfo; the update helpers replace [VALUE1] and [VALUE2]
	/// in the count template and [VALUE] in the time template.
	/// </summary>
	private string						m_ticketText;
	private string						m_ticketFullText;
	private string						m_ticketTimeText;

	/// <summary>
	/// 再生.
	/// </summary>
	public void Play( )
	{
		// 選択したスロットのキャラのActive
		m_equipmentBox.GetListArmour( ).ForEach( c => {
			c.GetButton( ).UnLock( ); 
		} );
		m_equipmentBox.GetListLoadout( ).ForEach( c => {
			c.GetButton( ).UnLock( );
		} );
		m_equipmentBox.GetButtonChange( ).UnLock( );
		m_statusPanel.UnLock( );
	}


	/// <summary>
	/// リバース再生.
	/// </summary>
	public void PlayReverse( )
	{
		// 選択したスロットのキャラのActive
		m_equipmentBox.GetListArmour( ).ForEach( c => {
			// Locks the same set of buttons that Play unlocks; Setup calls this last, so a freshly
			// set-up panel starts with its equipment and status buttons locked.
			c.GetButton( ).Lock( true ); 
		} );
		m_equipmentBox.GetListLoadout( ).ForEach( c => {
			c.GetButton( ).Lock( true );
		} );
		m_equipmentBox.GetButtonChange( ).Lock( true );
		m_statusPanel.Lock( true );
	}
	
	/// <summary>
	/// 未読アイコンの表示.
	/// </summary>
	/// <param name="_active">If set to <c>true</c> アクティブ.<c>false</c>それ以外.</param>
	public void NewIconActive( bool _active )
	{
		m_newIcon.SetActive( _active );
	}


	/// <summary>
	/// 設定する.
	/// </summary>
	public void Setup( BCR_UserData_Character _character, bool _isMulti )
	{
		// The mode must be stored before SetupCharaInfo, which reads it to pick the ticket icon.
		m_character		= _character;
		m_isMulti		= _isMulti;

		m_tween.PlayReverse();
		
		SetupCharaInfo( );

		PlayReverse( );
	}


	/// <summary>
	/// パワー数字の色を設定する.
	/// </summary>
	public void SetupPowerNumColor( bool _bool )
	{
		m_status.SetPowerNumColor( _bool );
	}


	/// <summary>
	/// キャラクタ情報の設定.
	/// </summary>
	void SetupCharaInfo( )
	{
		m_status.Setup( m_character );
		m_image.Request( m_character.GetParam( ).icon_atlas, m_character.GetParam( ).icon );
		m_equipmentBox.Setup( m_character, true, false );
		// Must follow the equipment box setup, since it reads the box's armour and loadout button
		// lists.
		SetEquipTrigger();

		m_ticketText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_SingleTicket" );
		m_ticketFullText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_TicketTimeFull" );
		m_ticketTimeText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Battle_TicketTime" );
		// Multi mode uses the TicketM icon and single mode TicketS; Update follows the same flag
		// to choose which counts to show.
		if ( m_isMulti == false )
		{
			m_ticket.icon.Setup( BCR_UIIcon.Type.TicketS );
		}
		else
		{
			m_ticket.icon.Setup( BCR_UIIcon.Type.TicketM );
		}

		// 未読判定アイコンのアクティブの設定
		if ( OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsReleaseMarshaling( m_character.GetID( ) ) == false )
		{
			// 未読あり
			m_newIcon.SetActive( true );
		}
		else
		{
			// 未読なし
			m_newIcon.SetActive( false );

		}
	}
	
	/***
	 * キャラリストにUIEventTriggerを設定する
	 */
	void SetEquipTrigger()
	{
		// Cleared first so repeated Setup calls don't keep triggers from an earlier character; a
		// button without a UIEventTrigger adds a null entry, since GetComponent returns null for
		// it.
		m_dragListEventTrigger.Clear();

		for(int i = 0 ; i < m_equipmentBox.GetListArmour().Count ; i++)
		{
			m_dragListEventTrigger.Add(m_equipmentBox.GetListArmour()[i].GetButton().gameObject.GetComponent<UIEventTrigger>());
		}
		for(int i = 0 ; i < m_equipmentBox.GetListLoadout().Count ; i++)
		{
			m_dragListEventTrigger.Add(m_equipmentBox.GetListLoadout()[i].GetButton().gameObject.GetComponent<UIEventTrigger>());
		}
	}
     
	private void UpdateSingleBattle()
	{
		// Example: now 3 and max 5 puts 3 and 5 into the count template and the time label shows
		// GetLimitTime of the recovery time; now 5 and max 5 shows the full-text message instead;
		// now 6 and max 5 is shown as 5 and 5 with the full text.
		int nowTicket = m_character.GetSBTicketNow( );
		int maxTicket = m_character.GetSBTicketMax( );
		int time = m_character.GetSBTicketCmpTime( );

		string text = m_ticketText.Replace( "[VALUE1]", nowTicket.ToString( ) ).Replace( "[VALUE2]", maxTicket.ToString( ) );
		m_ticket.num.text = text;
		
		if ( nowTicket > maxTicket )
		{
			// いることはないけど念のため
			text = m_ticketText.Replace( "[VALUE1]", maxTicket.ToString( ) ).Replace( "[VALUE2]", maxTicket.ToString( ) );
			m_ticket.num.text = text;
			m_ticket.time.text = m_ticketTimeText.Replace( "[VALUE]", m_ticketFullText );
		}
		else if ( nowTicket == maxTicket )
		{
			m_ticket.time.text = m_ticketTimeText.Replace( "[VALUE]", m_ticketFullText );
		}
		else
		{
			m_ticket.time.text = m_ticketTimeText.Replace( "[VALUE]", OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time( ).GetLimitTime( time ) );
		}

	}

	/// <summary>
	/// Same display rules as UpdateSingleBattle, using the multi battle counts and recovery time.
	/// </summary>
	private void UpdateMultiBattle()
	{

		int nowTicket = m_character.GetMBTicketNow( );
		int maxTicket = m_character.GetMBTicketMax( );
		int time = m_character.GetMBTicketCmpTime( );

		string text = m_ticketText.Replace( "[VALUE1]", nowTicket.ToString( ) ).Replace( "[VALUE2]", maxTicket.ToString( ) );
		m_ticket.num.text = text;
		
		if ( nowTicket > maxTicket )
		{
			// いることはないけど念のため
			text = m_ticketText.Replace( "[VALUE1]", maxTicket.ToString( ) ).Replace( "[VALUE2]", maxTicket.ToString( ) );
			m_ticket.num.text = text;
			m_ticket.time.text = m_ticketTimeText.Replace( "[VALUE]", m_ticketFullText );
		}
		else if ( nowTicket == maxTicket )
		{
			m_ticket.time.text = m_ticketTimeText.Replace( "[VALUE]", m_ticketFullText );
		}
		else
		{
			m_ticket.time.text = m_ticketTimeText.Replace( "[VALUE]", OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time( ).GetLimitTime( time ) );
		}
	}

	private bool m_isMulti;

	void Start( )
	{

	}

	// Update is called once per frame
	void Update( )
	{
		// Before Setup there is no character and no loaded templates, so nothing is refreshed.
		if ( m_character == null )
		{
			return;
		}

		if ( m_isMulti == false )
		{
			UpdateSingleBattle( );
		}
		else
		{
			UpdateMultiBattle( );
		}
	}

	/// <summary>
	/// キャラクターステータス開く.
	/// </summary>
	public void OnButtonCharacterStatus( )
	{
		// Ignores presses while the popup opened by an earlier press is still open.
		if( button_flg )
			return;
		
		button_flg = true;

		BCR_List_Character param	= OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter( m_character.GetID( ) );

		// OnCloseCharacterStatus is passed as the close callback, and it is what clears button_flg
		// again.
		BCR_PopupManager.Instance.OpenWindow2008( m_window2008Prefab, Vector3.zero, OnCloseCharacterStatus, param, m_character );
	}

	/// <summary>
	/// キャラクターステータス閉じる.
	/// </summary>
	private void OnCloseCharacterStatus( )
	{
		// While a network request is busy the popup stays open and button_flg stays set, so the
		// status button remains blocked.
		if(BCR_NetworkInterface.IsBusy())
			return;

		BCR_PopupManager.Instance.Close( );

		button_flg = false;
	}

	/// <summary>
	/// ボタンドラッグ取得.
	/// </summary>
	public List<GameObject> GetButtonDrag( )
	{
		// Returns the inspector-assigned list, not the trigger list built in SetEquipTrigger.
		return m_dragList;
	}

	/// <summary>
	/// ボタンドラッグ取得(UIEventTrigger).
	/// </summary>
	public List<UIEventTrigger> GetButtonDragUIEventTrigger( )
	{
		return m_dragListEventTrigger;
	}
}
