/*
 * Keeps the player's status record from the server plus the registered name, stored separately so
 * Receive replacing the whole record leaves the name intact. The other Receive methods patch
 * single fields of whatever record Receive last supplied. Progress and tutorial checks compare
 * numbers with >=, which makes the numeric order of the TutorialState values part of the logic.
 */
using UnityEngine;

using BCR.Network;
using BCR.Network.Task;

// -------------------------------------------------------------------------
// Class - BCR_UserData_Status
// -------------------------------------------------------------------------
public class BCR_UserData_Status
{
	private string			m_name = string.Empty;
	private UserStatus		m_status = new UserStatus();

	/// <summary>
	/// IsClearTutorial treats any stored state at or beyond a value as having passed it, so new
	/// steps must be numbered to fit the order of the flow.
	/// </summary>
	public enum TutorialState
	{
		Policy						=  101,	// プライバシポリシー同意

		AssetBundle					=  201,	// AssetBundle ダウンロード

		Battle00_Start				=  301,	// チュートリアル戦 開始
		Battle00_Shot				=  311,	//                  射撃操作完了
		Battle00_Move				=  321,	//                  移動操作完了
		Battle00_Reload				=  331,	//                  リロード
		Battle00_Loadout			=  341,	//                  ロードアウト切り替え操作完了
		Battle00_Burst				=  351,	//                  キルモーション操作完了
		Battle00_AutoMove			=  361,	//                  戦場タッチ
		Battle00_Item				=  371,	//                  補給アイテム取得
		Battle00_Result				=  381,	//                  勝利

		CharaSelect					=  401,	// バディラブリー相棒選択（進行度が0になる）

		CharaGreeting				=  501,	// チュートリアル戦 ボイス

		NameRegist					=  601,	// 隊員名登録

		AskWindow					=  701,	// アンケート
		OutgameStart				=  801,	// 拠点画面への訳分からん遷移用①
		OutgameEnd					=  901, // 拠点画面への訳分からん遷移用②
		AskWindowSkip				=  902, // アンケートスキップしたとき
	}

	// -------------------------------------------------------------------------
	// constructor

	public BCR_UserData_Status()
	{
	}

	// -------------------------------------------------------------------------
	// interface

	public void					Receive( UserStatus status )
	{
		// Replaces the record object; the later single-field updates write into this instance.
		m_status = status;
	}

	public void					ReceiveCash( int cash )
	{
		m_status.cash = cash;
	}

	public void					ReceiveProgress( int prog )
	{
		m_status.progress = prog;
	}
	
	public void					ReceiveGold( UserGold gold )
	{
		// A null gold leaves the previous balances in place.
		if ( gold != null )
		{
			m_status.gold = gold;
		}
	}

	public void					ReceiveName( string name )
	{
		m_name = name;
	}

	public void					ReceiveTitle( int id )
	{
		m_status.title = id;
	}
	
	public void					ReceiveTotorialState( int state )
	{
		m_status.tutorial_state = state;
	}

	public void					OnParamReload()
	{
	}

	public string				GetName()
	{
		return m_name;
	}

	public string				GetTitle()
	{
		// Looks up the title entry for the stored id and resolves its name key through the Title
		// message sheet.
		BCR_List_Title list = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTitle( GetTitleId() );
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Title, list.name_key );
	}
	public int		GetTitleId()
	{
		return m_status.title;
	}

	public int					GetCash()
	{
		return m_status.cash;
	}

	public int					GetGold()
	{
		// Total is free plus purchased, e.g. 30 free and 20 purchased give 50.
		return GetGoldFree() + GetGoldPurchase();
	}

	public int					GetGoldFree()
	{
		return m_status.gold.free;
	}

	public int					GetGoldPurchase()
	{
		return m_status.gold.purchase;
	}

	public int					GetProgress()
	{
		return m_status.progress;
	}
	
	public bool					IsProgress( int progress )
	{
		// True once progress has reached the value: progress 5 passes IsProgress(5) and
		// IsProgress(3) but not IsProgress(6).
		return GetProgress() >= progress;
	}

	public TutorialState		GetTutorialState()
	{
		// Casts without checking, so a number with no matching member comes back as an unnamed
		// enum value.
		return (TutorialState)m_status.tutorial_state;
	}

	public bool					IsClearTutorial( TutorialState tutorial )
	{
		// A stored state of 351 clears Battle00_Shot (311) but not Battle00_AutoMove (361).
		return m_status.tutorial_state >= (int)tutorial;
	}
	
	public bool					IsRegistName()
	{
		// Null and empty names both count as unregistered.
		return m_name != null && m_name.Length > 0;
	}
}
