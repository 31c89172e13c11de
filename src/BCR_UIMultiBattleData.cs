/*
 * Fills a multi-battle panel. Setup picks one BCR_List_BattleMulti entry for the given battle,
 * fills the title, mission, subtitle and help labels from the Battle message sheet, shows the time
 * limit and requests the entry's texture. The chosen entry is kept in m_multi, which OnWeb needs,
 * so OnWeb does nothing before Setup runs.
 */
using BCR.Network;
using BCR.Network.Task;
using System.Collections.Generic;
using UnityEngine;

// マルチバトル
public class BCR_UIMultiBattleData : MonoBehaviour
{
  #region var

  [SerializeField]
  private BattleEnemyData m_data;

  [SerializeField]
  private BCR_UIRequestImage m_request;

  private BCR_List_BattleMulti m_multi;

  [System.Serializable]
  public class BattleEnemyData
  {
    public OBMEREX_UILabel title;
    public OBMEREX_UILabel limitTime;
    public OBMEREX_UILabel contentsTitle;
    public OBMEREX_UILabel mbSubTitle;
    public OBMEREX_UILabel mbHelp;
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

  // データのセットアップ
  // @param in_battle:表示するバトル
  public void Setup ( BCR.Network.Task.Battle in_battle ,List<BCR_List_BattleMulti> in_multi)
  {
    // The battle id indexes the list directly, and an id at or past the list's end falls back to
    // the first entry; for example, id 5 with 3 entries uses entry 0.
    if( in_battle.id < in_multi.Count ) {
      m_multi = in_multi[ in_battle.id ];
    } else {
      m_multi = in_multi[ 0 ];
    }

    var mgr = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

    m_data.title.text = mgr.GetMessage( BCR_ParamMessageManager.Sheet.Battle,m_multi.title_key );

    m_data.contentsTitle.text = mgr.GetMessage( BCR_ParamMessageManager.Sheet.Battle, m_multi.mission_key );
    m_data.mbSubTitle.text = mgr.GetMessage( BCR_ParamMessageManager.Sheet.Battle, m_multi.subtitle_key );
    m_data.mbHelp.text = mgr.GetMessage( BCR_ParamMessageManager.Sheet.Battle, m_multi.help_key );

    // The limit value goes through the user-data time helper, which turns it into the
    // remaining-time text.
    m_data.limitTime.text = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetLimitTime( in_battle.limit );

    m_request.RequestTexture( m_multi.assets );

    return;
  }

  public void OnWeb()
  {
    if( m_multi == null ) {
      return;
    }
    // The webview field is a message key, and the text it looks up is passed to the popup as its
    // link; the popup closes through PopupClose.
    string link_url = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>
      .Instance.GetMessage( BCR_ParamMessageManager.Sheet.Battle, m_multi.webview );
    BCR_PopupManager.Instance.OpenWindow5007( link_url, PopupClose );
  }

  private void PopupClose()
  {
    BCR_PopupManager.Instance.Close();
  }
  #endregion

}
