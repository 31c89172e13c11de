/*
 * Registers itself with BCR_TPS_Manager and keeps one object pool of effect instances per
 * configured entry, keyed by the entry's id. PopEffect hands out the next pooled effect for an id,
 * or logs an error and returns null for an empty or unknown id. StopAllEffect calls Stop on every
 * instance in every pool. If no manager instance exists at Awake, the component disables itself
 * and builds no pools.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BCR_TPS_EffectManager : MonoBehaviour
{
	[Serializable]
	public class EffectEntry
	{
		public BCR_TPS_Effect	effectPrefab;
		public string			id = string.Empty;
		/// <summary>
		/// Number of instances created for this entry's pool.
		/// </summary>
		public int				capacity = 1;
	}
	public List<EffectEntry>					m_effectEntryList = new List<EffectEntry>();
	private Dictionary<string,BCR_TPS_ObjectPool<BCR_TPS_Effect>>	m_effectTable;
	private BCR_TPS_Manager						m_manager;

	public BCR_TPS_Effect PopEffect(string a_id)
	{
		BCR_TPS_ObjectPool<BCR_TPS_Effect>	pool;
		if(string.IsNullOrEmpty(a_id) == true || m_effectTable.TryGetValue(a_id, out pool) == false)
		{
			Debug.LogError("Invalid effect id = " + a_id);
			// Callers must handle a null effect for a bad id.
			return	null;
		}

		return pool.PopComponent();
	}
	public void StopAllEffect()
	{
		foreach(BCR_TPS_ObjectPool<BCR_TPS_Effect> pool in m_effectTable.Values)
		{
			for(int i=0; i<pool.Count; ++i)
			{
				BCR_TPS_Effect	effect = pool.GetComponent(i);
				// Stop also deactivates each effect and restores its first parent.
				effect.Stop();
			}
		}
	}
	public List<EffectEntry> GetEffectEntryList()
	{
		return	m_effectEntryList;
	}
	private void Awake()
	{
		// BCR_TPS_Manager に登録する。
		m_manager = BCR_TPS_Manager.Instance;
		if(m_manager == null)
		{
			this.enabled = false;
			return;
		}
		m_manager.EntryEffectManager(this);

		m_effectTable = new Dictionary<string, BCR_TPS_ObjectPool<BCR_TPS_Effect>>();
		for(int i=0; i<m_effectEntryList.Count; ++i)
		{
			BCR_TPS_ObjectPool<BCR_TPS_Effect>	pool = new BCR_TPS_ObjectPool<BCR_TPS_Effect>();
			EffectEntry	entry = m_effectEntryList[i];
			pool.Create(entry.effectPrefab.gameObject, entry.capacity);
			pool.SetParent(this.transform);

			// Dictionary.Add throws on a duplicate id, which ends the loop and leaves later
			// entries without a pool.
			m_effectTable.Add(entry.id, pool);
		}
	}

	private void Start()
	{
	}
	private void Update()
	{
	}
}
