/*
 * Drives a battle-start chapter banner. Setup writes the battle's subtitle from the Battle message
 * sheet, requests the battle's atlas sprite through the optional m_chapter image, and activates
 * the object. Callers can then poll IsPlayingAnimation, which stays true while either of the two
 * Animation components is playing.
 */
using UnityEngine;

/// <summary>
///   バトル開始演出
/// </summary>
public class BCR_UIOpenChapter : MonoBehaviour
{
  #region var

  [SerializeField]
  private Animation m_spriteAnim;

  [SerializeField]
  private Animation m_positionAnim;

  [SerializeField]
  private UISprite m_sprite;

  [SerializeField]
  private BCR_UIRequestImage m_chapter;

  [SerializeField]
  private OBMEREX_UILabel m_titleLabel;

  [SerializeField]
  private OBMEREX_UILabel m_subTitleLabel;

  private enum State
  {
    Ready,
    Anim,
    Complete,
  }

  #endregion

  #region function

  /// <summary>
  /// 演出中かを取得
  /// </summary>
  /// <returns>演出中か</returns>
  public bool IsPlayingAnimation()
  {
    return m_positionAnim.isPlaying || m_spriteAnim.isPlaying;
  }

  /// <summary>
  /// セットアップ
  /// </summary>
  public void Setup( BCR_List_BattleSingle _sb )
  {
    //テキスト設定
    m_subTitleLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Battle, _sb.name_key );

    //player=敵の背景絵
    if( m_chapter != null ) {
      m_chapter.Request( _sb.atlas, _sb.icon );
    }

    gameObject.SetActive( true );
  }
  #endregion
}
