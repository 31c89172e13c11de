/*
 * Shows the player's weekly multi-battle points and rank, and opens the weekly ranking popup.
 * Setup stores the ranking info, fills the labels from UI-sheet message templates by replacing
 * [VALUE], and then sets m_Setup, which OnRanking checks before it opens the popup. The popup's
 * close callback refuses to close while a network request is in progress.
 */
using BCR.Network;
using BCR.Network.Task;
using UnityEngine;

// マルチバトルのピース＆ウィークリー
public class BCR_UIMultiWeeklyData : MonoBehaviour
{
  #region var

  [SerializeField]
  private GameObject m_RankingPrefab;

  [SerializeField]
  private WeeklyPoint m_Point;

  [SerializeField]
  private WeeklyRanking m_Ranking;

  [SerializeField]
  private GameObject m_showRankingButton;

  //データ
  private BCR.Network.Task.MbWeekRankingInfo m_Info = null;

  // Setupしているフラグ
  private bool m_Setup = false;

  [System.Serializable]
  public class WeeklyPoint
  {
    public OBMEREX_UILabel title;
    public OBMEREX_UILabel point;
  }
  [System.Serializable]
  public class WeeklyRanking
  {
    public OBMEREX_UILabel title;
    public OBMEREX_UILabel ranking;
  }
  #endregion

  #region Unity

  private void Start()
  {
  }

  private void Update()
  {
  }

  #endregion

  #region function

  public void Setup( BCR.Network.Task.MbWeekRankingInfo in_info )
  {
    var mgr = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

    m_Info = in_info;

    m_Point.point.text = mgr.GetMessage( BCR_ParamMessageManager.Sheet.UI,"UI_Common_MBPts" )
      .Replace( "[VALUE]",m_Info.my_point.ToStringBCR() );

    // The rank text is chosen in this order: zero or fewer points shows a fixed message; otherwise
    // an exact rank above 0 is shown; otherwise a range above 0 fills the percentile message. If
    // my_rank is null or neither value is positive, the ranking label keeps its previous text.
    if( m_Info.my_point <= 0 ) {
      m_Ranking.ranking.text = mgr.GetMessage( BCR_ParamMessageManager.Sheet.UI,"UI_Common_WeeklyRank4" );
    } else if( m_Info.my_rank != null ) {
      if( m_Info.my_rank.rank > 0 ) {
        m_Ranking.ranking.text = mgr.GetMessage( BCR_ParamMessageManager.Sheet.UI,"UI_Common_WeeklyRank2" )
          .Replace( "[VALUE]" ,m_Info.my_rank.rank.ToStringBCR() );
      } else if( m_Info.my_rank.range > 0 ) {
        m_Ranking.ranking.text = mgr.GetMessage( BCR_ParamMessageManager.Sheet.UI,"UI_Window_3017_Percentile" )
          .Replace( "[VALUE]" ,m_Info.my_rank.range.ToStringBCR() );
      }
    }
    m_Setup = true;
  }

  /// <summary>
  /// ランキングボタン押したとき
  /// </summary>
  public void OnRanking()
  {
    if( !m_Setup ) {
      return;
    }

    // The popup gets the ranking prefab, the MB_Point id for both the border and the reward tasks,
    // an empty string and the ranking button's world position.
    BCR_PopupManager.Instance.OpenWindow3017(
      m_RankingPrefab ,
      TaskMultiWeekRankingBorder.RANKING_ID.MB_Point ,
      TaskMultiWeekRankingReward.RANKING_ID.MB_Point ,
      string.Empty ,
      m_showRankingButton.transform.position ,
      PopupClose );
  }

  /// <summary>
  /// ポップを閉じる
  /// </summary>
  private void PopupClose()
  {
    if( BCR_NetworkInterface.IsBusy() ) {//通信中は閉じない
      return;
    }

    BCR_PopupManager.Instance.Close();
  }

  #endregion
}
