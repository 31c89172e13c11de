using UnityEngine;

/// <summary>
/// チュートリアルメッセージ枠クラス.
/// </summary>
public class BCR_TPS_UITipsWindow : MonoBehaviour
{
  /// <summary>
  /// テキスト表示用ラベル.
  /// </summary>
  [SerializeField]
  private OBMEREX_UILabel m_label;

  /// <summary>
  /// 開閉状態フラグ.
  /// </summary>
  bool m_opend;

  /// <summary>
  /// ウィンドウを開く.
  /// </summary>
  /// <param name="a_text"></param>
  public void Open( string a_text )
  {
    //visible を落としておいたパーツを起こす.
    m_opend = true;
    // The window has to be active for Update to run; Update then turns it off after Close.
    this.gameObject.SetActive( true );

    //テキストのセット
    m_label.text = a_text;
  }

  /// <summary>
  /// ウィンドウを閉じる.
  /// </summary>
  public void Close()
  {
    //画面から見えないようにする.
    m_opend = false;
  }

  // Use this for initialization
  void Start()
  {

  }

  /// <summary>
  /// 閉じ済みだったら非アクティブにする.
  /// </summary>
  void Update()
  {
    //閉じ済みだったら非アクティブにする.
    if ( !m_opend ) {
      // Close only clears the flag. The object is hidden on the next Update, so closing always
      // happens one frame later.
      this.gameObject.SetActive( false );
    }
  }
}
