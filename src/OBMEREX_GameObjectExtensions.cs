/*
 * Adds two GameObject helpers: a recursive depth-first search by name, and instantiating a prefab
 * as a child with its local transform reset.
 */
using UnityEngine;

/// <summary>
/// Provides extensions for GameObject.
/// </summary>
public static class OBMEREX_GameObjectExtensions
{
	/// <summary>
	/// 自身と子孫から名前で探す(深さ優先)。includeInactiveがfalseなら非アクティブな物とその下は探さない
	/// </summary>
	public static GameObject FindDeep( this GameObject self, string name, bool includeInactive = false )
	{
		if( !includeInactive && !self.activeSelf )
		{
			return null;
		}
		if( self.name == name )
		{
			return self;
		}
		// Children are visited in sibling order, so with duplicate names the first one found in
		// the earliest branch is returned.
		foreach( Transform child in self.transform )
		{
			GameObject found = child.gameObject.FindDeep( name, includeInactive );
			if( found != null )
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// プレハブを子として生成する。ローカルの位置、回転、スケールは初期値で、レイヤーは親と同じ
	/// </summary>
	public static GameObject AddChild( this GameObject parent, GameObject prefab )
	{
		GameObject child = Object.Instantiate( prefab ) as GameObject;
		if( child != null )
		{
			Transform t		= child.transform;
			// Setting parent keeps the world transform, so the local values are reset afterwards.
			t.parent		= parent.transform;
			t.localPosition	= Vector3.zero;
			t.localRotation	= Quaternion.identity;
			t.localScale	= Vector3.one;
			child.layer		= parent.layer;
		}
		return child;
	}
}
