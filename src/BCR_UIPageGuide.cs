/*
 * Moves a ball sprite across a background bar to show a page position. Start derives the travel
 * range from the sprite sizes once, and Update places the ball every frame from m_value.
 * SetMaxPoint must be called before SetPoint maps a 1-based page number into 0..1.
 */
using UnityEngine;

/// <summary>
///   ページガイド
/// </summary>
public class BCR_UIPageGuide : MonoBehaviour
{
  #region var

  [SerializeField]
  private UISprite m_background;

  [SerializeField]
  private UISprite m_ball;

  [Range( 0f ,30f )]
  public int m_triangleWidth;

  [Range( 0f ,1f )]
  public float m_value = 0.0f;

  private float m_halfWidth = 0f;
  private float m_max = 0f;

  private int m_maxPoint = 0;

  #endregion

  #region property


  /// <summary>
  /// 0..1
  /// </summary>
  public float value
  {
    get
    {
      return m_value;
    }
    set
    {
      m_value = value;
    }
  }

  #endregion

  #region Unity

  private void Start()
  {
    //座標の計算
    float backgroundHalfWidth = m_background.localSize.x * 0.5f;
    float ball_halfWidth = m_ball.localSize.x * 0.5f;

    // For example, a 200-wide background, a 20-wide ball and a triangle width of 10 give a half
    // travel of 100-10-10 = 80 and a full range of 160.
    m_halfWidth = backgroundHalfWidth - m_triangleWidth - ball_halfWidth;
    m_max = m_halfWidth * 2;
  }

  private void Update()
  {
    // Value 0 puts the ball at -m_halfWidth and value 1 at +m_halfWidth; with a half travel of 80,
    // value 0.5 gives 80-80 = 0, the centre.
    float move = m_value * m_max;
    move -= m_halfWidth;
    m_ball.transform.localPosition = new Vector3( move ,m_ball.transform.localPosition.y ,m_ball.transform.localPosition.z );
  }

  #endregion

  #region function

  /// <summary>
  /// 最大ポイントをセットする
  /// </summary>
  /// <param name="_maxPoint">最大ポイント</param>
  public void SetMaxPoint( int _maxPoint )
  {
    m_maxPoint = _maxPoint;
  }

  /// <summary>
  /// ポイントをセットする
  /// </summary>
  /// <param name="_point">ポイント</param>	
  public void SetPoint( int _point )
  {
    if( _point == 1 ) {
      m_value = 0f;
      return;
    }
    if( _point == m_maxPoint ) {
      m_value = 1f;
      return;
    }

    // Pages 1 to max are spread evenly; with max 5, page 3 gives 1/4*2 = 0.5.
    float pos = ( 1f / ( float )( m_maxPoint - 1 ) ) * ( float )( _point - 1 );
    m_value = pos;
  }

  #endregion
}
