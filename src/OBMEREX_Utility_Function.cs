/*
 * Sets a layer on a GameObject and, by recursing through its transform, on every descendant,
 * whether active or not.
 */
using UnityEngine;

/// <summary>
/// 汎用関数
/// </summary>
public static class OBMEREX_Utility_Function
{
	/// <summary>
	/// オブジェクトと子孫すべて(非アクティブを含む)のレイヤーを設定する
	/// </summary>
	public static void SetLayerInChildren( GameObject a_gameObject, int a_layer )
	{
		if( a_gameObject == null )
		{
			return;
		}
		a_gameObject.layer = a_layer;
		foreach( Transform child in a_gameObject.transform )
		{
			SetLayerInChildren( child.gameObject, a_layer );
		}
	}
}
