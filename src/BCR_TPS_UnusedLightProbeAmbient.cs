/*
 * Sets a global shader colour every frame, including in the editor because of ExecuteInEditMode.
 * Any shader reading that property follows m_lightColor as soon as it changes in the inspector.
 */
using UnityEngine;

//
//  T.P.S.
//
[ExecuteInEditMode]
[AddComponentMenu("BCR/TPS/TPS_UnusedLightProbeAmbient")]
public class BCR_TPS_UnusedLightProbeAmbient : MonoBehaviour {

	//====================================================================================================
	//TPS_UnusedLightProbeAmbientクラスのヘッダー
	//====================================================================================================
	#region メンバ変数

	public Color m_lightColor;

	#endregion

	//--------------------------------------------------
	//  構築フェイズ
	//--------------------------------------------------
	private void Start () {
	}

	//--------------------------------------------------
	//　更新
	//--------------------------------------------------
	private void Update () {

		// Setting the value each frame keeps it current even if something else overwrites the
		// global property.
		Shader.SetGlobalColor( "_UnusedLightProbeAmbient", m_lightColor );
	}
}
