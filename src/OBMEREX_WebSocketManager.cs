using System;
using System.Collections.Generic;
using UnityEngine;
using WebSocket4Net;
using OBMEREX.Network;
using OBMEREX.Network.WebSocketParam;
using OBMEREX.Network.WsTask;

/// <summary>
/// Owns the WebSocket connection and runs the socket tasks. Messages arrive on the socket's thread
/// and are handled in Update: an answer goes to the task whose event id and name it carries, any
/// other message (a server push) goes to the notify handler.
/// </summary>
public class OBMEREX_WebSocketManager : OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>
{
	public delegate void NotifyHandler( string e_name, string response );

	private WebSocketConnection	m_connection	= new WebSocketConnection();
	private List<WsTaskBase>	m_tasks			= new List<WsTaskBase>();
	private NotifyHandler		m_notify		= null;
	private Action				m_closed		= null;

	// ソケットのスレッドから受け取ったもの
	private object				m_lock			= new object();
	private List<string>		m_received		= new List<string>();
	private bool				m_lost			= false;

	public WebSocketConnection GetConnection()
	{
		return m_connection;
	}

	public void AddTask( WsTaskBase task )
	{
		m_tasks.Add( task );
	}

	/// <summary>
	/// Opens the connection; a_closed is called (in Update) when it fails or is lost.
	/// </summary>
	public void Open( string url, NotifyHandler a_notify, Action a_closed )
	{
		Close();
		m_notify = a_notify;
		m_closed = a_closed;
		m_connection.EventHandlerMessageReceived += OnMessage;
		m_connection.EventHandlerError += OnError;
		m_connection.EventHandlerClosed += OnClosed;
		m_connection.OpenConnection( url );
	}

	public void Close()
	{
		m_connection.EventHandlerMessageReceived -= OnMessage;
		m_connection.EventHandlerError -= OnError;
		m_connection.EventHandlerClosed -= OnClosed;
		m_connection.CloseConnection();
		m_tasks.Clear();
		lock( m_lock )
		{
			m_received.Clear();
			m_lost = false;
		}
	}

	public bool IsOpen()
	{
		return m_connection.IsOpen();
	}

	void OnMessage( object sender, MessageReceivedEventArgs e )
	{
		lock( m_lock ) { m_received.Add( e.Message ); }
	}

	void OnError( object sender, SuperSocket.ClientEngine.ErrorEventArgs e )
	{
		lock( m_lock ) { m_lost = true; }
	}

	void OnClosed( object sender, EventArgs e )
	{
		lock( m_lock ) { m_lost = true; }
	}

	void Update()
	{
		m_connection.Update();

		List<string> received;
		bool lost;
		lock( m_lock )
		{
			received = new List<string>( m_received );
			m_received.Clear();
			lost = m_lost;
			m_lost = false;
		}

		foreach( string msg in received )
		{
			ResponseParam res = m_connection.AnalyzeResponse( msg );
			if( res == null )
			{
				continue;
			}
			WsTaskBase task = m_tasks.Find( c => c.GetState() == WsTaskBase.STATE.DOING && c.GetEventId() == res.e_id && c.GetEventName() == res.e_name );
			if( task != null )
			{
				task.Recieve( res.response );
			}
			else if( m_notify != null )
			{
				m_notify( res.e_name, res.response );
			}
		}

		// 更新中のコールバックで追加されたタスクは次のフレームから
		List<WsTaskBase> tasks = new List<WsTaskBase>( m_tasks );
		foreach( WsTaskBase task in tasks )
		{
			task.Update();
			if( task.IsDone() )
			{
				m_tasks.Remove( task );
			}
		}

		// 前の接続の切断通知は無視する
		if( lost && m_closed != null && !m_connection.IsOpen() && !m_connection.IsConnecting() )
		{
			Action closed = m_closed;
			Close();
			closed();
		}
	}
}
