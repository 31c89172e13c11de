/*
 * Bullet mark object meant to be reused. Awake builds one randomly chosen mark and an optional
 * particle effect as children, then Start hides it. Each Mark call moves, aims and shows it,
 * enables or hides the mark and restarts the particles. Update hides it again once its lifetime
 * runs out, if auto-deactivation is on.
 */
using UnityEngine;

/// <summary>
/// 弾痕
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_BulletMark")]
public class BCR_TPS_BulletMark : MonoBehaviour {

  public GameObject[]       m_markAssetArray;       // 痕のアセット
  public ParticleSystem    m_particleAsset;        // パーティクルのアセット
  public bool               m_isAutoDeactivate;     // 自動で消してくれる？
  public float             m_lifeTime;             // 自動で消される場合の寿命
  private GameObject      m_mark;                 // 痕
  private ParticleSystem  m_particle;             // パーティクル
  private float        m_remainLifeTime;       // 残りの寿命



  void Awake() {

    if( m_markAssetArray.Length > 0 ) {
      // The integer Range excludes its upper bound, so any index into the array can be picked.
      int  index = UnityEngine.Random.Range(0, m_markAssetArray.Length );
      m_mark = Instantiate(m_markAssetArray[index]) as GameObject;
      m_mark.transform.SetParentKeepLocalTransform(transform);      // トランスフォーム親子付け
    }

    if( m_particleAsset != null ) {
      m_particle = (Instantiate(m_particleAsset.gameObject) as GameObject).GetComponent<ParticleSystem>();
      m_particle.transform.SetParentKeepLocalTransform(transform);  // トランスフォーム親子付け
    }
  }



  void Start() {

    gameObject.SetActive(false);
  }



  void Update() {
    if( m_isAutoDeactivate ) {
      // Uses the game's delta time, not the real one, so the lifetime is measured in game time.
      m_remainLifeTime -= BCR_TPS_Time.GetDeltaTime();
      if( m_remainLifeTime <= 0f ) {
        gameObject.SetActive(false);
      }
    }
  }



  /// <summary>
  /// 付くー
  /// </summary>
  public void Mark( Vector3 a_position, Vector3 a_direction, bool a_markEnabled ) {

    // 表示
    m_remainLifeTime = m_lifeTime;
    gameObject.SetActive(true);

    // 回転
    transform.position = a_position;
    // Points the object's forward axis along the hit direction.
    transform.rotation = Quaternion.LookRotation( a_direction );

    if( m_mark != null ) m_mark.SetActive(a_markEnabled);

    if( m_particle != null ) {
      // Clear and a tiny Simulate reset the effect, so a reused mark starts from an empty particle
      // state.
      m_particle.Clear();
      m_particle.Simulate(0.005f);
      m_particle.Play();
    }
  }
}
