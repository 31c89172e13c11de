/*
 * Drives an aiming reticle. Each frame it follows the owner's equipped weapon and reload state,
 * and it spreads four guide markers apart by a gap. That gap comes from the weapon's dispersion,
 * plus an extra amount that eases in while the sight is moving. Callers move the sight with
 * SetPosition, which also decides whether it counts as moving. Lock and Unlock toggle a lock-on
 * circle, SetEffective recolors the meshes, and MarkDispersionGuide marks hit points using a fixed
 * pool of 32 markers that Awake creates and Update hides once their time runs out. Update does
 * nothing until SetOwner has supplied an owner.
 */
using UnityEngine;


[AddComponentMenu("BCR/TPS/TPS_UISight")]

public class BCR_TPS_UISight : MonoBehaviour {
	//================================================================
	//	定数宣言
	//================================================================
	private	const	int	DispersionGuideMax	=	32;

	//================================================================
	//	構造体
	//================================================================
	private class DispersionGuide {
		public GameObject	model;
		public Transform	transform;
		/// <summary>
		/// Real time at which UpdateDispersionGuide hides this marker; MarkDispersionGuide sets it.
		/// </summary>
		public float		endTime;
	}

	//================================================================
	//	メンバ変数
	//================================================================
	[SerializeField]	private	GameObject	m_lockOn;
	[SerializeField]	private	GameObject	m_lockOnCircle;
	[SerializeField]	private	GameObject	m_guideLeft;
	[SerializeField]	private	GameObject	m_guideUp;
	[SerializeField]	private	GameObject	m_guideRight;
	[SerializeField]	private	GameObject	m_guideDown;
	/// <summary>
	/// SetEffective rewrites only the RGB of these meshes and leaves their alpha as it is.
	/// </summary>
	[SerializeField]	private OBMEREX_MeshModifier[]	m_meshArray;
	[SerializeField]	private	float		m_guideIntervalMin;
	[SerializeField]	private	float		m_guideIntervalMax;
	/// <summary>
	/// Extra gap added at full movement; Update scales it by m_guideMoveTimer.
	/// </summary>
	[SerializeField]	private	float		m_guideExtendInterval;
	/// <summary>
	/// Seconds for the movement blend to go from 0 to 1; Start turns it into the per-second speed
	/// m_guideMoveSpeed.
	/// </summary>
	[SerializeField]	private	float		m_guideMoveTime;
	[SerializeField]	private	Color		m_normalColor			=	Color.white;
	[SerializeField]	private	Color		m_lockOnEnemyColor		=	Color.white;
	[SerializeField]	private	string		m_lockOnAudioId			=	string.Empty;
	[SerializeField]	private	GameObject	m_dispersionGuidePrefab;
	[SerializeField]	private	float		m_dispersionGuideDuration	=	0.25f;
	/// <summary>
	/// Scales a dispersion angle to a local offset; with the default 16, an angle of (1, 2) puts
	/// the marker at (32, 16).
	/// </summary>
	[SerializeField]	private	float		m_dispersionGuidePixelPerAngle	=	16.0f;
	[SerializeField]	private	GameObject	m_reloadIcon;
	[SerializeField]	private	Animation	m_reloadAnimation;
	
	
	private	Transform	m_transform;
	private	Animation	m_lockOnCircleAnimation;
	private	BCR_TPS_Actor	m_owner;
	private	BCR_TPS_Weapon	m_weapon;
	private	bool		m_locked;
	/// <summary>
	/// True when the last SetPosition moved the sight by more than one unit.
	/// </summary>
	private	bool		m_moved;
	private	float		m_guideInterval;
	/// <summary>
	/// Movement blend kept in 0..1; it rises while moving and falls back to 0 when not.
	/// </summary>
	private	float		m_guideMoveTimer;
	private	float		m_guideMoveSpeed;
	private	bool		m_effectiveAim;
	
	private DispersionGuide[] m_dispersionGuideList;
	/// <summary>
	/// Ring index of the pooled marker that MarkDispersionGuide reuses next.
	/// </summary>
	private	int			m_nextDispersionGuideIndex;



	//================================================================
	//	初期化
	//================================================================
	void Awake () {
        // 参照取得
		m_transform				=	GetComponent<Transform>();
		// Awake reads m_lockOnCircle before Start runs, so it has to be assigned in the inspector.
		m_lockOnCircleAnimation	=	m_lockOnCircle.GetComponent<Animation>();
		
		// 集弾可視化を作成
		CreateDispersionGuide();
	}

