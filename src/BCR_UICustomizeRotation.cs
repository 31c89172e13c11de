//================ UICustomSampleRotationV3_ChildrenType を参照しています =====================

public class BCR_UICustomizeRotation  {
	private bool	m_isViewMode = false;	//!< ビューモードフラグ(IconSetView表示中かどうか)
	/// <summary>
	/// Each unit of horizontal drag turns the character 0.3 degrees; a delta.x of 10 lowers m_rotY
	/// by 3.
	/// </summary>
	private readonly float	m_dragForce = 0.3f;	//!< ドラック量に対するキャラ回転の圧倒係数
	private float	m_rotY = 145.0f;	//!< Y軸回転量
	// Use this for initialization
	public BCR_UICustomizeRotation() {
	}
	/// <summary>
	/// Overwrites the global UICamera drag callbacks, so any handlers set before this stop firing.
	/// It also resets the stored angle to 145.
	/// </summary>
	public void RotStart() {
		// CCameraDragと同じ手法で回す
		UICamera.onDragStart = this.OnDragStart;
		UICamera.onDragEnd = this.OnDragEnd;
		UICamera.onDrag = this.OnDrag;
		// 編集モードかどうか
		m_isViewMode = true;
		m_rotY = 145.0f;
	}

	/// <summary>
	/// Same as RotStart(), but the starting angle comes from the caller, such as a value saved
	/// earlier from GetRot.
	/// </summary>
	public void RotStart( float _rot ) {
		// CCameraDragと同じ手法で回す
		UICamera.onDragStart = this.OnDragStart;
		UICamera.onDragEnd = this.OnDragEnd;
		UICamera.onDrag = this.OnDrag;

		// 編集モードかどうか
		m_isViewMode = true;
		m_rotY = _rot;
	}
	
	public void SetDragFunction() {
		// 安全処理
		if ( BCR_OutGameManager.Instance == null || OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance == null ) { return; }

		// Returns early if the manager is missing. The character is then snapped to 145, but
		// m_rotY is left unchanged.
		OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().SetDragFunction();
		if ( OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacter() != null ) {
			OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacter().transform.SetEulerAnglesY(145);
		}
	}

	public void SetDragOff() {
		// 安全処理
		if ( BCR_OutGameManager.Instance == null || OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance == null ) { return; }

		// Makes only the menu call from SetDragFunction and leaves the character's angle alone.
		OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().SetDragFunction();
	}

	public float GetRot() {
		return m_rotY;
	}

	/*
	 * 	ドラッグ処理のメッセージ
	 */
	void OnDragStart(UnityEngine.GameObject go) {

		//タップしているものがUIならば以降を無効に
		if(UICamera.currentTouch.isOverUI == true)
			return;

		// アーティクルバーのドラッグ禁止処理
		if ( UICamera.lastTouchPosition.x <= 24 ) {
			// A drag that starts at x <= 24 turns rotation off for that drag only. OnDragEnd turns
			// it back on.
			m_isViewMode = false;	//ビューモード解除
		}

		BCR_OutGame_Character chara = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacter();
		// Dynamic bones are off while dragging and come back on in OnDragEnd.
		chara.SetEnableDynamicBone( false );
	}

	void OnDragEnd(UnityEngine.GameObject go) {

		m_isViewMode = true;	//ビューモードオン

		BCR_OutGame_Character chara = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacter();
		chara.SetEnableDynamicBone( true );
	}
	void OnDrag(UnityEngine.GameObject go, UnityEngine.Vector2 delta) {
		// ポップアップが開いてたら禁止
		if ( BCR_PopupManager.Instance.IsOpen() ) {
			return;
		}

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
		// The angle builds up with no wrapping. From 145, a drag with delta.x -50 gives 160.
		chara.transform.SetEulerAnglesY( m_rotY );
	}

}
