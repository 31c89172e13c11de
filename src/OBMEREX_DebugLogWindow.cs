/*
 * Holds the settings of an on-screen debug log window and maps Unity log callbacks onto its own
 * levels. Every static accessor goes through Instance, which returns null here. As a result, Close
 * and the setters change nothing, and the getters return false or an empty rect. Open, Push,
 * DrawLogWindow and _GetLogString have empty bodies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OBMEREX_DebugLogWindow : MonoBehaviour
{
	/// <summary>
	/// ログレベル
	/// </summary>
	///
	public enum Level
	{
		Verbose,        // 詳細
		Debug,          // デバッグ
		Information,    // 情報
		Warning,        // 警告
		Error,          // エラー
		/// <summary>
		/// Max comes after the five named levels, and LogCallBackHandler never maps a Unity log
		/// type to it.
		/// </summary>
		Max,
	}

	/// <summary>
	/// One log entry: its level, message text, stack trace and a time value.
	/// </summary>
	private struct LogData
	{
		public Level Level { get; set; }
		public string Condition { get; set; }
		public string StackTrace { get; set; }
		public float TimeStamp { get; set; }
	}

	[SerializeField]
	private bool m_drawDebugWindow;		//!< デバッグウインドウを描画するか

	[SerializeField]
	private bool m_stackTrace;

	[SerializeField]
	private Rect m_windowRect = new Rect(0,0,200,600);

    public static void Open(bool _isStackTrace = false)
    {
   }

	public static void Close()
	{
		if( Instance != null ){
			Instance.m_drawDebugWindow = false;
		}
	}

	/// <summary>
	/// デバッグウインドウが開いているか
	/// </summary>
	public static bool IsOpen()
	{
		if( Instance != null ){
			return Instance.m_drawDebugWindow;
		}

		return false;
	}

	public static bool IsStackTrace()
	{
		if( Instance != null ){
			return Instance.m_stackTrace;
		}

		return false;
	}

	public static void DrawStackTrace( bool _isStackTrace )
	{
		if( Instance != null ){
			Instance.m_stackTrace = _isStackTrace;
		}
	}

	public static void SetWindowRect( Rect _rect )
	{
		if( Instance != null ){
			Instance.m_windowRect = _rect;
		}
	}

	public static Rect GetWindowRect()
	{
		if( Instance != null ){
			return Instance.m_windowRect;
		}

		// With no instance this returns a zero-sized rect, not the serialized 200 by 600 default.
		return new Rect(0,0,0,0);
	}

	public static OBMEREX_DebugLogWindow Instance
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// UnityのログコールバックハンドラLogCallBackを受信する
	/// </summary>
	/// <param name="_condition">Condition.</param>
	/// <param name="_stackTrace">Stack trace.</param>
	/// <param name="_type">Type.</param>
	void LogCallBackHandler(string _condition, string _stackTrace, UnityEngine.LogType _type)
	{
		// Log maps to Debug, Warning to Warning, and Error, Assert and Exception all to Error.
		// Each is pushed with _isConsole false, so Verbose and Information never come from this
		// handler.
		if( _type == UnityEngine.LogType.Log )
		{
			Push(Level.Debug, _condition, _stackTrace, false);
		}
		else if( _type == UnityEngine.LogType.Warning )
		{
			Push(Level.Warning, _condition, _stackTrace, false);
		}
		else if( _type == UnityEngine.LogType.Error )
		{
			Push(Level.Error, _condition, _stackTrace, false);
		}
		else if( _type == UnityEngine.LogType.Assert )
		{
			Push(Level.Error, _condition, _stackTrace, false);
		}
		else if( _type == UnityEngine.LogType.Exception )
		{
			Push(Level.Error, _condition, _stackTrace, false);
		}
	}
	
	/// <summary>
	/// ログウィンドウの描画
	/// </summary>
	public static void DrawLogWindow( Rect _drawArea )
	{
	}

	/// <summary>
	/// ログの追加
	/// </summary>
	/// <param name="_level">Level.</param>
	/// <param name="_condition">Condition.</param>
	/// <param name="_stackTrace">Stack trace.</param>
	/// <param name="_isConsole">If set to <c>true</c> is console.</param>
	public static void Push(Level _level, string _condition, string _stackTrace, bool _isConsole)
	{
	}

	
	/// <summary>
	/// コンソールに簡易ログを表示する
	/// </summary>
	/// <param name="_level">ログレベル.</param>
	/// <param name="_message">Message.</param>
	private static void Console(Level _level, string _message)
	{
		// Warning and Error go to the matching call, and every other level falls to Debug.Log.
		// Debug here is the global class, because Level.Debug is scoped inside the enum.
		switch (_level)
		{
		case Level.Warning:
			Debug.LogWarning(_message);
			break;
		case Level.Error:
			Debug.LogError(_message);
			break;
		default:
			Debug.Log(_message);
			break;
		}
	}
	
	/// <returns>The log string.</returns>
	/// <param name="minLevel">Level.</param>
	private static string _GetLogString(Level minLevel)
	{
		return string.Empty;
	}
	
	/// <summary>
	/// With enabled false, Unity skips this component's per-frame callbacks until something enables
	/// it again.
	/// </summary>
	void Awake()
	{
		// 起動時は非アクティブにしておく。
		// デバッグログウインドウは、アクセス時に起動する。
		enabled = false;
	}
	
}
