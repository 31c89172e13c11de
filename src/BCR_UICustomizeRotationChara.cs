/*
 * Turns the outgame character about Y using the same drag math as BCR_UICustomizeRotation. Drags
 * arrive as NGUI messages sent to this GameObject, not through global UICamera callbacks. Start
 * anchors the sprite's top to the status bar and turns on view mode, and SetRot and GetRot carry
 * the angle in and out.
 */
using UnityEngine;

//================ UICustomSampleRotationV3_ChildrenType を参照しています =====================

public class BCR_UICustomizeRotationChara : MonoBehaviour {
	public UISprite m_anchor;

	private bool	m_isViewMode = false;	//!< ビューモードフラグ(IconSetView表示中かどうか)
	private readonly float	m_dragForce = 0.3f;	//!< ドラック量に対するキャラ回転の圧倒係数
	
	private float	m_rotY = 145.0f;	//!< Y軸回転量
	// Use this for initialization
	void Start() 
	{
		this.m_anchor.topAnchor.target = BCF_OutGame_StatusBar.Instance.gameObject.transform;
		// The target is set first so that resetting and updating the anchors applies it at once.
		this.m_anchor.ResetAnchors();
		this.m_anchor.UpdateAnchors();

		this.m_isViewMode = true;	//ビューモードオン
	}
	
	// Update is called once per frame
	void Update () {
	}

	/*
	 * 	ドラッグ処理のメッセージ
	 */
	void OnDragStart() {
		// アーティクルバーのドラッグ禁止処理
		if ( UICamera.lastTouchPosition.x <= 24 ) {
			// A drag that starts at the left edge (x <= 24) is ignored until OnDragEnd.
			m_isViewMode = false;	//ビューモード解除
		}

		BCR_OutGame_Character chara = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacter();
		chara.SetEnableDynamicBone( false );
	}

	void OnDragEnd() {
		m_isViewMode = true;	//ビューモードオン
		
		BCR_OutGame_Character chara = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacter();
		chara.SetEnableDynamicBone( true );
	}
	void OnDragOut(GameObject go) {
	}
	void OnDrag(Vector2 delta) {
		//ビューモードでない場合は処理を行わない
		if (m_isViewMode == false)
			return;	

		// メニューが開いてたら禁止
		if ( BCF_OutGame_StatusBar.IsOpenMenu() ) {
			return;
		}

		//ドラックした量に応じて回転
		m_rotY -= delta.x * m_dragForce;
		
		//回転を反映する
		BCR_OutGame_Character chara = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacter();
		chara.transform.SetEulerAnglesY( m_rotY );
	}

	public void SetRot( float _rot ) {
		// This only stores the angle. The character turns to it on the next drag.
		m_rotY = _rot;
	}
	
	public float GetRot() {
		return m_rotY;
	
	}
}
