using UnityEngine;

/// <summary>
/// TPS 環境情報.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_Environment")]
public class BCR_TPS_Environment : MonoBehaviour
{
    
    /**
     * @defgroup Setup セットアップ
     * @{
     */
    /// <summary>
    /// 環境光.
    /// </summary>
    [SerializeField]
    Color m_ambientLight = Color.black;
    
    /// <summary>
    /// フォグを使用するか.
    /// </summary>
    [SerializeField]
    bool m_fog = false;
    /// <summary>
    /// 面積がブレンドするとき、フォグがどのくらいの割合で色を付けるか.
    /// </summary>
    [SerializeField]
    float m_fogDensity = 0f;
    /// <summary>
    /// 終了距離.
    /// </summary>
    [SerializeField]
    float m_fogEndDistance = 0f;
    /// <summary>
    /// 開始距離.
    /// </summary>
    [SerializeField]
    float m_fogStartDistance = 0f;

    /// <summary>
    /// 光芒の明るさ.
    /// </summary>
    [SerializeField]
    float m_flareStrength = 1f;
    /// <summary>
    /// 光芒の減衰度合い.
    /// </summary>
    [SerializeField]
    float m_flareFadeSpeed = 3f;

    /// <summary>
    /// シーンの「カメラ」
    /// </summary>
    [SerializeField]
    Camera      m_camera = null;

    /// <summary>
    /// シーンのメインライト用ライトのリスト.
    /// </summary>
    [SerializeField]
    Light[]     m_lightList = null;

    /// <summary>
    /// フォグの色.
    /// </summary>
    [SerializeField]
    Color m_fogColor = Color.black;

    /// <summary>
    /// フォグの計算方法.
    /// </summary>
    [SerializeField]
    FogMode m_fogMode = FogMode.Linear;

    /// <summary>
    /// ライトマップカラースペース.
    /// </summary>
    [SerializeField]
    ColorSpace m_lightmapBakedColorSpace = ColorSpace.Linear;

    /// <summary>
    /// シーンで指定した、ライトマップのタイプ.
    /// 本来は Unity 側で Scene 毎にこの情報を保存していると思うのですが、
    /// キチンと保存されないので再度セットします.
    /// </summary>
    [SerializeField]
    LightmapsMode m_lightmapsMode = LightmapsMode.NonDirectional;

    /// <summary>
    /// ライトプローブ.
    /// </summary>
    [SerializeField]
    LightProbes m_lightProbes = null;
    /// @} 
    /**
     * @defgroup ManagedData 弾痕管理
     * @{
     */
    /// <summary>
    /// 弾痕プレハブ.
    /// </summary>
    [SerializeField]
    BCR_TPS_BulletMarkManager   m_bulletMarkPrefab = null;
    /// <summary>
    /// 弾痕.
    /// </summary>
    BCR_TPS_BulletMarkManager   m_bulletMarkManager;

    #region GETTER/SETTER

    /// <summary>
    /// 使用するカメラをゲットする.
    /// </summary>
    /// <returns>The camera.</returns>
    public Camera GetCamera()
    {
        return m_camera; 
    }

    /// <summary>
    /// 管理しているライトリストをゲットする.
    /// </summary>
    /// <returns>ライトリスト.</returns>
    public Light[] GetLightList()
    { 
        // Returns the serialized array itself, so a caller that edits it changes this component's
        // list.
        return m_lightList; 
    }

    /// <summary>
    /// 弾痕管理者をゲットする.
    /// </summary>
    /// <returns>弾痕管理者.</returns>
    public BCR_TPS_BulletMarkManager GetBulletMarkManager()
    { 
        return m_bulletMarkManager; 
    }
    #endregion // GETSET

    #region STANDARD_EVENT
    /// <summary>
    /// Awake.
    /// </summary>
    void Awake()
    { 
        if (m_bulletMarkPrefab != null)
        {
            // Instantiate returns UnityEngine.Object, so the cast is needed before GetComponent;
            // without a prefab no manager is created and GetBulletMarkManager returns null.
            GameObject go = Instantiate(m_bulletMarkPrefab.gameObject) as GameObject;
            // The manager is taken from the spawned copy, never from the prefab asset, so marks
            // belong to this scene instance.
            m_bulletMarkManager = go.GetComponent<BCR_TPS_BulletMarkManager>();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Registration happens in Start rather than Awake, after every Awake in the scene has run,
        // including the one that creates the bullet-mark manager.
        BCR_TPS_Manager tpsMgr = BCR_TPS_Manager.Instance;
        if (tpsMgr != null)
        {
            //  規定のカメラを無効化して
            //      戦闘用のカメラを有効に.
            if (m_camera != null)
            {
                // The scene camera is switched off only when a battle manager exists; with no
                // manager the scene keeps its own camera and nothing is registered.
                m_camera.gameObject.SetActive(false);
            }
            // Registration runs even when m_camera is null, so code that reads GetCamera must
            // handle null.
            tpsMgr.EntryEnviroment(this);
        }
    }
	
    // Update is called once per frame
    void Update()
    {
    }
    #endregion // STANDARD_EVENT
    
    #region PUBLIC_FUNCTIONS

    /// <summary>
    /// シーンのカメラ設定を適用する.
    /// </summary>
    public void ApplySceneSettings()
    {
        if ( m_camera != null ) {
            // Parameters are copied from the scene camera even while it is inactive; with no
            // camera assigned the call is skipped and nothing changes.
            BCR_TPS_Camera.ApplySceneCameraParameter(m_camera);
        }
    }
    #endregion // PUBLIC_FUNCTIONS
}
