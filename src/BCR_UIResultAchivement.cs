/*
 * Plays the achievement result sequence as a state machine polled by Update. It runs the slider
 * fade, then for each star an icon absorb animation followed by one gauge step, then the
 * achievement reward, then a mini popup, and ends in Complete. The Begin methods start animations
 * on the gauge, icon and reward components. Their end is detected by polling each component's
 * playing flags, except the icon animation, which signals through a callback. The reward's
 * collider is disabled at Start and enabled only when the sequence finishes or is skipped.
 */
using UnityEngine;

/// <summary>
///   アチーブメントの達成済みの表示
/// </summary>
public class BCR_UIResultAchivement : MonoBehaviour
{
  #region var

  [SerializeField]
  private BCR_UIAchivementIconGuage m_iconGauge;

  [SerializeField]
  private BCR_UIAchivementIconAnimation m_iconAnim = null;

  [SerializeField]
  private BCR_UIResultReward m_reward = null;

  private bool m_skip = false;

  private enum State
  {
    Ready,             // 何もしていない
    SliderFadeAnim,    // フェードインアウト
    IconAnim,          // 指定されたアイコンの個数動く
    GaugeAnim,         // ゲージ動く
    AchiveReward,      // アチーブメント完了演出
    PopupAnim,         // ミニウィンドウ
    Complete
  }

  /// <summary>
  /// Stars still to play; the count drops once per gauge step.
  /// </summary>
  private int m_star = 0;

  private State m_state = State.Ready;

  #endregion

  #region property
  #endregion

  #region function

  /// <summary>
  /// 終了したかを取得
  /// </summary>
  public bool IsComplete()
  {
    return m_state == State.Complete;
  }

  #endregion

  #region Unity

  private void Start()
  {
    m_reward.SetCollider( false );
  }


  private void Update()
  {

    switch( m_state ) {
    case State.SliderFadeAnim:
      UpdateSliderFadeAnim();
      break;
    case State.IconAnim:
      UpdateIconAnim();
      break;
    case State.GaugeAnim:
      UpdateGaugeAnim();
      break;
    case State.PopupAnim:
      UpdateMiniWindow();
      break;
    case State.AchiveReward:
      UpdateAchiveReward();
      break;
    }
  }

  #endregion

  #region function
  /// <summary>
  /// 終わり
  /// </summary>
  public void End()
  {
    // Forces Complete, which stops Update from advancing any phase.
    m_state = State.Complete;
  }

  /// <summary>
  /// 再生
  /// </summary>
  public void Play( bool _skip, int _star )
  {
    m_skip = _skip;
    m_star = _star;

    if( m_skip ) {
      Skip( _star );
      m_state = State.Complete;
    } else {

      m_iconGauge.Play( m_star );
      m_state = State.SliderFadeAnim;
    }
  }

  /// <summary>
  /// スキップ
  /// </summary>
  public void Skip( int _star )
  {
    // Jumps every part to its final state at once and makes the reward clickable.
    m_iconGauge.Skip( _star );
    m_iconAnim.Skip( _star, true );
    m_reward.SkipAchiveReward();
    m_reward.SetCollider( true );
    m_state = State.Complete;
  }

  public void SetCollider( bool _enabled )
  {
    m_reward.SetCollider( _enabled );
  }

  /// <summary>
  /// スライダーフェードアニメーション更新
  /// </summary>
  private void UpdateSliderFadeAnim()
  {
    if( !m_iconGauge.IsPlayingIconGaugeFadeAnim() ) {
      EndSliderFadeAnim();
    }
  }

  /// <summary>
  /// スライダーフェードアニメーション終了
  /// </summary>
  private void EndSliderFadeAnim()
  {
    BeginIconAnim();
  }


  /// <summary>
  /// アイコンアニメーション開始
  /// </summary>
  private void BeginIconAnim()
  {
    // The guard stops a second start while the icon animation is already running. Progress to the
    // gauge comes only from the EndIconAnim callback, since UpdateIconAnim does nothing.
    if( m_state == State.IconAnim ) {
      return;
    }
    m_state = State.IconAnim;

    m_iconAnim.PlayAbsorbAnim( EndIconAnim );
  }

  /// <summary>
  /// アイコンアニメーション更新
  /// </summary>
  private void UpdateIconAnim()
  {
    // なし
  }


  /// <summary>
  /// アイコンアニメーション終了
  /// </summary>
  private void EndIconAnim()
  {
    BeginGaugeAnim();
  }

  /// <summary>
  /// ゲージ更新
  /// </summary>
  private void BeginGaugeAnim()
  {
    if( m_state == State.GaugeAnim ) {
      return;
    }
    m_state = State.GaugeAnim;

    // The count drops before the check. With 2 stars, the gauge plays one step with m_star at 1,
    // loops through ReSetup and the icon animation, plays again at 0, then moves on. With 0 stars,
    // m_star becomes -1 and no gauge step plays.
    --m_star;
    if( m_star >= 0 ) {
      m_iconGauge.PlayIconGaugeAnim( 1 );
    } else {
      EndGaugeAnim();
    }
  }

  /// <summary>
  /// ゲージ更新
  /// </summary>
  private void UpdateGaugeAnim()
  {
    // The step ends only when both the gauge fill and any goal-get animation have stopped.
    if( !m_iconGauge.IsPlayingIconGaugeAnim()
      && !m_iconGauge.IsPlayingAchiveGoalGetAnim() ) {
      EndGaugeAnim();
    }
  }

  /// <summary>
  /// ゲージ更新終了
  /// </summary>
  private void EndGaugeAnim()
  {
    if( m_star > 0 ) {
      m_iconGauge.ReSetup();
      BeginIconAnim();
    } else {
      BeginAchiveReward();
    }
  }

  /// <summary>
  /// アチーブメント演出開始
  /// </summary>
  private void BeginAchiveReward()
  {
    if( m_state == State.AchiveReward ) {
      return;
    }
    m_state = State.AchiveReward;

    //アチーブメントの演出を行う
    bool isGoal = m_reward.PlayAchiveReward( m_iconGauge.GetPlayGoals() );
    if( isGoal ) {
    } else {
      EndAchiveReward();
    }
  }

  /// <summary>
  /// アチーブメント結果演出待ち
  /// </summary>
  private void UpdateAchiveReward()
  {
    if( m_reward.IsCompleteAchiveReward() ) {
      EndAchiveReward();
    }
  }

  /// <summary>
  /// アチーブメントの表示演出
  /// </summary>
  private void EndAchiveReward()
  {
    BeginMiniWindouw();
  }

  /// <summary>
  /// ミニウィンドウ開始
  /// </summary>
  private void BeginMiniWindouw()
  {
    // The mini window plays on the icon gauge, and Update then waits for it to stop.
    m_state = State.PopupAnim;
    m_iconGauge.PlayPopupAnimation();
  }

  /// <summary>
  /// ミニウィンドウ更新
  /// </summary>
  private void UpdateMiniWindow()
  {
    if( !m_iconGauge.IsPlayingPopupAnimation() ) {
      EndMiniWindow();
    }
  }

  /// <summary>
  /// ミニウィンドウ終了
  /// </summary>
  private void EndMiniWindow()
  {
    m_reward.SetCollider( true );
    m_state = State.Complete;
  }
  #endregion
}
