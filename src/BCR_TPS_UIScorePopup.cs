/*
 * Shows the kill bonuses in a bit mask one after another, as icons at a screen point that follows
 * a world-space anchor. Popup stores the mask, the anchor and the callback, then activates the
 * object. Update runs on real time: each time the current slot expires, NextKillBonusPopup moves
 * to the next set bit in KillBonusPopupOrder, or Stop deactivates the object when no set bit is
 * left. LateUpdate moves the popup to the anchor each frame. Cancel ends the sequence early and
 * hands back the bits not yet shown.
 */
using UnityEngine;

/// <summary>
/// スコア加算ポップ用UI.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_UIScorePopup")]
public class BCR_TPS_UIScorePopup : MonoBehaviour
{
  /// <summary>
  /// 表示するアイコンのプレハブ.
  /// </summary>
  [SerializeField]
  private BCR_TPS_UIBonusIcon m_iconPrefab;

  /// <summary>
  /// コールバックの型.
  /// </summary>
  public delegate BCR_TPS_UIBonusScore PopupCallback( BCR_TPS_KillBonus a_killBonus );

  /// <summary>
  /// アイコンの表示時間.
  /// </summary>
  [SerializeField]
  private float m_iconDisplayDuration = 1.0f;

  /// <summary>
  /// スコアポップ表示の表示時間.
  /// </summary>
  [SerializeField]
  private float m_bonusScoreStayDuration = 0.5f;

  /// <summary>
  /// トランスフォーム.
  /// </summary>
  private Transform m_transform;

  /// <summary>
  /// アイコン表示用.
  /// </summary>
  private BCR_TPS_UIBonusIcon m_killBonusDipslay;

  /// <summary>
  /// ポップアップ先の Transform.
  /// </summary>
  private Transform m_popupTransform;

  /// <summary>
  /// ポップアップ先の座標.
  /// </summary>
  private Vector3 m_popupPosition;

  /// <summary>
  /// キルボーナスフラグ.
  /// </summary>
  private int m_killBonus;

  /// <summary>
  /// キルボーナスポップ表示カウンタ.
  /// </summary>
  private int m_killBonusPopupCount;

  /// <summary>
  /// 次回の表示時間.
  /// </summary>
  private float m_nextDisplayTime;

  /// <summary>
  /// コールバック.
  /// </summary>
  private PopupCallback m_popupCallback;

  /// <summary>
  /// スコアポップ表示用.
  /// </summary>
  private BCR_TPS_UIBonusScore m_bonusScoreDisplay;

  /// <summary>
  /// アイコン情報.
  /// </summary>
  private class KillBonusPopupInfo
  {
    /// <summary>
    /// The integer value of this enum is the bit index tested in m_killBonus, and entries are
    /// scanned in table order.
    /// </summary>
    public BCR_TPS_KillBonus killBonus;
    /// <summary>
    /// Icon appearance passed to SetBonusType when this entry's bit is set.
    /// </summary>
    public BCR_TPS_UIBonusIcon.BonusType disp;
  }

  /// <summary>
  /// アイコン情報.
  /// </summary>
  private static readonly KillBonusPopupInfo[] KillBonusPopupOrder = new KillBonusPopupInfo[] {
    new KillBonusPopupInfo(),
    new KillBonusPopupInfo{
      killBonus = BCR_TPS_KillBonus.Explosion,
      disp = BCR_TPS_UIBonusIcon.BonusType.Explosion,
    },
    new KillBonusPopupInfo{
      killBonus = BCR_TPS_KillBonus.Headcase,
      disp = BCR_TPS_UIBonusIcon.BonusType.Headcase,
    },
    new KillBonusPopupInfo{
      killBonus = BCR_TPS_KillBonus.FallOff,
      disp = BCR_TPS_UIBonusIcon.BonusType.FallOff,
    },
    new KillBonusPopupInfo{
      killBonus = BCR_TPS_KillBonus.Dive,
      disp = BCR_TPS_UIBonusIcon.BonusType.Dive,
    },
    new KillBonusPopupInfo{
      killBonus = BCR_TPS_KillBonus.GrenadeKill,
      disp = BCR_TPS_UIBonusIcon.BonusType.GrenadeKill,
    },
    new KillBonusPopupInfo{
      killBonus = BCR_TPS_KillBonus.LongShot,
      disp = BCR_TPS_UIBonusIcon.BonusType.LongShot,
    },
    new KillBonusPopupInfo{
      killBonus = BCR_TPS_KillBonus.Stealth,
      disp = BCR_TPS_UIBonusIcon.BonusType.Stealth,
    },
    new KillBonusPopupInfo{
      killBonus = BCR_TPS_KillBonus.DangerOverhead,
      disp = BCR_TPS_UIBonusIcon.BonusType.DangerOverhead,
    },
    new KillBonusPopupInfo{
      killBonus = BCR_TPS_KillBonus.BreakShot,
      disp = BCR_TPS_UIBonusIcon.BonusType.BreakShot,
    },
  };

  /// <summary>
  /// 本バージョンで表示をするBonusフラグ.
  /// </summary>
  private static int AcceptedKillBonus = 1023;

  /// <summary>
  /// Bonusフラグが表示対象か.
  /// </summary>
  /// <param name="a_killbonus"></param>
  /// <returns></returns>
  public static bool IsAcceptedKillBonus( int a_killbonus )
  {
    // True when any bit of the argument falls within bits 0 to 9. For example 1<<3 = 8 gives 1023
    // & 8 = 8, so true, while 1<<10 = 1024 gives 0, so false.
    return ( AcceptedKillBonus & a_killbonus ) != 0;
  }

