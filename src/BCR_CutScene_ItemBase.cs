using UnityEngine;

/// <summary>
/// Empty MonoBehaviour. Its Start and Update do nothing.
/// </summary>
public class BCR_CutScene_ItemBase : MonoBehaviour
{
	//--------------------------------------------------------------
	// メンバー変数
	//--------------------------------------------------------------
	/// <summary>
	/// OnEnter (initial Event)
	/// </summary>
	private void Start()
	{
	}

	/// <summary>
	/// Update
	/// </summary>
	private void Update()
	{
	}
}
