using UnityEngine;

public class BCR_TPS_UITelop : MonoBehaviour
{
  /// <summary>
  /// テロップウィンドウのラベル.
  /// </summary>
  [SerializeField]
  private UILabel m_label;
  
  /// <summary>
  /// テロップウィンドウのレイキャスト判定用.
  /// </summary>
  [SerializeField]
  private Collider m_collider;

  /// <summary>
  /// アニメ用.
  /// </summary>
  [SerializeField]
  private Animation m_animation;

  /// <summary>
  /// 開封用アニメ名.
  /// </summary>
  [SerializeField]
  private string m_animName_in = string.Empty;

  /// <summary>
  /// 閉封用アニメ名.
  /// </summary>
  [SerializeField]
  private string m_animName_out = string.Empty;
  
  /// <summary>
  /// 開封中かどうか.
  /// </summary>
  private bool m_active;
  
  /// <summary>
  /// スキップフラグ.
  /// </summary>
  private bool m_skip;

    
  /// <summary>
  /// 開封.
  /// </summary>
  public void Open( string a_textKey )
  {
    //よびだしたら、かならずあける.
    this.gameObject.SetActive( true );

    // Open always plays the open animation from the start, even if a close animation is running.
    m_animation.Play( m_animName_in );
    m_label.text = BCR_ParamMessageManager.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Subtitles, a_textKey );

    m_active = true;

    // The skip flag is cleared on every Open, so a skip of an earlier subtitle does not carry
    // over.
    m_skip = false;
  }

  /// <summary>
  /// 閉封.
  /// </summary>
  public void Close()
  {
    // A second Close is ignored, so the close animation is not restarted.
    if ( !m_active ){
      return;
    }

    m_animation.Play( m_animName_out );

    m_active = false;
  }

  /// <summary>
  /// レイキャスト.
  /// </summary>
  /// <param name="a_ray"></param>
  /// <returns></returns>
  public bool Raycast( Ray a_ray )
  {
    RaycastHit hit;
    return m_collider.Raycast( a_ray, out hit, float.MaxValue );
  }

  /// <summary>
  /// スキップ通知.
  /// </summary>
  public void OnSkip()
  {
    m_skip = true;
  }

  /// <summary>
  /// スキップされたかどうか.
  /// </summary>
  /// <returns></returns>
  public bool IsSkip()
  {
    return m_skip;
  }
  
  
  // Use this for initialization
  void Start()
  {

  }
  
  // Update is called once per frame
  void Update()
  {
    // The object is deactivated only after the close animation ends, so the window fades out
    // before it disappears.
    if ( m_active || m_animation.isPlaying ){
      return;
    }
    this.gameObject.SetActive( false );
  }
}