  // Use this for initialization
  void Awake()
  {
    // Cached for LateUpdate and for parenting score displays in NextKillBonusPopup.
    m_transform = this.GetComponent<Transform>();

    //アイコン作成.
    GameObject icon = Object.Instantiate( m_iconPrefab.gameObject ) as GameObject;
    // Only one icon instance is made, and it is reused for every bonus by changing its type.
    m_killBonusDipslay = icon.GetComponent<BCR_TPS_UIBonusIcon>();
    m_killBonusDipslay.transform.SetParentKeepLocalTransform( this.transform );
  }

  /// <summary>
  /// Icon slots and score application are timed with real time rather than scaled game time.
  /// </summary>
  void Update()
  {
    float time = BCR_TPS_Time.GetRealTime();

    // disp_time is what remains of the current slot and stay_time is how long it has been shown.
    // With duration 1.0, stay 0.5 and next at 10.0, time 9.4 gives stay_time 0.4, so nothing
    // happens yet. At 9.5 stay_time reaches 0.5, Apply runs, and the field is cleared so Apply
    // happens once per icon.
    float disp_time = m_nextDisplayTime - time;
    float stay_time = m_iconDisplayDuration - disp_time;
    if ( m_bonusScoreDisplay != null ){
      if ( stay_time >= m_bonusScoreStayDuration ){
        m_bonusScoreDisplay.Apply();
        m_bonusScoreDisplay = null;
      }
    }

    // When the slot expires, the next bonus is shown. If none remains, the popup stops and
    // deactivates.
    if ( time >= m_nextDisplayTime ){
      if( !NextKillBonusPopup() ){
        Stop();
      }
    }
  }

  /// <summary>
  /// Runs after the frame's Updates so the anchor's latest position is used. It relies on Popup
  /// having set m_popupTransform.
  /// </summary>
  void LateUpdate()
  {
    //UI座標系に移す.
    Vector3 pos = m_popupTransform.TransformPoint( m_popupPosition );
    pos = BCR_TPS_Camera.WorldToUIPoint( pos );

    //スコアと同じ親の Transform のローカル座標系に移す.
    pos = m_transform.parent.InverseTransformPoint( pos );
    // Depth is dropped so the popup stays flat on the parent's plane.
    pos.z = 0;
    m_transform.localPosition = pos;
  }
  
  /// <summary>
  /// 再生.
  /// </summary>
  public void Popup( int a_killBonus, Transform a_transform, Vector3 a_position, PopupCallback a_popupCallback )
  {
    m_popupTransform = a_transform;
    m_popupPosition = a_position;

    m_killBonus = a_killBonus;
    // Restarts the scan from the first table entry.
    m_killBonusPopupCount = 0;
    // A deadline of 0 makes the first Update, at any non-negative real time, treat the slot as
    // due, so the first icon appears immediately.
    m_nextDisplayTime = 0.0f;

    m_killBonusDipslay.gameObject.SetActive( true );
    m_popupCallback = a_popupCallback;

    // Activation is what starts Update and LateUpdate driving the sequence.
    this.gameObject.SetActive( true );
  }
  
  /// <summary>
  /// キャンセル処理.
  /// </summary>
  /// <returns></returns>
  public int Cancel()
  {
    // Collects only entries from the current counter onward. Bonuses already shown, including the
    // one on screen, have moved the counter past themselves. For example, with Explosion shown and
    // Stealth pending, only Stealth's bit is returned.
    int result = 0;
    while ( m_killBonusPopupCount < KillBonusPopupOrder.Length ){
      KillBonusPopupInfo info = KillBonusPopupOrder[ m_killBonusPopupCount ];
      ++m_killBonusPopupCount;
      
      int bit = 1 << (int)info.killBonus;
      if ( (m_killBonus & bit ) != 0 ){
        result |= bit;
      }
    }
    Stop();
    return result;
  }

  /// <summary>
  /// 停止.
  /// </summary>
  private void Stop()
  {
    // Clearing the mask and counter leaves nothing pending, and deactivation halts Update.
    m_killBonus = 0;
    m_killBonusPopupCount = 0;
    m_popupCallback = null;
    this.gameObject.SetActive( false );
  }
  
  /// <summary>
  /// 次のキルボーナスの表示.
  /// </summary>
  private bool NextKillBonusPopup()
  {
    // The next deadline is set before scanning, so each shown icon gets a full
    // m_iconDisplayDuration.
    m_nextDisplayTime = BCR_TPS_Time.GetRealTime() + m_iconDisplayDuration;
    
    // The counter advances before the bit test, so the next call resumes after the entry just
    // shown. Returning on the first match shows one bonus per call.
    while ( m_killBonusPopupCount < KillBonusPopupOrder.Length ){
      KillBonusPopupInfo info = KillBonusPopupOrder[ m_killBonusPopupCount ];
      ++m_killBonusPopupCount;
      
      // An enum value of 3, for example, tests mask 1 << 3 = 8.
      if ( ( m_killBonus & ( 1 << (int)info.killBonus ) ) != 0 ){
        m_killBonusDipslay.SetBonusType( info.disp );
        
        //コールバック.
        m_bonusScoreDisplay = m_popupCallback.Invoke( info.killBonus );
        
        // The callback may return null, in which case there is no score display and Update skips
        // the Apply step.
        if ( m_bonusScoreDisplay != null ){
          // The score display is placed 60 units above the icon in this popup's local space.
          m_bonusScoreDisplay.SetParent( m_transform, new Vector3( 0, 60, 0 ), true );
        }
        // A sound plays at the popup for every icon shown.
        BCR_TPS_Audio.Instance.Play( "sys_get02", m_transform );
        return true;
      }
    }

    // Reached when the table is exhausted, and Update then calls Stop.
    return false;
  }
}
