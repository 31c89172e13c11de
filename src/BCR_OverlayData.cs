/*
 * Serialized asset that maps overlay prefabs to a scene ID, a popup window ID or a fixed
 * OverlayAny ID, in separate lists. The getters return the stored lists themselves, not copies.
 * Each scene entry holds several prefabs, each with its own ID and lock flag, read by position
 * through GetOverlay, GetLock and GetID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BCR_OverlayData : ScriptableObject
{
	[SerializeField]
	private List<BCR_OverlayDataScene>		m_Scene		= null;
	[SerializeField]
	private List<BCR_OverlayDataPopup>		m_Popup		= null;

	[SerializeField]
	private List<BCR_OverlayDataSceneAny>	m_SceneAny	= null;
	[SerializeField]
	private List<BCR_OverlayDataPopupAny>	m_PopupAny	= null;

	[SerializeField]
	private List<BCR_OverlayDataAny>		m_Any		= null;

	public List<BCR_OverlayDataPopup> GetDataPopup()
	{
		return m_Popup;
	}
	
	public List<BCR_OverlayDataScene> GetDataScene()
	{
		return m_Scene;
	}

	public List<BCR_OverlayDataPopupAny> GetDataPopupAny()
	{
		return m_PopupAny;
	}
	
	public List<BCR_OverlayDataSceneAny> GetDataSceneAny()
	{
		return m_SceneAny;
	}

	public List<BCR_OverlayDataAny> GetDataOverlayAny()
	{
		return m_Any;
	}

	[System.Serializable]
	public class BCR_OverlayDataPopup
	{
		public int			m_WindowID	= 0;
		public GameObject	m_Overlay	= null;
	}

	[System.Serializable]
	public class BCR_OverlayDataSceneAny
	{
		public BCR_SceneManager.SCENE_ID	m_SceneID	= 0;
		public GameObject					m_Overlay	= null;
	}

	[System.Serializable]
	public class BCR_OverlayDataPopupAny
	{
		public int			m_WindowID	= 0;
		public GameObject	m_Overlay	= null;
	}

	[System.Serializable]
	public class BCR_OverlayDataAny
	{
		public OverlayAny	m_Id		= OverlayAny.MULTI_BATTLE_OPEN;
		public GameObject	m_Overlay	= null;
	}

	[System.Serializable]
	public class BCR_OverlayDataScene
	{
		public BCR_SceneManager.SCENE_ID		m_SceneID		= BCR_SceneManager.SCENE_ID.NONE;
        public List<BCR_OverlayScenePrefab> m_ScenePrefab;

        /// <summary>
        /// _id is a position in m_ScenePrefab, not an m_id value; GetID turns a position into that
        /// entry's m_id. A position outside the list throws ArgumentOutOfRangeException.
        /// </summary>
        public GameObject GetOverlay(int _id)
        {
            return m_ScenePrefab[_id].m_Overlay;
        }
        public bool GetLock(int _id)
        {
            return m_ScenePrefab[_id].m_lock;
        }
        public int GetID(int _id)
        {
            return m_ScenePrefab[_id].m_id;
        }
	}
    [System.Serializable]
	public class BCR_OverlayScenePrefab
	{
		public int				m_id		= 0;
		public bool				m_lock		= false;
		public GameObject		m_Overlay	= null;
	}

	/**
	 * @brief 特定のシーンで使用する固定タイプのオーバーレイプレハブID
	 */
	public enum OverlayAny
	{
		MULTI_BATTLE_OPEN = 0,
		CUSTOMIZE_BUILDUP_ARMOUR,
		CUSTOMIZE_BUILDUP_LOADOUT,
	}

	/// <summary>
	/// NUM comes after the last member, so its value, 6, equals the number of members before it.
	/// </summary>
	public enum OverlayTopRandom
	{
		LOADOUT = 0,//ロードアウト招集
		ARMOUR,//アーマー招集
		Phisical,//フィギュア招集
		SINGLE_BATTLE,//シングルバトル
		MULTI_BATTLE,//マルチバトル
		MENU,//メニュー
		NUM,
	}
}