	//----------------------------------------------------------------
	void Start () {
		m_reloadAnimation.Stop();
		m_reloadIcon.SetActive(false);
		
		m_lockOnCircleAnimation.Stop();
		m_lockOnCircle.SetActive(false);
		
		// Reciprocal of the move time, so the blend takes m_guideMoveTime seconds to cross from 0
		// to 1.
		m_guideMoveSpeed	=	1.0f / m_guideMoveTime;
		m_guideMoveTimer	=	0.0f;
	}

	//================================================================
	//	更新
	//================================================================
	void Update () {
		// With no owner nothing updates; SetOwner supplies one.
		if ( m_owner == null ) {
			return;
		}
		
		BCR_TPS_Weapon	weapon = m_owner.GetEquipWeapon();
		// The interval is recomputed only when the equipped weapon changes, and dispersion is
		// mapped over 0..5. For example, 2.5 gives the midpoint of min and max, and Lerp clamps
		// anything above 5 to max.
		if ( weapon != m_weapon ) {
			m_weapon	=	weapon;
			float	dispersion	=	m_weapon.CalcDispersion();
			m_guideInterval	=	Mathf.Lerp( m_guideIntervalMin, m_guideIntervalMax, dispersion/5.0f );
		}
		
		
		if ( m_moved ) {
			// With m_guideMoveTime 0.2, the guides reach full extension after 0.2 seconds of
			// continuous movement and shrink back over the same time.
			m_guideMoveTimer	=	Mathf.Min( m_guideMoveTimer + m_guideMoveSpeed * BCR_TPS_Time.GetRealDeltaTime(), 1.0f );
		}
		else {
			m_guideMoveTimer	=	Mathf.Max( m_guideMoveTimer - m_guideMoveSpeed * BCR_TPS_Time.GetRealDeltaTime(), 0.0f );
		}
		// Example: an interval of 10, an extend of 6 and a timer of 0.5 give a gap of 13.
		float	guideInterval	=	m_guideInterval + m_guideExtendInterval*m_guideMoveTimer;

		// The four guides sit at the same gap on each side of the centre.
		m_guideLeft.transform.localPosition	=	new Vector3( -guideInterval,				0.0f,			0.0f );
		m_guideUp.transform.localPosition	=	new Vector3( 0.0f,							guideInterval,	0.0f );
		m_guideRight.transform.localPosition=	new Vector3( guideInterval,					0.0f,			0.0f );
		m_guideDown.transform.localPosition	=	new Vector3( 0.0f,							-guideInterval,	0.0f );
		
		bool	isReloading	=	m_owner.IsReloading();

		// The icon is toggled only on change, and the animation is stopped so the sampling below
		// alone drives its pose.
		if ( m_reloadIcon.activeSelf != isReloading ) {
			m_reloadAnimation.Stop();
			m_reloadIcon.SetActive( isReloading );
		}

		// The lock-on marker is hidden exactly while reloading; the comparison avoids redundant
		// SetActive calls.
		if ( m_lockOn.activeSelf == isReloading ) {
			m_lockOn.SetActive(!isReloading);
		}

		UpdateDispersionGuide();
		
		// The reload clip is scrubbed rather than played: its state is enabled, set to the reload
		// progress, sampled once and disabled. activeInHierarchy also skips this while the sight
		// itself is hidden.
		if ( isReloading && m_reloadIcon.activeInHierarchy ) {
			AnimationState	state	=	m_reloadAnimation[ m_reloadAnimation.clip.name ];
			state.enabled			=	true;
			state.normalizedTime	=	m_owner.GetReloadProgress();
			m_reloadAnimation .Sample();
			state.enabled			=	false;
		}
	}
	
	//================================================================
	//	操作
	//================================================================
	//----------------------------------------------------------------
	//	表示設定
	//----------------------------------------------------------------
	public void SetActive( bool a_isActive ) {
		this.gameObject.SetActive( a_isActive );
	}
	
	//----------------------------------------------------------------
	//	表示判定
	//----------------------------------------------------------------
	public bool IsActive() {
		return this.gameObject.activeSelf;
	}
	
	//----------------------------------------------------------------
	//	オーナー設定
	//----------------------------------------------------------------
	public void SetOwner( BCR_TPS_Actor a_owner ) {
		m_owner	=	a_owner;		
		// Clearing the cached weapon makes the next Update recompute the guide interval for the
		// new owner.
		m_weapon	=	null;
	}
	
	//----------------------------------------------------------------
	//	照準の位置を設定
	//----------------------------------------------------------------
	public void SetPosition( Vector2 a_position ) {
		// Movement is measured against the old position before it is overwritten; a jump longer
		// than one unit counts as moving.
		Vector2	vec	=	a_position - (Vector2)m_transform.position;
		if ( vec.sqrMagnitude > 1.0 * 1.0 ) {
			m_moved	=	true;
		}
		else {
			m_moved	=	false;
		}

		// Only x and y change, so the sight keeps its depth.
		Vector3	pos	=	m_transform.position;
		pos.x	=	a_position.x;
		pos.y	=	a_position.y;
		m_transform.position	=	pos;
	}

