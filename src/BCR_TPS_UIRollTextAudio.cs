using UnityEngine;

/// <summary>
/// ロールテキストに合わせて音を鳴らすスクリプト.
/// ステータス表示のキラキラサウンドとかに使う.
/// </summary>
/// <remarks>
/// タイムスケール == 0 どころか、制御された時間内で鳴らしてはいけない音らしいので、時間スケールは敢えて見ないように.
/// つまりリアルタイムで鳴らしたいのはステータス画面を閉じる際にタイムスケールを再開するタイミングだけで、
/// キラキラサウンドの制御は、ステータス表示の終了に合わせて Stop() してもらうようにゲーム側に任せることにする.
/// </remarks>
[AddComponentMenu("BCR/TPS/TPS_UIRollTextAudio")]
public class BCR_TPS_UIRollTextAudio : MonoBehaviour
{
  /// <summary>
  /// 鳴らす音.
  /// </summary>
  private OBMEREX_AudioObject m_audioObject;

  /// <summary>
  /// 音id.
  /// </summary>
  public string m_audioId = string.Empty;

  /// <summary>
  /// 監視対象.
  /// </summary>
  public BCR_TPS_UIRollText[] m_roolTextArray = new BCR_TPS_UIRollText[0];
  
  /// <summary>
  /// オブジェクト解放時にキラキラサウンドを停止する.
  /// </summary>
  void OnDisable()
  {
    // Disabling the object always stops the sound, so a hidden status screen never leaves the
    // sound playing.
    StopAudio();
  }
  
  /// <summary>
  /// 更新.
  /// </summary>
  void Update()
  {
    if( IsRolling() ){
      if( m_audioObject == null ){
        // The sound is started only once per rolling period; it is kept until no roll text is
        // rolling any more.
        m_audioObject = BCR_TPS_Audio.Instance.Play( m_audioId );
      }
    } else {
      StopAudio();
    }

    if( m_audioObject != null ){
      AudioObject ao = m_audioObject.GetAudioObject();

      //タイムスケールが止まってるか否かで、pause/play を切り替える.
      if( Time.timeScale > 0.0f ){
        // Pause and resume follow Time.timeScale, but whether the sound plays at all follows only
        // the rolling state.
        if( ao.IsPaused( true ) ){
          ao.Play( 0.0f );
        }
      } else {
        if( !ao.IsPaused( true ) ){
          ao.Pause();
        }
      }
    }
  }

  /// <summary>
  /// 何れかのロールテキストが動作中かどうか.
  /// </summary>
  /// <returns></returns>
  bool IsRolling()
  {
    // An empty array means nothing is rolling, so no sound is played.
    for( int i = 0; i < m_roolTextArray.Length; ++i ){
      if( m_roolTextArray[ i ].IsRolling() ){
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// 音を止める.
  /// </summary>
  void StopAudio()
  {
    if( m_audioObject != null ){
      m_audioObject.Stop( 0.0f );
      m_audioObject = null;
    }
  }
}
