/*
 * Hosts the shared scene services of the TPS battle: the camera controller, screen effects, audio
 * listener, clear demo and a pool of explosions. Awake builds the runtime objects (a root for
 * dynamic objects, the explosion pool, the effect manager instance and a point light for muzzle
 * flashes). Start then registers this component with BCR_TPS_Manager, and disables it if no
 * manager exists. Each frame the muzzle light fades out, and the radial blur is enabled only while
 * the camera filter is off. Other code reaches the serialized parts through the getters and the
 * thin wrapper methods.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_System")]
public class BCR_TPS_System : MonoBehaviour
{
	/// <summary>
	/// Seconds for the muzzle light to fade by one unit of intensity, so the full fade takes
	/// kMuzzleFlashLightIntensityDefault times this.
	/// </summary>
	private const float kMuzzleFlashLightIntensityDuration = 0.05f;

	private const float kMuzzleFlashLightIntensityDefault = 1.5f;

	/// <summary>
	/// Number of explosion objects the pool creates up front in Awake.
	/// </summary>
	private const int kExplosionNum = 8;

	[SerializeField]
	private BCR_TPS_PlayerCameraController m_playerCameraController;

	[SerializeField]
	private BCR_TPS_CameraFilter m_cameraFilter;

	[SerializeField]
	private BCR_TPS_ThrowingGuide m_throwingGuide;

	[SerializeField]
	private BCR_TPS_EffectManager m_effectManagerPrefab;

	[SerializeField]
	private BCR_TPS_BreakScreen m_breakScreen;

	[SerializeField]
	private BCR_TPS_AudioListener m_audioListener;

	[SerializeField]
	private BCR_TPS_RadialBlur m_radialBlur;

	[SerializeField]
	private BCR_TPS_ScreenCapture m_screenCapture;

	[SerializeField]
	private BCR_TPS_GameClearDemo m_gameClearDemo;

    private BCR_TPS_ObjectPool<BCR_TPS_Explosion> m_explosionPool;

	private Light m_muzzleFlashLight;

	private BCR_TPS_Manager m_manager;

	private Transform m_dynamicObjectRoot;

    public Transform GetDynamicObjectRoot()
    {
        return m_dynamicObjectRoot;
    }

	public BCR_TPS_PlayerCameraController GetPlayerCameraController()
	{
		return m_playerCameraController;
	}

	public BCR_TPS_ThrowingGuide GetThrowingGuide()
	{
		return m_throwingGuide;
	}

	/// <summary>
	/// Turns the listener on and publishes it through the static BCR_TPS_Effect.audioListener,
	/// which effects use to place their 3D sound. Start switches it off, so this must be called
	/// later for positional audio to work.
	/// </summary>
	public void EnableAudioListener(Transform a_positionTarget, Transform a_rotationTarget)
	{
		m_audioListener.SetEnable(true);

        // 音の3D座標算出のため、BCR_TPS_Effectに適用.
        BCR_TPS_Effect.audioListener = m_audioListener;
	}

	public BCR_TPS_GameClearDemo GetGameClearDemo()
	{
		return m_gameClearDemo;
	}

	private void CreateMuzzleFlashLight()
	{
		m_muzzleFlashLight = new GameObject("MuzzleFlashLight").AddComponent<Light>();
		m_muzzleFlashLight.transform.parent = transform;
		m_muzzleFlashLight.type = LightType.Point;
		m_muzzleFlashLight.range = 10.0f;
		m_muzzleFlashLight.intensity = 0.0f;
		m_muzzleFlashLight.color = new Color(1.0f, 1.0f, 0.2f);
		m_muzzleFlashLight.enabled = false;
	}

	/// <summary>
	/// Fades the light linearly and switches it off at zero. From 1.5 the loss is 20 per second, so
	/// the light is gone after 0.075 s, which is about 5 frames at 60 fps.
	/// </summary>
	private void UpdateMuzzleFlashLight(float a_dt)
	{
        if (!m_muzzleFlashLight.enabled)
		{
			return;
		}

        m_muzzleFlashLight.intensity -= a_dt / kMuzzleFlashLightIntensityDuration;

        if (m_muzzleFlashLight.intensity <= 0.0f)
		{
			m_muzzleFlashLight.enabled = false;
		}
	}

	/// <summary>
	/// Each call restarts the flash at full intensity at the new point, so rapid shots keep the
	/// light lit.
	/// </summary>
	public void MuzzleFlashLight(Vector3 a_point)
	{
		m_muzzleFlashLight.transform.position = a_point;
        m_muzzleFlashLight.intensity = kMuzzleFlashLightIntensityDefault;
		m_muzzleFlashLight.enabled = true;
	}

	/// <summary>
	/// Takes a pooled explosion and hands it all the damage data. A new blur starts only when none
	/// is running, so a chain of explosions does not restart the blur again and again.
	/// </summary>
	public void Explode(BCR_TPS_DamageFactor a_factor, BCR_TPS_Object a_owner, Vector3 a_position, float a_explosionDuration, float a_explosionRadius, int a_damage, int[] a_damageAttributeList, int a_impact, string a_effectId, int a_traceId)
	{
        BCR_TPS_Explosion p = m_explosionPool.PopComponent();
		p.Explode(a_factor, a_owner, a_position, a_explosionDuration, a_explosionRadius, a_damage, a_damageAttributeList, a_impact, a_effectId, a_traceId);

		// 画面中央にブラーをかける.
		if (IsRadialBlurActive() == false)
		{
			RadialBlur(a_position, 0.5f);
		}
	}

	public void PrepareScreenBreak()
	{
        m_breakScreen.Show();
	}

	public void PlayScreenBreak()
	{
        m_breakScreen.Break();
	}

	/// <summary>
	/// The blur centre is given in world space and converted to viewport coordinates of the world
	/// camera before it is passed to the blur.
	/// </summary>
	public void RadialBlur(Vector3 a_blurCenter, float a_time)
	{
		// ワールドカメラを取得.
		Camera cameraUI = BCR_TPS_Camera.GetWorldCamera();

        // ブラーの中心を画面のビューポート座標に変換.
        a_blurCenter = cameraUI.WorldToViewportPoint(a_blurCenter);

        m_radialBlur.Play(a_blurCenter, a_time);
	}

	public bool IsRadialBlurActive()
	{
		return m_radialBlur.IsActive();
	}

	public void SetRadialBlurEnable(bool a_isEnable)
	{
		m_radialBlur.SetEnable(a_isEnable);
	}

	public void CaptureScreen()
	{
		m_screenCapture.Capture();
	}

	public RenderTexture GetScreenCaptureTexture()
	{
		return m_screenCapture.GetTexture();
	}

	public BCR_TPS_CameraFilter GetCameraFilter()
	{
		return m_cameraFilter;
	}

	/// <summary>
	/// Builds the dynamic object root before the pool, because the pooled explosions are parented
	/// under it.
	/// </summary>
	private void Awake()
	{
		m_dynamicObjectRoot = new GameObject("_DyamicObject").transform;
		m_dynamicObjectRoot.SetParentKeepLocalTransform(transform);

        m_explosionPool = new BCR_TPS_ObjectPool<BCR_TPS_Explosion>();
		m_explosionPool.Create(delegate(Object prefab)
		{
			return new GameObject("Explosion", typeof(BCR_TPS_Explosion));
		}, null, kExplosionNum, false);
		m_explosionPool.SetParent(GetDynamicObjectRoot());

		// エフェクトマネージャーを親の下に作成.
		GameObject prefabObj = Object.Instantiate(m_effectManagerPrefab.gameObject) as GameObject;
		prefabObj.transform.parent = transform;

		CreateMuzzleFlashLight();
	}

	private void Start()
	{
		m_manager = BCR_TPS_Manager.Instance;
		// Without a manager the component disables itself, and m_manager stays null so that
		// OnApplicationPause does nothing.
		if (m_manager == null)
		{
			enabled = false;
			return;
		}

		m_manager.EntrySystem(this);

        m_gameClearDemo.Setup(m_manager);

		m_audioListener.SetEnable(false);
	}

	private void Update()
	{
        UpdateMuzzleFlashLight(BCR_TPS_Time.GetDeltaTime());
	}

	/// <summary>
	/// This runs every frame, so it overrides any earlier SetRadialBlurEnable call whenever the
	/// camera filter state differs.
	/// </summary>
	private void LateUpdate()
	{
		// カメラフィルタがかかってない時のみ.
		m_radialBlur.SetEnable(!m_cameraFilter.IsActive());
    }

	private void OnDestroy()
	{
		m_audioListener.SetEnable(false);
	}

	private void OnApplicationPause()
	{
		if (m_manager != null)
		{
			m_manager.OpenPauseMenu();
		}
	}
}
