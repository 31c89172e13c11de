/*
 * Draws one character in the burst cut-in and trails it with fading after-images. Setup copies the
 * renderer's material and builds a fixed ring of after-image objects from a prefab, each with its
 * own material copy and mesh modifier. Play gives every one the texture, hides them and enables
 * the component. Each Update spawns the next ring entry at the character's current transform every
 * interval, greys active ones and pushes them back, and disables the component once none are
 * active. OnDestroy destroys the material copies.
 */
using UnityEngine;

public class BCR_TPS_UIBurstCutInCharacter : MonoBehaviour
{
#region パブリック関数
	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Setup()
	{
		m_transform = GetComponent<Transform>();
		// A private copy lets mainTexture change without touching the shared material. OnDestroy
		// destroys it.
		m_material = new Material( m_renderer.sharedMaterial );
		m_renderer.material = m_material;

		// The ceiling adds one entry when the duration is not a whole number of intervals, so 0.5
		// / 0.2 = 2.5 gives 3 entries.
		int arrayLength = Mathf.CeilToInt( m_afterImageDuration / m_afterImageInterval );
		m_afterImageList = new AfterImage[ arrayLength ];
		for (int i = 0; i < arrayLength; i++)
		{
			AfterImage afterImage = new AfterImage();
			m_afterImageList[ i ] = afterImage;

			afterImage.model = Instantiate( m_afterImagePrefab ) as GameObject;
			afterImage.transform = afterImage.model.GetComponent<Transform>();
			// Sharing the character's parent makes the copied local position, rotation and scale
			// line up with the character.
			afterImage.transform.parent = m_transform.parent;

			Renderer renderObject = afterImage.model.GetComponent<Renderer>();
			if (renderObject != null)
			{
				afterImage.material = new Material( renderObject.sharedMaterial );
				renderObject.material = afterImage.material;
			}

			afterImage.modifier = afterImage.model.AddComponent<OBMEREX_MeshModifier>();
		}
	}

	/// <summary>
	/// 再生
	/// </summary>
	/// <param name="a_texture">テクスチャ</param>
	public void Play( Texture2D a_texture )
	{
		enabled = true;

		m_material.mainTexture = a_texture;
		for (int i = 0; i < m_afterImageList.Length; i++)
		{
			AfterImage afterImage = m_afterImageList[ i ];
			afterImage.material.mainTexture = a_texture;
			afterImage.model.SetActive( false );
		}

		// Setting the next time to now makes the first after-image spawn on the next Update.
		m_nextAfterImageTime = BCR_TPS_Time.GetUnscaledTime();
	}
#endregion

#region プライベート関数
	private void UpdateAfterImage()
	{
		float time = BCR_TPS_Time.GetUnscaledTime();
		if (time >= m_nextAfterImageTime)
		{
			AfterImage afterImage = GetNextAfterImage();
			afterImage.model.SetActive( true );
			afterImage.transform.localPosition = m_transform.localPosition;
			afterImage.transform.localRotation = m_transform.localRotation;
			afterImage.transform.localScale    = m_transform.localScale;
			afterImage.startTime = time;

			// The next spawn is timed from this spawn, not from the missed schedule, so a long
			// frame produces one after-image rather than several.
			m_nextAfterImageTime = afterImage.startTime + m_afterImageInterval;
		}

		// Active after-images start one unit further along z than the character.
		float agterImageBasePositionZ = m_transform.localPosition.z + 1f;
		int activeCount = 0;

		for (int i = 0; i < m_afterImageList.Length; i++)
		{
			AfterImage afterImage = m_afterImageList[ i ];
			// Age of the after-image. At t = 0.25 with duration 0.5, gray is 0.5 and z is the base
			// plus 10 × 0.25 = 2.5.
			float t = time - afterImage.startTime;
			if (t < 1f)
			{
				float gray = 1f - t / m_afterImageDuration;
				afterImage.modifier.SetColor( new Color( gray, gray, gray, 1f ) );
				Vector3 position = afterImage.transform.localPosition;
				position.z = agterImageBasePositionZ + m_afterImageDepth * t;
				afterImage.transform.localPosition = position;

				activeCount++;
			}
			else
			{
				afterImage.model.SetActive( false );
			}
		}

		// With nothing active, the component disables itself; Play enables it again.
		if (activeCount == 0)
		{
			enabled = false;
		}
	}

	private AfterImage GetNextAfterImage()
	{
		AfterImage afterImage = m_afterImageList[ m_nextAfterImageIndex ];
		// The index wraps around, so with 5 entries it goes from 4 back to 0 and reuses the oldest
		// after-image.
		m_nextAfterImageIndex = (m_nextAfterImageIndex + 1) % m_afterImageList.Length;
		return afterImage;
	}

	private class AfterImage
	{
		public GameObject          model;
		public Transform           transform;
		public Material            material;
		public OBMEREX_MeshModifier    modifier;
		public float               startTime;
	}
#endregion

#region MonoBehaviourのメッセージ
	void Awake()
	{
		// Starting disabled means Update only runs after Play.
		enabled = false;
	}

	void OnDestroy()
	{
		if (m_material != null)
		{
			Destroy( m_material );
			m_material = null;
		}
		if (m_afterImageList != null)
		{
			for (int i = 0; i < m_afterImageList.Length; i++)
			{
				AfterImage afterImage = m_afterImageList[ i ];
				if (afterImage.material != null)
				{
					Destroy( afterImage.material );
					afterImage.material = null;
				}
			}
		}
	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		UpdateAfterImage();
	}

#endregion

#region インスペクタ設定用
	[SerializeField] private Renderer   m_renderer;
	[SerializeField] private GameObject m_afterImagePrefab;
	[SerializeField] private float      m_afterImageDuration = 0.5f;
	[SerializeField] private float      m_afterImageInterval = 0.1f;
	[SerializeField] private float  m_afterImageDepth    = 10f;
#endregion

#region メンバー変数
	private Transform    m_transform;
	private Material     m_material;
	private AfterImage[] m_afterImageList;
	private float        m_nextAfterImageTime;
	private int          m_nextAfterImageIndex;
#endregion
}
