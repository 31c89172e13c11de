using UnityEngine;

/// <summary>
/// レイキャスト結果
/// </summary>
public class BCR_TPS_RaycastHit {
	/// <summary>衝突したゲームオブジェクト</summary>
	public BCR_TPS_Object hitObject = null;
	/// <summary>衝突したコライダ</summary>
	public Collider hitCollider = null;
	/// <summary>衝突位置</summary>
	public Vector3 position;
	/// <summary>衝突面の法線</summary>
	public Vector3 normal;
	/// <summary>レイの生成元からの距離</summary>
	public float distance;
}
