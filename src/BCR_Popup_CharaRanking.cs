/*
 * A contribution ranking popup. Setup sets the title and requests the character ranking. The
 * response stores and sorts the list and initializes the scroll view, then a second request for
 * the ranking border supplies the remaining time for the body text. Entries with rank 0 are sorted
 * after ranked ones by way of m_noRank, which each row also receives.
 */
#region Namespaces

using System.Collections.Generic;
using UnityEngine;
using OBMEREX;
using OBMEREX.Network.Task;
using BCR.Network.Task;

#endregion Namespaces

/// <summary>
/// キャラランキング.
/// </summary>
public class BCR_Popup_CharaRanking : BCR_PopupController
{
	#region Serialize Fields

	[SerializeField]
	private BCR_UIScrollViewWrap		m_scrollView;
	[SerializeField]
	private OBMEREX_UILabel					m_bodyLabel;

	#endregion Serialize Fields
	#region Private Fields

	private int							m_noRank			= 0;
	private List<EventCharaRanking>		m_charaList			= new List<EventCharaRanking>();
	private string						m_ptsName;

	#endregion Private Fields
	#region Public Functions

	/// <summary>
	/// 設定.
	/// </summary>
	/// <param name="_ptsName"></param>
	public void	Setup( string _ptsName )
	{
		SetupTitle( OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_3018_ContributeRank" ) );
		m_ptsName			= _ptsName;

		// 通信.
		BCR_NetworkInterface.RequestEventCharaRanking( NetworkCharaRankComplete, NetworkError );
	}

	#endregion Public Functions

	#region Private Functions

	/// <summary>
	/// ネットワーク完了(キャラランク).
	/// </summary>
	/// <param name="_res"></param>
	void				NetworkCharaRankComplete( OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		var resp			= (TaskEventCharaRanking.HttpResponseParam)_res;
		m_charaList			= resp.list;

		// 圏外の数を計算.
		m_noRank			= 1;

		// m_noRank ends up as one more than the number of ranked entries. For example, ranks
		// {1,2,0} give 3, so the rank-0 entry sorts last.
		for( int i = 0; i < m_charaList.Count; i++ )
		{
			if( m_charaList[i].rank != 0 )
			{
				m_noRank++;
			}
		}

		// ソート.
		m_charaList.Sort( delegate( EventCharaRanking a, EventCharaRanking b )
		{
			// Equal sort keys fall back to ascending character id, so the unranked entries come
			// out ordered by chara.
			return ( this.Sort( a.rank ) == this.Sort( b.rank ) ) ? a.chara - b.chara : this.Sort( a.rank ) - this.Sort( b.rank );
		});

		// スクロールビューの初期化.
		m_scrollView.Initialize( m_charaList.Count, OnInitializeItem );

		// 期間内の時間の計算.
		BCR_NetworkInterface.RequestRankingBorder( TaskMultiWeekRankingBorder.RANKING_ID.MB_Chara1, NetworkLimitComplete, NetworkError );
	}

	/// <summary>
	/// ソート用.
	/// </summary>
	/// <param name="_rank"></param>
	/// <returns></returns>
	private int			Sort( int _rank )
	{
		return ( _rank != 0 ) ? _rank : m_noRank;
	}

	/// <summary>
	/// 計算完了.
	/// </summary>
	/// <param name="_res"></param>
	void				NetworkLimitComplete( OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		var				res		= (TaskMultiWeekRankingBorder.HttpResponseParam)_res;
		// week_agg_time from the border response is converted to display text, which is placed
		// into [VALUE].
		var				time	= OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetLimitTime( res.info.week_agg_time );

		m_bodyLabel.text	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Body" ).Replace( "[VALUE]", time );
	}

	/// <summary>
	/// エラー.
	/// </summary>
	/// <param name="_error"></param>
	void				NetworkError( int _error )
	{
	}

	private void		OnInitializeItem( BCR_UIButton btn, int index )
	{
		var			listRanking	= btn.GetComponent<BCR_UICharaRankingList>();

		// The index refers to the sorted list, which is why the scroll view is initialized only
		// after sorting.
		listRanking.Setup( m_charaList[index], m_noRank, m_ptsName );
	}

	#endregion Private Functions
}
