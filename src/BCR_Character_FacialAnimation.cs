/*
 * Drives a character's face by shifting texture offsets on per-renderer material copies. Awake
 * copies the renderer's materials, picks the eye and mouth materials by index and randomizes the
 * blink phase. Each Update sets the eye atlas cell from the expression and blink timing, sets the
 * pupil offset from the eye node, and steps the mouth through a cycle while lip sync is on. The
 * expression, set through SetExpression, picks the atlas block for both eyes and mouth. OnDestroy
 * destroys the copied materials.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class BCR_Character_FacialAnimation : MonoBehaviour
{
	/// <summary>
	/// Blinks repeat every 2 s and fill the last 0.2 s of each period, split into 3 atlas frames.
	/// </summary>
	private const float	EyeBlinkInterval	= 2.0f;
	private const float	EyeBlinkDuration	= 0.2f;
	private const int	EyeBlinkFrame		= 3;

	private const float	LipSyncDuration	= 0.25f;
	/// <summary>
	/// One full open-close mouth cycle takes 0.25 s.
	/// </summary>
	private const int	LipSyncFrame	= 3;

	/// <summary>
	/// The numeric value times 3 gives the first atlas cell of the expression's 3-frame block, for
	/// both eyes and mouth.
	/// </summary>
	public enum Expression
	{
		Usual = 0,			// 通常
		Joy,				// 喜怒哀楽
		Angry,
		Sad,
		Surprised,
		Trouble,			// 葛藤
		Disgusted,			// 嫌悪
		Ashamed,			// 恥ずかしい
		Annoyed,			// 迷惑
		Spirit,				// 気合
	};
	/// <summary>
	/// Mouth frame offsets within the expression block; 0,1,2,1 closes the cycle without repeating
	/// the end frames.
	/// </summary>
	private static readonly int[] LipSyncAnimationPattern = { 0, 1, 2, 1, };

	[SerializeField] private Renderer	m_renderer;						// 画像
	[SerializeField] private Transform	m_eyeNode;						// 目線の設定用ノード

	/// <summary>
	/// A default of -1 means no material is picked from the renderer in Awake.
	/// </summary>
	[SerializeField] private int		m_eyesMaterialIndex = -1;		// Eyeマテリアルインデックス
	[SerializeField] private int		m_mouthMaterialIndex = -1;	// Mouthマテリアルインデックス

	/// <summary>
	/// Copies taken from Renderer.materials in Awake; only these are destroyed in OnDestroy.
	/// </summary>
	private List<Material>				m_materialInstanceList = null;


	private Material					m_eyesMaterial = null;			// Eyeマテリアル
	private Material					m_mouthMaterial = null;		// Mouthマテリアル
	private Expression					m_expressionIndex = Expression.Usual;
	private float						m_eyeBlinkStartTime = 0.0f;
	private bool						m_lipSync = false;
	private float						m_lipSyncStartTime = 0.0f;



	//================================================================
	//
	//	プロパティ
	//
	//================================================================

	public int eyesMaterialIndex{ get{ return m_eyesMaterialIndex; } set{ m_eyesMaterialIndex = value; } }
	public int mouthMaterialIndex{ get{ return m_mouthMaterialIndex; } set{ m_mouthMaterialIndex = value; } }



	//================================================================
	//
	//	表情
	//
	//================================================================

	/// <summary>
	/// 設定
	/// </summary>
	public void SetExpression(Expression a_expression)
	{
		m_expressionIndex = a_expression;
		// With lip sync on, Update shows the new expression on the next frame, so only the idle
		// mouth needs an immediate refresh.
		if( !m_lipSync ) { SetLipSyncFrame( 0 ); }
	}

	/// <summary>
	/// 参照
	/// </summary>
	public Expression GetExpression()
	{
		return m_expressionIndex;
	}


	//================================================================
	//
	//	パーツ設定
	//
	//================================================================

	/// <summary>
	/// Renderer の 設定
	/// </summary>
	public void SetRenderer(Renderer a_renderer)
	{
		// Only Awake reads this renderer, so setting it after Awake does not rebuild the
		// materials.
		m_renderer = a_renderer;
	}

	/// <summary>
	/// Eye の 設定
	/// </summary>
	public void SetEyesMaterial(Material a_material)
	{
		// Materials set here are not in m_materialInstanceList, so OnDestroy does not destroy
		// them.
		m_eyesMaterial = a_material;
	}

	/// <summary>
	/// Mouth の 設定
	/// </summary>
	public void SetMouthMaterial(Material a_material)
	{
		m_mouthMaterial = a_material;
	}

	/// <summary>
	/// 目線の 設定
	/// </summary>
	public void SetEyeNode(Transform a_node)
	{
		m_eyeNode = a_node;
	}


	//================================================================
	//
	//	リップシンク
	//
	//================================================================

	public void SetLipSync(bool a_enabled)
	{
		// Repeating the same value returns early, so the cycle start time is not reset.
		if( m_lipSync == a_enabled ) { return; }
		m_lipSync = a_enabled;
		if( m_lipSync )
		{
			m_lipSyncStartTime = Time.time;
		}
		// The mouth returns to frame 0 on both enable and disable.
		SetLipSyncFrame( 0 );
	}

	public bool IsLipSync()
	{
		return m_lipSync;
	}


	//================================================================
	//
	//	MonoBehaviour
	//
	//================================================================

	//
	//	Awake
	//
	private void Awake()
	{
		if( m_renderer != null )
		{
			m_materialInstanceList = new List<Material>( m_renderer.materials );
			if( 0 <= m_eyesMaterialIndex && m_eyesMaterialIndex < m_materialInstanceList.Count )
			{
				m_eyesMaterial = m_materialInstanceList[m_eyesMaterialIndex];
			}
			if( 0 <= m_mouthMaterialIndex && m_mouthMaterialIndex < m_materialInstanceList.Count )
			{
				m_mouthMaterial = m_materialInstanceList[m_mouthMaterialIndex];
			}
		}

		// A random phase keeps characters from blinking in sync.
		m_eyeBlinkStartTime = UnityEngine.Random.Range( 0.0f, EyeBlinkInterval );
	}

	//
	//	Start
	//
	private void Start()
	{
	}

	//
	//	Update
	//
	private void Update()
	{
		if( m_eyesMaterial != null )
		{
			// 瞬き
			float t = Mathf.Max( ( Time.time - m_eyeBlinkStartTime ) % EyeBlinkInterval - ( EyeBlinkInterval - EyeBlinkDuration ), 0.0f );
			int a = Mathf.FloorToInt( EyeBlinkFrame * t / EyeBlinkDuration );

			// The atlas has 4 columns, each 0.25 wide, and rows 0.125 high. For Sad (3) at blink
			// frame 2, index = 11, so z = 0.75 and w = 1 − 0.125 × 2 = 0.75.
			int index = (int)m_expressionIndex * EyeBlinkFrame + a;
			Vector4	v;
			v.x = 1.0f;
			v.y = 1.0f;
			v.z = LipSyncDuration * (index % 4);
			v.w = 1 - 0.125f * (index / 4);
			m_eyesMaterial.SetVector( "_Eyes_ST", v );
			m_eyesMaterial.SetVector( "_EyesMask_ST", v );

			// 目線
			v.z = m_eyeNode.localPosition.x * 10.0f;
			v.w = m_eyeNode.localPosition.y * 10.0f;
			m_eyesMaterial.SetVector( "_Pupil_ST", v );
		}

		if( m_lipSync )
		{
			float t = ( Time.time - m_lipSyncStartTime ) / LipSyncDuration;
			// Example: 0.1 s in gives t = 0.4, floor(4 × 0.4) = 1, so pattern entry 1 is shown.
			int index = Mathf.FloorToInt( LipSyncAnimationPattern.Length * t ) % LipSyncAnimationPattern.Length;
			SetLipSyncFrame( LipSyncAnimationPattern[index] );
		}
	}

	//
	//	OnDestroy
	//
	private void OnDestroy()
	{
		if( m_materialInstanceList != null )
		{
			for( int i = 0;i < m_materialInstanceList.Count;i++ )
			{
				if( m_materialInstanceList[i] != null )
				{
					UnityEngine.Object.Destroy( m_materialInstanceList[i] );
					m_materialInstanceList[i] = null;
				}
			}
		}
		m_materialInstanceList = null;
	}


	//================================================================
	//
	//	プライベート関数
	//
	//================================================================

	private void SetLipSyncFrame(int a_offset)
	{
		if( m_mouthMaterial == null ) { return; }
		// This uses the same atlas layout as the eyes. For Joy (1) with offset 2, index = 5,
		// giving offset (0.25, 0.875).
		int index = (int)m_expressionIndex * 3 + a_offset;
		var v = new Vector2( LipSyncDuration * ( index % 4 ), 1 - ( 0.125f * ( index / 4 ) ) );

		// シェーダー名がいろいろ ( NGUI対策 mainTextureOffset 使用 )
		m_mouthMaterial.mainTextureOffset = v;
	}

}
