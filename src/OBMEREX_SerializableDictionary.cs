/*
 * Lets a key-value list edited in the inspector be read as a Dictionary. A concrete subclass of
 * TableBase fixes the pair type, and GetTable builds the dictionary from the list once and caches
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// インスペクターで編集できる辞書。キーと値の組のリストを持ち、GetTableで辞書にして返す。
/// </summary>
public class OBMEREX_SerializableDictionary
{
	[Serializable]
	public class TableBase<TKey, TValue, TPair> where TPair : KeyAndValue<TKey, TValue>
	{
		[SerializeField]
		private List<TPair> list = new List<TPair>();

		private Dictionary<TKey, TValue> m_table;

		/// <summary>
		/// 辞書を返す。最初の呼び出しでリストから作る(同じキーは後の組が勝つ)
		/// </summary>
		public Dictionary<TKey, TValue> GetTable()
		{
			// The table is built only once, so later changes to the list are not seen here.
			if( m_table == null )
			{
				m_table = new Dictionary<TKey, TValue>();
				if( list != null )
				{
					foreach( TPair pair in list )
					{
						m_table[ pair.Key ] = pair.Value;
					}
				}
			}
			return m_table;
		}
	}

	[Serializable]
	public class KeyAndValue<TKey, TValue>
	{
		public TKey		Key;
		public TValue	Value;

		public KeyAndValue( TKey key, TValue value )
		{
			Key		= key;
			Value	= value;
		}
	}
}
