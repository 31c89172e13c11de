/// <summary>
/// テクスチャアニメーション
/// </summary>
[UnityEngine.AddComponentMenu("BCR/TPS/TPS_TextureAnimation")]
public class BCR_TPS_TextureAnimation : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// 利用するスプライトリスト(このフレーム数分更新する)
	/// </summary>
	public UnityEngine.Texture2D[] m_imageList;

	/// <summary>
	/// ループ1周にかかるフレーム秒数
	/// </summary>
	public float m_cycleTime = 1;

	//================================================================//

	private UnityEngine.Material	m_material;

	private float					m_timer;

	//================================================================//

	void Start()
	{
		// renderer.material gives this renderer its own material instance, so swapping textures
		// does not change other objects that share the asset.
		if (renderer.material != null)
		{
			m_material = renderer.material;
		}

		m_timer = 0;
	}

	void Update()
	{
		if (m_imageList == null || m_imageList.Length == 0 || m_material == null)
		{
			return;
		}

		// Each image shows for m_cycleTime / count seconds: 4 images over 1 second with a timer of
		// 0.6 give (0.6 / 0.25) % 4 = 2.4, which truncates to frame 2.
		int frameIndex = (int)((m_timer / (m_cycleTime / m_imageList.Length)) % m_imageList.Length);

		m_material.mainTexture = m_imageList[frameIndex];

		// タイマー更新
		m_timer += UnityEngine.Time.deltaTime;
	}
}
