/*
 * Plays pooled muzzle flash effects at a locator node and fades an optional glare along with them.
 * Setup parents this object, builds the pool with a factory that picks a random prefab for each
 * instance, and may clone a glare prefab. Setup must run before Play, Clear or Update, because all
 * three read m_pool and only Setup creates it. Play pops an instance, snaps it and the glare to
 * the locator and starts the glare timer. Update hides finished instances, fades the glare and
 * hides this object once nothing is still running.
 */
using System;
using UnityEngine;

/// <summary>
/// マズルフラッシュを再生するための処理.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_MuzzleFlash")]
public class BCR_TPS_MuzzleFlash : MonoBehaviour
{
	#region パラメータ
	/// <summary>
	/// アセット.
	/// </summary>
	[SerializeField]
	private GameObject[] m_muzzleFlashAssetArray;

	/// <summary>
	/// グレアー.
	/// </summary>
	[SerializeField]
	private OBMEREX_GlareEffect m_glare;

	/// <summary>
	/// グレアー PREFAB.
	/// </summary>
	[SerializeField]
	private OBMEREX_GlareEffect[] m_glarePrefabList;

	/// <summary>
	/// オブジェクトプール数
	/// </summary>
	[SerializeField]
	private int m_poolNum = 1;
	#endregion
	#region キャッシュ変数
	/// <summary>
	/// エフェクトのオブジェクトプール.
	/// </summary>
	private BCR_TPS_ObjectPool<Animation> m_pool;

	/// <summary>
	/// Glareの表示時間.
	/// </summary>
	private float	m_glareDuration;

	/// <summary>
	/// Glareの終了時間.
	/// </summary>
	private float	m_glareEndTime;
	#endregion
	#region 関数
	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="a_parent">親ノード</param>
	/// <param name="a_glareIndex">グレアインデックス, ListにないIndexの場合、作らない</param>
	public void Setup( Transform a_parent, int a_glareIndex )
	{
		// 親を設定.
		Transform	_transform = transform;
		_transform.SetParentKeepLocalTransform( a_parent );

		// オブジェクトプールを作成.
		m_pool = new BCR_TPS_ObjectPool<Animation>();
		// InstantiateMuzzleFlash is the factory, so each pooled instance may come from a different
		// prefab in m_muzzleFlashAssetArray.
		m_pool.Create(	InstantiateMuzzleFlash, null, m_poolNum );
		m_pool.SetParent( _transform );

		// グレアを生成.
		if ( m_glarePrefabList != null
		&& 0 <= a_glareIndex && a_glareIndex < m_glarePrefabList.Length )
		{
			// An index outside the list leaves m_glare as set in the inspector. A valid index
			// replaces it with a new clone parented under this object.
			GameObject	asset = Instantiate( m_glarePrefabList[a_glareIndex].gameObject ) as GameObject;
			asset.transform.SetParentKeepLocalTransform( _transform );
			m_glare = asset.GetComponent<OBMEREX_GlareEffect>();
		}
	}

	/// <summary>
	/// Instanciate
	/// </summary>
	private UnityEngine.Object InstantiateMuzzleFlash( UnityEngine.Object a_original )
	{
		// Randomで、プレファブを選択し、生成する.
		int		a_index	= UnityEngine.Random.Range( 0, m_muzzleFlashAssetArray.Length );
		return UnityEngine.Object.Instantiate( m_muzzleFlashAssetArray[ a_index ] );
	}

	/// <summary>
	/// マズルフラッシュの検索を開始.
	/// </summary>
	public void Play()
	{
		// Uses this object as the locator, so the flash appears at this object's own position.
		Play( transform );
	}

	/// <summary>
	/// マズルフラッシュ再生.
	/// </summary>
	/// <param name="a_locator">Locatorのノード</param>
	public void Play( Transform a_locator )
	{
		// 自分が非表示だったら、表示.
		if ( !gameObject.activeSelf )
		{
			gameObject.SetActive( true );
		}

		// オブジェクトプールからポップする.
		GameObject	asset = m_pool.Pop();
		asset.SetActive( true );

		// 位置調整
		Transform	transform = asset.GetComponent<Transform>();
		// Reparented to the locator with an identity local pose, so the flash follows the muzzle
		// as it moves.
		transform.parent = a_locator;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;

		// アニメーション再生.
		Animation	_animation	= asset.GetComponent<Animation>();
		_animation.Play();
		// Rewind after Play restarts a reused instance from its first frame.
		_animation.Rewind();

		// グレアーをプレイ.
		if ( m_glare != null )
		{
			// The glare lasts as long as the flash clip. Both this line and Update measure with
			// Time.time, so they must stay on the same clock.
			m_glareDuration			= _animation[ _animation.clip.name ].length;
			m_glareEndTime			= Time.time + m_glareDuration;
			m_glare.SetIntensity( 1.0f );

			// The local variable is reused for the glare, which is moved to the same locator.
			transform = m_glare.GetComponent<Transform>();
			transform.parent = a_locator;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// リソースのクリア
	/// </summary>
	public void Clear()
	{
		for ( int i = 0; i < m_pool.Count; ++i )
		{
			GameObject	asset = m_pool.GetGameObject( i );
			asset.SetActive( false );
		}

		// グレアー.
		if ( m_glare != null )
		{
			// Glareの輝度更新.
			m_glare.SetIntensity( 0.0f );
		}

		// 自身を非アクティブに
		gameObject.SetActive( false );
	}
	#endregion
	#region 標準メソッド
	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{

	}

	private void Start()
	{
		// グレアー.
		if ( m_glare != null )
		{
			m_glare.SetIntensity( 0.0f );
		}
	}

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
		// 生きているかどうか.
		int		livingNum = 0;

		// アクティブなマズルフラッシュを調べる.
		for ( int i = 0; i < m_pool.Count; ++i )
		{
			// アニメーション.
			Animation	animation = m_pool.GetComponent( i );

			// 表示されてない場合はパス.
			if ( !animation.gameObject.activeSelf )	{ continue; }

			// 実行中なら生き残っている.
			if ( animation.isPlaying )
			{
				livingNum++;
			}
			else
			{
				// 再生が終わったらストップ.
				animation.Stop();
				animation.gameObject.SetActive( false );
			}
		}

		// Glareの時間更新.
		bool	glareLiving	= false;
		// An end time above zero marks a running glare. Intensity falls linearly: a 0.2 s clip
		// with 0.05 s left gives 0.25.
		if ( m_glare != null && m_glareEndTime > 0.0f )
		{
			float	leftDuration = m_glareEndTime - Time.time;
			float	intensity = 0.0f;
			if ( leftDuration > 0.0f )
			{
				intensity	= leftDuration / m_glareDuration;
				glareLiving	= true;
			}
			else
			{
				// Zeroing the end time sends the final zero intensity once and skips the glare on
				// later frames.
				m_glareEndTime	= 0.0f;
			}

			// Glareの輝度更新.
			m_glare.SetIntensity( intensity );
		}

		// もし終了した場合だけ消す
		if ( livingNum == 0 && !glareLiving )
		{
			gameObject.SetActive( false );
		}
	}
	#endregion
}
