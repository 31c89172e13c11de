/*
 * Holds per-collider surface data for bullet hits: an attribute that selects the bullet mark
 * manager's table entries, and a flag, true by default, that is passed on to each spawned mark.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_ColliderMaterial")]
public class BCR_TPS_ColliderMaterial : MonoBehaviour {
	public enum Attribute {
		Concrete,
		Wood,
		Steel,
		Sand,
		Etc,
		Water
	}
	[SerializeField]
	private Attribute	m_attribute;
	[SerializeField]
	private bool		m_isBulletMark = true;

	public void SetAttribute(Attribute a_attribute)
	{
		m_attribute = a_attribute;
	}
	public Attribute GetAttribute()
	{
		return m_attribute;
	}
	public bool IsBulletMark()
	{
		return m_isBulletMark;
	}
	public void SetBulletMark(bool a_isBulletMark)
	{
		m_isBulletMark = a_isBulletMark;
	}
}
