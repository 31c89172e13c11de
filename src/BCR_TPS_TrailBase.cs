using UnityEngine;
 
/// <summary>
/// 軌跡描画の基底クラス.
/// </summary>
public abstract class BCR_TPS_TrailBase : MonoBehaviour
{
	//-------------------------------------------------------------------------
	/// <summary>
	/// 開始.
	/// </summary>
	public abstract void Begin( Vector3 a_relativeVelocity );

	/// <summary>
	/// 終了.
	/// </summary>
	public abstract void End();
}
