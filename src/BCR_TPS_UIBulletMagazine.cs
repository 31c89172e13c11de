/*
 * Shows remaining ammunition as a row of m_displayNum icon instances created in Awake.
 * SetBulletNum sets both the target count and the displayed count and lays the icons out at once.
 * With slide animation on, UpdateBulletNum only stores the target; otherwise it does what
 * SetBulletNum does. Update then lowers the displayed count one round at a time: a timer runs from
 * 1 down to 0 while the row slides left by one stride, and each time it reaches zero one icon
 * disappears. Increases skip the animation and snap straight to the new count.
 */
using UnityEngine;

// 装弾数表示コンポーネント
[AddComponentMenu("BCR/TPS/TPS_UIBulletMagazine")]
public class BCR_TPS_UIBulletMagazine : MonoBehaviour
{
	private const float BulletSlideSpeed = 15.0f;

	public GameObject			m_iconAsset;				//!< アイコンアセット
	public int					m_displayNum;				//!< 表示数
	public float				m_arrangeStride;			//!< 配置距離
	public float				m_uvStride;					//!< テクスチャ送り距離
	public bool					m_isSlideAnimationEnable	= true;		//!< スライドアニメの有効無効

	private	OBMEREX_MeshModifier[]	m_iconArray;				//!< アイコンの配列
	
	private	int					m_bulletNum;				//!< 残弾数
	private	int					m_bulletDisplayNum;			//!< 現在表示中の残弾数

	private	float				m_bulletSlideTimer;			//!< スライドタイマ


	//-----------------------------------------------------------------
	/*!
		@brief  初期化
		@param  なし
		@retval なし
	*/
	//-----------------------------------------------------------------
	void Awake()
	{
		// The row size is fixed here, so later changes to m_displayNum do not resize it, and
		// counts above it simply show every icon.
		m_iconArray	= new OBMEREX_MeshModifier[m_displayNum];
		for ( int i = 0; i < m_displayNum; i++ )
		{
			GameObject iconObj			= Instantiate(m_iconAsset) as GameObject;
			iconObj.transform.SetParentKeepLocalTransform(transform);
			iconObj.transform.localPosition	= Vector3.zero;
			iconObj.gameObject.layer		= gameObject.layer;
			m_iconArray[i]				= iconObj.AddComponent<OBMEREX_MeshModifier>();
		}
	}
	
	//-----------------------------------------------------------------
	/*!
		@brief  毎回処理
		@param  なし
		@retval なし
	*/
	//-----------------------------------------------------------------
	void Update()
	{
		if ( m_bulletSlideTimer > 0.0f )
		{
			// At speed 15 each round takes about 1/15 s, which is four frames at 60 fps.
			m_bulletSlideTimer -= BulletSlideSpeed * BCR_TPS_Time.GetDeltaTime();
			if ( m_bulletSlideTimer <= 0 )
			{
				// The count drops only when the slide completes. The layout then runs with timer
				// 0, so the row snaps back unshifted with one fewer icon visible.
				m_bulletDisplayNum--;
				m_bulletSlideTimer	= 0;
			}
			ArrangeBulletIcon( m_bulletDisplayNum, m_bulletSlideTimer, m_iconArray );
		}
		else
		{
			if ( m_bulletNum < m_bulletDisplayNum )
			{
				// Starts one round's slide. A drop of 3 therefore plays three slides in a row.
				m_bulletSlideTimer	= 1.0f;
			}
			else if ( m_bulletNum > m_bulletDisplayNum )
			{
				// Refills are not animated; they snap straight to the new count.
				SetBulletNum( m_bulletNum );
			}
		}
	}
	
	//-----------------------------------------------------------------
	/*!
		@brief  表示時処理
		@param  なし
		@retval なし
	*/
	//-----------------------------------------------------------------
	void OnEnable()
	{
		SetBulletNum( m_bulletNum );
	}

	//-----------------------------------------------------------------
	/*!
		@brief  弾数を直接設定（即座にアイコンに反映）
		@param  a_bulletNum:	弾数
		@retval なし
	*/
	//-----------------------------------------------------------------
	public void SetBulletNum(int a_bulletNum)
	{
		// アニメーションを使わずに表示用の残弾数条件を満たす
		m_bulletNum			= a_bulletNum;
		// Making the displayed count equal the target leaves Update nothing to animate.
		m_bulletDisplayNum	= a_bulletNum;
		
		m_bulletSlideTimer	= 0.0f;

		// すぐにアイコンを更新する
		ArrangeBulletIcon(m_bulletDisplayNum, 0.0f, m_iconArray );
	}

	//-----------------------------------------------------------------
	/*!
		@brief  残弾数の更新
		@param  a_bulletNum:	弾数
		@retval なし
	*/
	//-----------------------------------------------------------------
	public void UpdateBulletNum(int a_bulletNum)
	{
		if(m_isSlideAnimationEnable)
		{
			// アニメーションさせるなら、次回の更新時に更新するように
			m_bulletNum				= a_bulletNum;
		}
		else
		{
			// アニメーションさせないなら、その場で更新
			SetBulletNum(a_bulletNum);
		}
	}

	//-----------------------------------------------------------------
	/*!
		@brief  表示するボタンフレーム番号の設定
		@param  a_uvFrameIdx:	UVを読み込むテクスチャ画像のフレーム番号
		@retval なし
	*/
	//-----------------------------------------------------------------
	public void SetUVFrame(int a_uvFrameIdx)
	{
		// Selects frame n by shifting the UV offset horizontally by n strides with unit scale. A
		// stride of 0.25 and frame 2 give an offset of 0.5.
		Vector2 uvOffset = new Vector2( m_uvStride * a_uvFrameIdx, 0.0f );
		foreach ( var icon in m_iconArray )
		{
			icon.SetUVOffsetScale( uvOffset, Vector2.one );
		}
	}
	
	//-----------------------------------------------------------------
	/*!
		@brief  弾アイコンの配置
		@param  a_bulletNum:	弾数
		@param  a_slideTimer:	スライド時の滑らかさを演出するのに必要
		@param  a_iconArray:	弾アイコン
		@retval なし
	*/
	//-----------------------------------------------------------------
	void ArrangeBulletIcon(int a_bulletNum, float a_slideTimer, OBMEREX_MeshModifier[] a_iconArray)
	{
		// a_slideTimer 0.0 ~ 1.0 ( 1.0  -> 0.0 )
		// slide        1.0 ~ 0.0 ( 0.0  -> 1.0 )
		float	slide		= 0.0f;
		if (a_slideTimer > 0.0f)
		{
			// Squaring eases the slide: a timer of 1 gives 0, 0.5 gives 0.75, and 0.1 gives 0.99.
			slide		= 1.0f - Mathf.Pow( m_bulletSlideTimer, 2.0f );
		}
		float	halfPos		= -m_arrangeStride * slide;

		for ( int i = 0; i < a_iconArray.Length; i++ )
		{
			OBMEREX_MeshModifier	iconObj	= a_iconArray[i];
			// Every icon shifts left by stride times slide. Icons at an index at or above the
			// count are hidden, so a count of 5 shows indices 0 to 4.
			iconObj.transform.localPosition = new Vector3( halfPos + m_arrangeStride * i, 0.0f, 0.0f );
			var	active				= i < a_bulletNum;
			iconObj.gameObject.SetActive(active);
		}
	}
}
