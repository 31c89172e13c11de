/*
 * Runs the settings popup. Setup fills a scroll view with one button per config row and hooks a
 * confirm button to ConfigServer. SetInitPush and SetPushFlg track the push setting's starting and
 * current value. On confirm a server request is sent only if the value changed; otherwise, or
 * after a successful request, the popup closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BCR_Popup_Config : BCR_PopupController
{
	public enum Click
	{
		ON	= 0,
		OFF,		
	}

	[SerializeField]		private		BCR_UIScrollViewWrap		m_scrollView;
	[SerializeField]		private		GameObject					m_buttonleft;

	private	List<BCR_List_Config>									m_config;
	private BCR_UIButton											m_event;
	
	private int push_now_no;
	private int push_init_no;

	/// <summary>
	/// Counts items set up, so OnInitializeItem configures at most m_config.Count buttons; Setup
	/// resets it to zero.
	/// </summary>
	private int														m_initialize_cnt;

	private GameObject												m_Active;

	void Start() 
	{

	}
 
	void Update() 
	{

	}

	/// <summary>
	/// ここは最初の設定（カーソルのためだけなので　送信とかは何もしてない）
	/// </summary>
	public void Setup( GameObject in_active )
	{
		m_initialize_cnt	= 0;

		m_config	= OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConfigList();
		m_Active	= in_active;

		m_scrollView.Initialize( m_config.Count , OnInitializeItem , OnClickItem );

		if( m_buttonleft.transform.GetChild( 0 ) != null )
		{
			// The first child of the left button carries the BCR_UIButton whose click sends the
			// settings.
			m_event		= m_buttonleft.transform.GetChild( 0 ).GetComponent<BCR_UIButton>();
			EventDelegate.Add( m_event.onClick , ConfigServer );
		}
	}

	/// <summary>ボタンの中にスクリプト突っ込んでやっている</summary>
	private void OnInitializeItem( BCR_UIButton btn , int index )
	{
		if( m_initialize_cnt >= m_config.Count )
		{
			return;
		}

		BCR_UiConfigButton config	= btn.GetComponent<BCR_UiConfigButton>();
		
		if( config != null )
		{
			config.SetUp( m_config[index] , index , m_Active );
		}
		
		m_initialize_cnt++;
	}

	private void OnClickItem( BCR_UIButton btn )
	{
		
	}

	/// <summary>ローカルデータプッシュチェック</summary>
	public void SetInitPush( int _flg )
	{
		// Sets both values so the later compare in ConfigServer is against this starting value;
		// call it before SetPushFlg.
		push_now_no		= _flg;
		push_init_no	= push_now_no;
	}

	/// <summary>現在の押されているチェック</summary>
	public void SetPushFlg( int _flg )
	{
		push_now_no = _flg;
	}

	/// <summary>ここからサーバに送る</summary>
	private void ConfigServer()
	{
		// server and localdata no eq
		if( push_now_no != push_init_no )
		{
			BCR_NetworkInterface.RequestOtherSetPushOff( push_now_no , NetworkConfigComplete , NetworkConfigError );
		}
		else
		{
			// server and localdata eq
			BCR_PopupManager.Instance.Close();
		}
	}

	// リクエストバック
	private void NetworkConfigComplete( OBMEREX.Network.HttpConnection.ResponseParamBase res )
	{
		// A saved value of 1 cancels all pending notifications locally before the popup closes.
		if( push_now_no == 1 )
		{
			// キャンセル
			OBMEREX_SingletonMonoBehaviour<BCR_PushNotifyManager>.Instance.CancelAllNotify();
		}
		BCR_PopupManager.Instance.Close();
	}
	// リクエストエラー
	private void NetworkConfigError( int _error )
	{
	}
}
