/// <summary>
/// 放射ブラー
/// </summary>
[UnityEngine.AddComponentMenu("BCR/TPS/TPS_RadialBlur")]
public class BCR_TPS_RadialBlur : UnityEngine.MonoBehaviour
{
	// Inspector パラメータ //

	/// <summary>
	/// ブラーの強さ
	/// </summary>
	[UnityEngine.SerializeField]
	private float m_blurPower = 30f;

	/// <summary>
	/// モーションブラー用シェーダー
	/// </summary>
	[UnityEngine.SerializeField]
	private UnityEngine.Shader m_shader = null;


	/// <summary>
	/// Blur centre in viewport coordinates (0..1 across the camera), set by Play from a screen
	/// point.
	/// </summary>
	private UnityEngine.Vector3 m_blurCenter = UnityEngine.Vector3.zero;

	/// <summary>
	/// Master switch set by SetEnable; while it is false, Play returns without starting a blur.
	/// </summary>
	private bool m_blurEnabled = true;


	// パフォーマンス優先でメモリに保持させておくだけ
	private UnityEngine.Material m_material = null;
	/// <summary>
	/// Absolute realtimeSinceStartup at which the blur ends, so timing ignores the time scale.
	/// </summary>
	private float m_endTime = 0.0f;
	private float m_duration = 0.0f;


	void Awake()
	{
		CreateMaterial();
	}

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// Until Play sets an end time, m_endTime is 0, so Update switches the component off; while
		// it is disabled, Unity skips OnRenderImage and the image is not blurred.
		if (UnityEngine.Time.realtimeSinceStartup >= m_endTime)
		{
			m_endTime = 0;
			enabled = false;
		}
	}

	/// <summary>
	/// 中心点と時間を指定して再生
	/// </summary>
	public void Play(UnityEngine.Vector2 a_center, float a_duration)
	{
		if (m_blurEnabled == false)
		{
			return;
		}

		if (a_duration <= 0.0f)
		{
			return;
		}

		m_blurCenter = camera.ScreenToViewportPoint(a_center);
		m_duration = a_duration;
		m_endTime = UnityEngine.Time.realtimeSinceStartup + a_duration;
		enabled = true;
	}

	/// <summary>
	/// ブラーのオンオフ
	/// </summary>
	public void SetEnable(bool a_enabled)
	{
		if (m_blurEnabled != a_enabled)
		{
			m_blurEnabled = a_enabled;

			if (m_blurEnabled == false)
			{
				// Turning blur off stops a running blur at once, while turning it on only allows
				// later Play calls.
				enabled = false;
			}
		}
	}

	/// <summary>
	/// ブラー中かどうか
	/// </summary>
	public bool IsActive()
	{
		return enabled;
	}

	void CreateMaterial()
	{
		m_material = new UnityEngine.Material(m_shader);
	}

	UnityEngine.Material GetMaterial()
	{
		// Also recreates the material if it was destroyed, since a destroyed Unity object compares
		// equal to null.
		if (m_material == null)
		{
			CreateMaterial();
		}

		return m_material;
	}

	void OnRenderImage(UnityEngine.RenderTexture a_source, UnityEngine.RenderTexture a_destination)
	{
		UnityEngine.Vector4 texelCenter = new UnityEngine.Vector4(
			m_blurCenter.x,
			m_blurCenter.y,
			0, 0);

		// 画像境界からのピクセル数の逆数
		UnityEngine.Vector4 texelSize = a_source.texelSize;

		// ピクセルのY座標逆転対応
		// Metroで扱っていたテクスチャの逆転対策
		if (texelSize.y < 0)
		{
			texelSize.y = -texelSize.y;
			texelCenter.y = 1.0f - texelCenter.y;
		}

		float bluerPower = 0;

		if (m_duration > 0.0f)
		{
			// Strength fades linearly to zero over the duration: power 30, duration 2 and 0.5
			// seconds left give 30 * 0.5 / 2 = 7.5.
			bluerPower = m_blurPower * UnityEngine.Mathf.Max(m_endTime - UnityEngine.Time.realtimeSinceStartup, 0.0f) / m_duration;
		}

		UnityEngine.Material mat = GetMaterial();
		mat.SetVector("_TexelCenter", texelCenter);
		mat.SetFloat("_BluerPower", bluerPower);
		mat.SetVector("_TexelSize", texelSize);

		UnityEngine.Graphics.Blit(a_source, a_destination, mat);
	}
}
