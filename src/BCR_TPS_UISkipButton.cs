/*
 * A touchable button whose Raycast reports a hit on its own collider only while its object is
 * active in the hierarchy and the component is enabled. SetVisible shows or hides the whole
 * object, while SetEnable toggles the component and tints the mesh white or grey to match.
 */
using UnityEngine;


//!	UIボタン
public class BCR_TPS_UISkipButton : MonoBehaviour {
    //================================================================
    //	メンバ変数
    //================================================================
	[SerializeField] OBMEREX_MeshModifier	m_meshModifier	=	null;
	[SerializeField] Collider			m_collider		=	null;


	//================================================================
	//	操作
	//================================================================
	//----------------------------------------------------------------
	//	レイキャストでタッチ判定
	//----------------------------------------------------------------
	public bool Raycast( Ray a_ray ) {
		// A hidden button never reports a touch.
		if ( gameObject.activeInHierarchy == false ) {
			return	false;
		}
		
		// After SetEnable(false) the button stays visible but cannot be touched.
		if( this.enabled == false ) {
			return	false;
		}
		
		RaycastHit	hit;
		// Collider.Raycast tests only this collider, not the whole scene, with no distance limit;
		// the hit details are discarded.
		return	m_collider.Raycast( a_ray, out hit, float.MaxValue );
	}
	
	//----------------------------------------------------------------
	//	表示状態の設定
	//----------------------------------------------------------------
	public void	SetVisible( bool a_visible ) {
		this.gameObject.SetActive( a_visible );
	}
	
	//----------------------------------------------------------------
	//	有効状態の設定
	//----------------------------------------------------------------
	public void	SetEnable( bool a_enabled ) {
		this.enabled		=	a_enabled;
		// Grey marks the disabled state; the colour is pushed through the mesh modifier on every
		// call.
		m_meshModifier.SetColor( a_enabled? Color.white : Color.grey );
	}
	




	//================================================================
	//	初期化
	//================================================================
	void Start () {
	}

	//================================================================
	//	更新
	//================================================================
	void Update () {
	}
}
