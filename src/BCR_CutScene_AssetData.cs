/*
 * A serializable record naming an asset and holding its list of cut-scene object assets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[System.Serializable]
[RequireComponent(typeof(BCR_CutScene_Manager))]
public class BCR_CutScene_AssetData
{
	public string							m_assetName;
	public List<BCR_CutScene_ObjectAsset>	m_objectAssetList = new List<BCR_CutScene_ObjectAsset>();

	public BCR_CutScene_AssetData()
	{
		m_assetName = String.Empty;
	}

	public void AddAssetDataList(BCR_CutScene_ObjectAsset asset_data)
	{
		// The list is recreated if it is null. Null entries and duplicates are still added.
		if( m_objectAssetList == null )
		{
			m_objectAssetList = new List<BCR_CutScene_ObjectAsset>();
		}
		if( m_objectAssetList != null )
		{
			m_objectAssetList.Add(asset_data);
		}
	}
}
