/*
 * Shows a full-screen pane made of child pieces and shatters it on demand. Awake gives every child
 * a mesh modifier, which Show later uses to crop each piece's texture to the camera view. Break
 * lets the child rigidbodies move, Update then pushes them with timed explosions, and FixedUpdate
 * adds a constant downward pull each physics step.
 */
using UnityEngine;



/// <summary>
/// 破れる画面を制御するやつ
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_BreakScreen")]
public class BCR_TPS_BreakScreen : MonoBehaviour {

  [SerializeField] private Camera   m_camera;              // とりあえずここに持ってる
  private bool                   m_isBreak;              // 割れた？
  private float                   m_explosionWaitTimer;   // ガラスが吹き飛ぶまでの時間
  private int                      m_explosionCnt;         // 何回吹き飛んだ？
  /// <summary>
  /// One explosion per entry, fired in order, so the count of entries sets how many blasts happen
  /// after Break.
  /// </summary>
  [SerializeField] private float[]m_explosionRadiusTable = {1000f, 3000f, 8000f};



  /// <summary>
  /// 表示
  /// </summary>
  public void Show() {

    gameObject.SetActive(true);
    m_isBreak = false;

    //---------------------------------------------------------------------------------------------
    // テクスチャのUV設定
    Vector2  uvScale,uvOffset;

    // For example, orthographicSize 750 with aspect 1 gives a scale of 0.8 on both axes.
    uvScale.x = 600f / (m_camera.orthographicSize * m_camera.aspect);
    uvScale.y = 600f / m_camera.orthographicSize;

    // Centers the scaled region: a scale of 0.8 gives an offset of 0.1, cropping equally from both
    // sides.
    uvOffset.x = (1f - uvScale.x) / 2f;
    uvOffset.y = (1f - uvScale.y) / 2f;

    foreach( Transform t in transform ) {
      if( t.renderer == null ) continue;

      OBMEREX_MeshModifier mm = t.gameObject.GetComponent<OBMEREX_MeshModifier>();
      if( mm != null ) mm.SetUVOffsetScale(uvOffset, uvScale);
    }
  }



  /// <summary>
  /// 破る
  /// </summary>
  public void Break() {

    m_isBreak = true;
    m_explosionWaitTimer = 0f;
    // Resetting the timer to zero makes the first explosion fire on the very next Update.
    m_explosionCnt = 0;

    foreach( Transform t in transform ) {
      if( t.rigidbody == null ) continue;

      t.rigidbody.isKinematic = false;
    }
  }



  /// <summary>
  /// Runs before Show, so every child already has the modifier that Show looks up.
  /// </summary>
  void Awake() {

    foreach( Transform t in transform ) {
      t.gameObject.AddComponent<OBMEREX_MeshModifier>();
    }
  }



  void Start() {

    gameObject.SetActive(false);
  }



  /// <summary>
  /// 吹き飛ばしたりだとかね
  /// </summary>
  void Update() {
    if( !m_isBreak ) return;

    if( m_explosionCnt < m_explosionRadiusTable.Length ) {
      if( m_explosionWaitTimer <= 0f ) {
        var  pos = transform.position;
        var  radius = m_explosionRadiusTable[m_explosionCnt];

        foreach( Transform t in transform ) {
          if( t.rigidbody == null ) continue;

          t.rigidbody.AddExplosionForce(5000f, pos - Vector3.forward * 100f, radius, 0f, ForceMode.Acceleration );
        }
        m_explosionCnt++;
        // Later blasts come 0.2 seconds apart, counted with real rather than scaled delta time.
        m_explosionWaitTimer = 0.2f;
      }
      m_explosionWaitTimer -= BCR_TPS_Time.GetRealDeltaTime();
    }
  }



  void FixedUpdate() {

    foreach( Transform t in transform ) {
      if( t.rigidbody == null ) continue;

      // Also runs before Break, but kinematic bodies ignore added forces, so pieces only fall once
      // released.
      t.rigidbody.AddForce( new Vector3(0f,-9408f*Time.deltaTime,0f), ForceMode.Acceleration);  // 30FPS参照
    }
  }
}