	//----------------------------------------------------------------
	//	照準の位置を取得
	//----------------------------------------------------------------
	public Vector3	GetPosition() {
		return	m_transform.position;
	}
	
	//----------------------------------------------------------------
	//	ロックオン
	//----------------------------------------------------------------
	public void	Lock() {
		m_lockOnCircle.gameObject.SetActive(true);
		
		// Rewind after Play restarts the circle animation from its start even if it was already
		// running.
		m_lockOnCircleAnimation.Play();
		m_lockOnCircleAnimation.Rewind();
		// The sound plays on every Lock call, including repeated calls while already locked.
		BCR_TPS_Audio.Instance.Play( m_lockOnAudioId );
		
		m_locked	=	true;
	}
	
	//----------------------------------------------------------------
	//	ロックオン解除
	//----------------------------------------------------------------
	public void	Unlock() {
		// Calling Unlock without a prior Lock does nothing.
		if ( m_locked == false ) {
			return;
		}
		
		m_lockOnCircleAnimation.Stop();
		m_lockOnCircle.SetActive(false);
		
		m_locked	=	false;
	}

	//----------------------------------------------------------------
	//	照準の状態を設定(有効な標的か)
	//----------------------------------------------------------------
	public void	SetEffective( bool a_effectiveAim ) {
		// Colors are written only on a change. Because m_effectiveAim starts false, an early
		// SetEffective(false) leaves the meshes at their initial colour.
		if(m_effectiveAim != a_effectiveAim){
			m_effectiveAim = a_effectiveAim;
			
			Color color = m_effectiveAim ? m_lockOnEnemyColor : m_normalColor;
			for(int i=0;i<m_meshArray.Length;++i){
				m_meshArray[i].m_color.r = color.r;
				m_meshArray[i].m_color.g = color.g;
				m_meshArray[i].m_color.b = color.b;
			}
		}
	}
	
	
	//----------------------------------------------------------------
	//	集弾可視化を作成
	//----------------------------------------------------------------
	private void	CreateDispersionGuide() {
		m_dispersionGuideList	=	new DispersionGuide[DispersionGuideMax];

		for ( int ii = 0; ii < m_dispersionGuideList.Length; ++ii ) {
			DispersionGuide	guide	=	new	DispersionGuide();
			
			// Each marker takes the sight's layer so the same camera setup renders it.
			guide.model	=	GameObject.Instantiate( m_dispersionGuidePrefab ) as GameObject;
			guide.model.layer	=	this.gameObject.layer;
			guide.model.SetActive(false);
			guide.transform	=	guide.model.GetComponent<Transform>();
			// Passing false keeps the prefab's local values, so localPosition later is relative to
			// the sight.
			guide.transform.SetParent( m_transform, false );
			
			m_dispersionGuideList[ii]	=	guide;
		}
	}
	
	
	//----------------------------------------------------------------
	//	集弾可視化を更新
	//----------------------------------------------------------------
	private void	UpdateDispersionGuide() {
		float	time	=	BCR_TPS_Time.GetRealTime();
		for ( int ii = 0; ii < m_dispersionGuideList.Length; ++ii ) {
			DispersionGuide	guide	=	m_dispersionGuideList[ii];
			
			if ( guide.model.activeSelf == false ) {
				continue;
			}
			
			// A marker stays visible until real time reaches its endTime.
			if ( time < guide.endTime ) {
				continue;
			}

			guide.model.SetActive(false);
		}
	}
	
	//----------------------------------------------------------------
	//	集弾点を可視化
	//----------------------------------------------------------------
	public void MarkDispersionGuide( Vector2 a_dispersionAngle ) {
		DispersionGuide	guide	=	m_dispersionGuideList[ m_nextDispersionGuideIndex ];
		// The index wraps around the ring, so the 33rd mark reuses marker 0 and cuts it short if
		// it is still showing.
		m_nextDispersionGuideIndex	=	(m_nextDispersionGuideIndex+1) % m_dispersionGuideList.Length;
		
		guide.model.SetActive(true);
		guide.endTime	=	BCR_TPS_Time.GetRealTime() + m_dispersionGuideDuration;
		
		// Angle y maps to horizontal and angle x to vertical; z is offset by -1 from the sight's
		// plane.
		Vector3	localPos	=	new Vector3( a_dispersionAngle.y * m_dispersionGuidePixelPerAngle, a_dispersionAngle.x * m_dispersionGuidePixelPerAngle, -1.0f );
		guide.transform.localPosition	=	localPos;
	}
}
