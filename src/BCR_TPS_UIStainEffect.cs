/*
 * Spawns pooled stain animations at random points in a border frame around the UI camera's view.
 * Awake fills the pool, then splits the band between an outer margin and an inner edge into top,
 * bottom, left and right strips, each with its area. Popup draws a random number within the total
 * area, walks the strips to find the one it falls into, and turns the remainder into a point
 * inside that strip. It then plays a pooled instance there with a random roll. Clear stops and
 * hides the active instances.
 */
using UnityEngine;

public class BCR_TPS_UIStainEffect : MonoBehaviour
{
  /// <summary>
  /// 生成プレハブ.
  /// </summary>
  [SerializeField]
  private GameObject m_prefab;

  /// <summary>
  /// 数.
  /// </summary>
  [SerializeField]
  private int m_capacity = 8;

  /// <summary>
  /// 汚れ最小間隔.
  /// </summary>
  [SerializeField]
  private int m_popupMargin = 8;

  /// <summary>
  /// 汚れ範囲の幅.
  /// </summary>
  [SerializeField]
  private int m_popupRange = 24;


  /// <summary>
  /// Strip areas weight the random choice, so larger strips receive proportionally more stains.
  /// </summary>
  private PopupRange[] m_popupRangeTable;
  private int m_popupRangeTotalSize;

  private class PopupRange
  {
    public Rect rect;
    public int size;
  }

  /// <summary>
  /// オブジェクトプール.
  /// </summary>
  private BCR_TPS_ObjectPool<Animation> m_pool;

  void Awake()
  {
    m_pool = new BCR_TPS_ObjectPool<Animation>();
    m_pool.Create( m_prefab, m_capacity, false );
    m_pool.SetParent( this.GetComponent<Transform>() );

    //汚れ範囲登録.
    Rect rect = BCR_TPS_Camera.GetUICamera().pixelRect;
    // Centres the pixel rect on the origin. For example, 1280x720 becomes xMin -640, yMax 360.
    rect.position -= ( rect.size * 0.5f );
    // Outer bounds are inset by the margin, and the i* bounds further by the range. With margin 8
    // and range 24 on 1280x720: l = -632, il = -608, t = 352, it = 328.
    float l = rect.xMin + (float)m_popupMargin;
    float t = rect.yMax - (float)m_popupMargin;
    float r = rect.xMax - (float)m_popupMargin;
    float b = rect.yMin + (float)m_popupMargin;
    float il = l + (float)m_popupRange;
    float it = t - (float)m_popupRange;
    float ir = r - (float)m_popupRange;
    float ib = b + (float)m_popupRange;
    
    // Top and bottom strips span the full width, while left and right fill only the gap between
    // them, so corners are counted once. In the example the top strip is 1264x24 = 30336.
    Rect rect_t = new Rect( l, it, r - l, t - it );
    Rect rect_d = new Rect( l, b, r - l, ib - b );
    Rect rect_l = new Rect( l, ib, il - l, it - ib );
    Rect rect_r = new Rect( ir, ib, r - ir, it - ib );
    m_popupRangeTable = new PopupRange[] {
      new PopupRange{ rect = rect_t, size = (int)(rect_t.width*rect_t.height) },
      new PopupRange{ rect = rect_d, size = (int)(rect_d.width*rect_d.height) },
      new PopupRange{ rect = rect_l, size = (int)(rect_l.width*rect_l.height) },
      new PopupRange{ rect = rect_r, size = (int)(rect_r.width*rect_r.height) },
    };
    m_popupRangeTotalSize = 0;
    for ( int i = 0; i < m_popupRangeTable.Length; ++i ){
      m_popupRangeTotalSize += m_popupRangeTable[ i ].size;
    }
  }


  void Start()
  {
  
  }


  /// <summary>
  /// 更新.
  /// </summary>
  void Update()
  {
    
  }

  /// <summary>
  /// インスタンスの生成.
  /// </summary>
  public void Popup()
  {
    int pos = (int)( UnityEngine.Random.value * m_popupRangeTotalSize );
    for( int i = 0; i < m_popupRangeTable.Length; ++i ){
      // Subtracting strip areas until pos fits, with equality staying in the current strip,
      // selects a strip by area.
      if( pos > m_popupRangeTable[ i ].size ){
        pos -= m_popupRangeTable[ i ].size;
      } else {
        Rect rect = m_popupRangeTable[ i ].rect;
        // pos modulo width gives the x offset and pos divided by width the y offset. In a
        // 1264-wide strip, pos 2000 gives x = xMin + 736 and y ≈ yMin + 1.58.
        float x = rect.xMin + (float)( pos % rect.width );
        float y = rect.yMin + (float)( pos / rect.width );
        
        Animation inst = m_pool.PopComponent();
        inst.transform.localPosition = new Vector3( x, y, 0 );
        // Random roll around the view axis.
        inst.transform.localRotation = Quaternion.AngleAxis( 360.0f * UnityEngine.Random.value, Vector3.back );
        inst.gameObject.SetActive( true );
        // Rewind before Play restarts a reused instance from its first frame.
        inst.Rewind();
        inst.Play();
        break;
      }
    }
  }

  public void Clear()
  {
    // Every pool slot is checked, and only active instances are stopped and hidden.
    for ( int i = 0; i < m_pool.Count; ++i ){
      Animation anim = m_pool.GetComponent( i );
      if ( anim.gameObject.activeInHierarchy ){
        anim.Stop();
        anim.gameObject.SetActive( false );
      }
    }
  }
}
