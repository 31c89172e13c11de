/*
 * Groups the wig's DynamicBone components and forwards each setting to every one of them. It also
 * parents the wig to a given transform with a reset local pose, or unparents it.
 */
using UnityEngine;
using System.Collections.Generic;



public class BCR_Character_Wig : MonoBehaviour
{
	[SerializeField] private	BCR_Character_DynamicBone[] m_dynamicBoneList;
	[SerializeField] private	Vector3	m_dyingForce = Vector3.zero;

	/// <summary>
	/// DynamicBoneのコライダーリストを上書きする
	/// </summary>
	public void	SetDynamicBoneColliderList( List<DynamicBoneCollider> a_colliders )
	{
		// A null bone array makes every forwarding method a no-op.
		if( m_dynamicBoneList != null )
		{
			for (int i = 0; i < m_dynamicBoneList.Length; ++i)
			{
				// Every bone gets the same list reference, so later changes to that list reach all
				// of them.
				m_dynamicBoneList[i].m_Colliders = a_colliders;
			}
		}
	}

	/// <summary>
	/// DynamicBoneの初期化
	/// </summary>
	public void	ResetDynamicBone()
	{
		if( m_dynamicBoneList != null )
		{
			for (int i = 0; i < m_dynamicBoneList.Length; ++i)
			{
				m_dynamicBoneList[i].InitTransforms();
				m_dynamicBoneList[i].ResetParticlesPosition();
			}
		}
	}

	/// <summary>
	/// DynamicBoneの演算元Transformを設定する
	/// </summary>
	public void SetDynamicBoneSimulationRoot( Transform a_root )
	{
		if( m_dynamicBoneList != null )
		{
			for (int i = 0; i < m_dynamicBoneList.Length; ++i)
			{
				m_dynamicBoneList[i].SetSimulationRoot( a_root );
			}
		}
	}

	/// <summary>
	/// 瀕死のDynamicBoneを有効/無効にする
	/// </summary>
	public void SetDynamicBoneDyingForceEnable( bool a_enabled )
	{
		if( m_dynamicBoneList != null )
		{
			// Disabling writes a zero force, which replaces any force set elsewhere on these
			// bones.
			Vector3	force = a_enabled ? m_dyingForce : Vector3.zero;
			for (int i = 0; i < m_dynamicBoneList.Length; ++i)
			{
				m_dynamicBoneList[i].m_Force = force;
			}
		}
	}

	/// <summary>
	/// 指定したTransformに付ける
	/// </summary>
	public void	Attach( Transform a_parent )
	{
		Transform	tr = GetComponent<Transform>();
		// SetParent with false keeps local values, which the next lines then zero so the wig sits
		// exactly on the parent.
		tr.SetParent( a_parent, false );
		tr.localPosition = Vector3.zero;
		tr.localRotation = Quaternion.identity;
		tr.localScale = Vector3.one;
	}

	/// <summary>
	/// 親Transformから切り離す
	/// </summary>
	public void	Detach()
	{
		// Assigning parent keeps the world position and rotation.
		transform.parent = null;
	}

	/// <summary>
	/// Rendererを返す
	/// </summary>
	public Renderer GetRenderer()
	{
		// This can return the wig's own renderer or the first one found among its children, and
		// returns null if there is none.
		return GetComponentInChildren<Renderer>();
	}

}
