/*
 * A singleton that maps a popup id to a prefab. It scans the serialized controller array in order
 * and returns the GameObject of the first controller whose integer id equals the requested enum
 * value.
 */
#region Namespaces

using System.Linq;
using UnityEngine;
using OBMEREX;

#endregion Namespaces

/// <summary>
/// ポップアップのプレハブを管理.
/// </summary>
public class BCR_PopupOutGamePrefab : OBMEREX_SingletonMonoBehaviour<BCR_PopupOutGamePrefab>
{
	#region Serialize Fields

	/// <summary> ポップアップのプレハブ </summary>
	[SerializeField]
	protected OBMEREX_PopupController[]	m_prefabs;

	#endregion

	#region Functions

	/// <summary> プレハブを取る </summary>
	public UnityEngine.GameObject	SearchPopupPrefab( BCR_CommonPopup _id )
	{
		// Custom is never searched for and always yields null.
		if( _id == BCR_CommonPopup.Custom )
		{
			return null;
		}

		if( m_prefabs.IsNullOrEmpty() )
		{
			Debug.LogError( "popup prefab list is empty!!" );
			return null;
		}

		// When ids repeat, the earliest array entry wins. A missing id returns null without
		// logging, unlike an empty array.
		OBMEREX_PopupController	controller	= m_prefabs.FirstOrDefault( c => c.GetId() == (int)_id );
		if( controller == null )
		{
			return null;
		}

		return controller.gameObject;
	}

	#endregion
}
