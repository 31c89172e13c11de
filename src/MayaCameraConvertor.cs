// NGUIのスクリプトを参考にさせてもらいました. (UICamera.cs)

using UnityEngine;


//----------------------------------------------------------
// Mayaベースのカメラ挙動へ変更するスクリプト.
//----------------------------------------------------------
[ExecuteInEditMode]
public class MayaCameraConvertor : MonoBehaviour {

	/// <summary>
	/// This must be assigned, because LateUpdate dereferences it every frame, in edit mode too
	/// because of ExecuteInEditMode.
	/// </summary>
	public Camera		_camera ;		// 視野角を変更するカメラ.



	//-------------------------------------------------------------------------.
	void	Awake()
	{
	
	}


	//-------------------------------------------------------------------------.
	// 後処理.
	void LateUpdate ()
	{
		// The local z scale is read as the field of view in degrees, so a z scale of 60 gives a
		// 60-degree view.
		_camera.fieldOfView = transform.localScale.z ;
	}
}
