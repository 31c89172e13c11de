using UnityEngine;

/// <summary>
/// アタッチ用クラス.
/// </summary>
public class BCR_TPS_Accessory : MonoBehaviour
{
	/// <summary>
	/// アタッチノード名称
	/// </summary>
	public string	attachNodeName;

	/// <summary>
	/// アタッチオフセット
	/// </summary>
	public Vector3	attachOffset;

	/// <summary>
	/// アタッチ回転オフセット
	/// </summary>
	public Vector3	attachRotate;

	/// <summary>
	/// 壊れる建物かどうかを設定する.
	/// </summary>
	private BCR_TPS_Breakable	m_breakable;

	//-------------------------------------------------------------------------
	/// <summary>
	/// アタッチ.
	/// </summary>
	public void Attach( Transform a_target )
	{
		// The node is searched for by name anywhere below the target. If no node has that name,
		// the accessory is left where it is.
		Transform	target	= a_target.FindRecursively( attachNodeName );
		if ( target == null ) { return; }

		transform.parent		= target;
		transform.localPosition	= attachOffset;
		transform.localRotation	= Quaternion.Euler( attachRotate );
		transform.localScale	= Vector3.one;
	}

	/// <summary>
	/// 壊れる建物かどうかを返す.
	/// </summary>
	public BCR_TPS_Breakable GetBreakable() { return m_breakable; }

	/// <summary>
	/// 初期化処理.
	/// </summary>
	private void Awake()
	{
		// This object needs a BCR_TPS_Breakable component on the same object, because its result
		// is used on the next line without any check.
		m_breakable	= GetComponent<BCR_TPS_Breakable>();

		// シネマティック演出の最中に、壊したら、部品を更新して表示する設定.
		m_breakable.SetBaseModelResetOnCutScene( true );
	}
}
