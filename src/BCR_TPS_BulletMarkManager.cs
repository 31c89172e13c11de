/*
 * Spawns a pooled bullet mark and plays a hit sound where a shot lands, choosing table entries by
 * the struck collider's surface attribute and by a level. Awake builds one object pool per table
 * entry, each m_bulletMarkPoolSize large and parented under this object, so pool i always belongs
 * to table entry i. Mark reads the collider's BCR_TPS_ColliderMaterial and, for each entry
 * matching both attribute and level, pops a mark from that entry's pool and plays that entry's
 * cue. Awake must run before Mark.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_BulletMarkManager")]
public class BCR_TPS_BulletMarkManager : MonoBehaviour {
	[System.Serializable]
	public class BulletMarkTable {
		public BCR_TPS_ColliderMaterial.Attribute	attribute;
		public int									level;
		public BCR_TPS_BulletMark					mark;
		public string								hitCueId;
	}
	public BulletMarkTable[]						m_bulletMarkAssetTable;
	public int										m_bulletMarkPoolSize;
	private BCR_TPS_ObjectPool<BCR_TPS_BulletMark>[]	m_bulletMarkPoolArray;

	private void Awake()
	{
		m_bulletMarkPoolArray = new BCR_TPS_ObjectPool<BCR_TPS_BulletMark>[m_bulletMarkAssetTable.Length];
		for(int i=0; i<m_bulletMarkAssetTable.Length; i++)
		{
			BCR_TPS_ObjectPool<BCR_TPS_BulletMark>	pool = new BCR_TPS_ObjectPool<BCR_TPS_BulletMark>();
			pool.Create(m_bulletMarkAssetTable[i].mark.gameObject, m_bulletMarkPoolSize);
			pool.SetParent(this.transform);
			m_bulletMarkPoolArray[i] = pool;
		}
	}
	public void Mark(Collider a_collider, Vector3 a_position, Vector3 a_normal, int a_level)
	{
		BCR_TPS_ColliderMaterial	material = a_collider.GetComponent<BCR_TPS_ColliderMaterial>();
		// Colliders without a BCR_TPS_ColliderMaterial get neither a mark nor a hit sound.
		if(material == null)
			return;

		BCR_TPS_ColliderMaterial.Attribute	attribute = material.GetAttribute();
		// The loop does not stop at the first match, so two entries with the same attribute and
		// level each spawn a mark and play a sound.
		for(int i=0; i<m_bulletMarkAssetTable.Length; i++)
		{
			if(m_bulletMarkAssetTable[i].attribute != attribute)
				continue;
			if(m_bulletMarkAssetTable[i].level != a_level)
				continue;
			BCR_TPS_BulletMark	mark = m_bulletMarkPoolArray[i].PopComponent();
			// The material's bullet mark flag is passed to the mark rather than checked here, so
			// the hit sound still plays when the flag is false.
			mark.Mark(a_position, a_normal, material.IsBulletMark());

			// hit sound
			BCR_TPS_Audio.Instance.Play(m_bulletMarkAssetTable[i].hitCueId, a_position);
		}
	}
}
