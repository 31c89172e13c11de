using UnityEngine;

public class BCR_TPS_UIUserStatus : MonoBehaviour
{
  /// <summary>
  /// BCR_TPS_UserStatusAnimation.
  /// </summary>
  [SerializeField]
  private BCR_TPS_Animation m_animation;

  /// <summary>
  /// このページでのmoney表示、を掌握してもらってます.
  /// </summary>
  [SerializeField]
  private UILabel m_cashLabel;

  /// <summary>
  /// このページでのroden表示、を掌握してもらってます.
  /// </summary>
  [SerializeField]
  private UILabel m_goldLabel;

  /// <summary>
  /// 開封中かどうか.
  /// </summary>
  private bool m_opend;

  /// <summary>
  /// お金.
  /// </summary>
  private int m_cash;

  /// <summary>
  /// ゴールド.
  /// </summary>
  private int m_gold;
    /// <summary>
    /// 開封.
    /// </summary>
    public void Open()
  {
    //よびだしたら、かならずあける.
    m_opend = true;
    this.gameObject.SetActive( true );
    
    // The labels are redrawn without the cache on Open, because the cached values may be stale
    // from earlier.
    UpdateStatus( false );
    m_animation.Play();

  }

  /// <summary>
  /// 閉じる.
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

  // Update is called once per frame
  void Update()
  {
    if ( m_opend ) {
      //ステータス表示.
      UpdateStatus( true );

    } else if ( this.gameObject.activeSelf ) {
      // Close only clears the flag; Update hides the object on the next frame.
      this.gameObject.SetActive( false );
    }
  }

  /// <summary>
  /// ステータス表示.
  /// </summary>
  void UpdateStatus( bool a_cacheEnabled )
  {
    BCR_UserData_Status status = BCR_UserData.Instance.Status();

    int gold = status.GetGold();
    // The label text is only rebuilt when the value has changed, to avoid redrawing the label
    // every frame.
    if ( m_gold != gold|| !a_cacheEnabled ) {
      m_gold = gold;
      m_goldLabel.text = m_gold.ToStringBCR();
    }
    
    int cash = BCR_UserData.Instance.GetCash();
    if ( m_cash != cash || !a_cacheEnabled ) {
      m_cash = cash;
      m_cashLabel.text = m_cash.ToStringBCR();
    }
  }
}
