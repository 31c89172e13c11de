/*
 * Extension methods on Transform that set one part of the local position, the local scale or the
 * world rotation while keeping the rest, reparent without changing the local values, and search
 * descendants by name.
 */
using UnityEngine;

/// <summary>
/// Provides extensions for Transform.
/// </summary>
public static class OBMEREX_TransformExtensions
{
	public static void SetLocalPosition( this Transform t, float x, float y, float z )
	{
		t.localPosition = new Vector3( x, y, z );
	}

	public static void SetLocalPositionX( this Transform t, float x )
	{
		Vector3 p = t.localPosition;
		// Vector3 is a struct, so the position is read, rebuilt and written back whole; assigning
		// to localPosition.x directly does not compile.
		t.localPosition = new Vector3( x, p.y, p.z );
	}

	public static void SetLocalPositionY( this Transform t, float y )
	{
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3( p.x, y, p.z );
	}

	public static void SetLocalPositionZ( this Transform t, float z )
	{
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3( p.x, p.y, z );
	}

	public static void AddLocalPositionX( this Transform t, float x )
	{
		t.SetLocalPositionX( t.localPosition.x + x );
	}

	public static void AddLocalPositionY( this Transform t, float y )
	{
		t.SetLocalPositionY( t.localPosition.y + y );
	}

	public static void SetLocalScale( this Transform t, float x, float y, float z )
	{
		t.localScale = new Vector3( x, y, z );
	}

	public static void SetLocalScaleX( this Transform t, float x )
	{
		Vector3 s = t.localScale;
		t.localScale = new Vector3( x, s.y, s.z );
	}

	/// <summary>
	/// ワールドのY軸回転を設定する
	/// </summary>
	public static void SetEulerAnglesY( this Transform t, float y )
	{
		// eulerAngles are derived from the rotation, so x and z come back in the range 0 to 360;
		// an x set as -10 reads back as 350.
		Vector3 e = t.eulerAngles;
		t.eulerAngles = new Vector3( e.x, y, e.z );
	}

	/// <summary>
	/// 親を変えても、ローカルの位置、回転、スケールをそのまま保つ
	/// </summary>
	public static void SetParentKeepLocalTransform( this Transform t, Transform parent )
	{
		// Assigning parent keeps the world pose and changes the local values, so the local values
		// are saved first and restored afterward.
		Vector3		position	= t.localPosition;
		Quaternion	rotation	= t.localRotation;
		Vector3		scale		= t.localScale;
		t.parent		= parent;
		t.localPosition	= position;
		t.localRotation	= rotation;
		t.localScale	= scale;
	}

	/// <summary>
	/// 子孫から名前で探す(深さ優先)。見つからなければnull
	/// </summary>
	public static Transform FindRecursively( this Transform t, string name )
	{
		// A child is tested before its subtree, and a whole subtree is searched before the next
		// sibling, so a deep match under an earlier child wins over a later sibling.
		foreach( Transform child in t )
		{
			if( child.name == name )
			{
				return child;
			}
			Transform found = child.FindRecursively( name );
			if( found != null )
			{
				return found;
			}
		}
		return null;
	}
}
