/*
 * Acts as the scene component for one stage, registering itself with the manager singleton when it
 * wakes and preparing every script's commands at that point. After that it serves two kinds of
 * query: fixed stage data set in the inspector, and queries forwarded to the script chosen by
 * m_activeScriptIndex. When that index does not select a script, the forwarding methods fall back
 * to stage-level values, null or a shared empty list. This keeps callers free of null checks on
 * the script itself.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


//=============================================================================
/**
 *	TPSステージ
 */

[AddComponentMenu("BCR/TPS/TPS_Stage")]
public class BCR_TPS_Stage : BCR_TPS_SceneMerger
{
	//-------------------------------------------------------------
	[Serializable]
	public class Room
	{
		/// <summary>
		/// Entry points for one room; Area groups rooms so enemy entry points can be looked up per
		/// area and per room.
		/// </summary>
		public BCR_TPS_PathNode[]		enemyEntryPointList;
	}

	//-------------------------------------------------------------
	[Serializable]
	public class Area
	{
		public Room[]					roomList;
	}
	
	
	/***********************************************************/
	[SerializeField]
	private BCR_TPS_PathNode[]			m_playerEntryPointList;
	[SerializeField]
	private BCR_TPS_PathNode[]			m_enemyEntryPointList;
	[SerializeField]
	private Area[]						m_enemyEntryPointAreaList;
	[SerializeField]
	private Transform					m_playerGameClearLocator;

	[SerializeField]
	private List<AnimationClip>			m_playerExtraAnimationList;

	[SerializeField]
	private BCR_TPS_Script[]			m_scriptList;
	[SerializeField]
	private BCR_TPS_ObjectCulling		m_culling;
	[SerializeField]
	private float						m_viewAngle;

	/// <summary>
	/// Not serialized, so it starts at 0 and the first script is active until SetActiveScript is
	/// called.
	/// </summary>
	private int							m_activeScriptIndex;

	[SerializeField]
	private string						m_transporterAssetId = string.Empty;
	[SerializeField]
	private float						m_transporterSpeed = 20f;

	[SerializeField]
	private float						m_cameraLerpDuration = 0.1f;


	/***********************************************************/
	// Use this for initialization
	private void Awake()
	{
		// With no manager instance the stage is neither registered nor are its scripts prepared,
		// so SetupCommand never runs for them.
		BCR_TPS_Manager manager = BCR_TPS_Manager.Instance;
		if (manager != null)
		{
			manager.EntryStage(this);
			// Every script, active or not, prepares its commands once here, before any
			// UpdateScript call can reach it.
			for (int i = 0; i < m_scriptList.Length; i++)
			{
				m_scriptList[i].SetupCommand();
			}
		}
	}
	
	
	/***********************************************************/
	private BCR_TPS_Script GetScript(int a_index)
	{
		// Any index outside the array, negative included, yields null, which every caller below
		// treats as "no active script".
		return (0 <= a_index && a_index < m_scriptList.Length) ? m_scriptList[a_index] : null;
	}


	//! スクリプト取得
	public BCR_TPS_Script GetActiveScript()
	{
		return GetScript(m_activeScriptIndex);
	}


	//! スクリプト選択
	public void SetActiveScript(int a_scriptIndex)
	{
		// The index is not validated here; an out-of-range value only makes the script-dependent
		// queries fall back.
		m_activeScriptIndex = a_scriptIndex;
	}


	//! スクリプト更新
	public void UpdateScript()
	{
		BCR_TPS_Script script = GetScript(m_activeScriptIndex);
		if (script == null) return;

		script.UpdateCommand();
	}


	//! 字幕テキスト収集
	public string CollectCaptionText(int a_characterId)
	{
		// Gathers captions from all scripts in array order, not just the active one; each script
		// appends into the same builder.
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < m_scriptList.Length; i++)
		{
			m_scriptList[i].CollectCaptionText(a_characterId, builder);
		}
		return builder.ToString();
	}


	//! 敵演出情報取得
	private static readonly List<BCR_TPS_ScriptCommandEnemyEntry> EmptyEnemyEntryCommandList = new List<BCR_TPS_ScriptCommandEnemyEntry>();
	public List<BCR_TPS_ScriptCommandEnemyEntry> GetEnemyEntryCommandList()
	{
		BCR_TPS_Script script = GetScript(m_activeScriptIndex);
		return (script != null) ? script.GetEnemyEntryCommandList() : EmptyEnemyEntryCommandList;
	}


	//! 味方演出情報取得
	private static readonly List<BCR_TPS_ScriptCommandFriendEntry> FriendEnemyEntryCommandList = new List<BCR_TPS_ScriptCommandFriendEntry>();
	public List<BCR_TPS_ScriptCommandFriendEntry> GetFriendEntryCommandList()
	{
		BCR_TPS_Script script = GetScript(m_activeScriptIndex);
		return (script != null) ? script.GetFriendEntryCommandList() : FriendEnemyEntryCommandList;
	}

	public string GetTransporterAssetId()
	{
		return m_transporterAssetId;
	}
	public float GetTransporterSpeed()
	{
		return m_transporterSpeed;
	}


	//! プレイヤーのゲームクリア演出ロケーター
	public Transform GetPlayerGameClearLocator()
	{
		// The active script's locator wins; the stage's serialized locator is used when there is
		// no script or the script returns null.
		Transform locator = null;

		BCR_TPS_Script script = GetScript(m_activeScriptIndex);
		if (script != null) locator = script.GetPlayerGameClearLocator();
		
		if (locator == null)
		{
			locator = m_playerGameClearLocator;
		}

		return locator;
	}
	
	
	//! プレイヤーの進入点
	public BCR_TPS_PathNode GetPlayerEntryPoint()
	{
		BCR_TPS_PathNode entryPoint = null;

		BCR_TPS_Script script = GetScript(m_activeScriptIndex);
		if (script != null) entryPoint = script.GetPlayerEntryPoint();

		// Falls back to the first stage-level entry point; the result is null when the script
		// gives none and the list is null or empty.
		if (entryPoint == null && m_playerEntryPointList != null && m_playerEntryPointList.Length > 0)
		{
			entryPoint = m_playerEntryPointList[0];
		}
		
		return entryPoint;
	}

	
	//! プレイヤーの進入点リスト
	public BCR_TPS_PathNode[] GetPlayerEntryPointList()
	{
		return m_playerEntryPointList;
	}
	
	
	//! 敵の進入点リスト
	public BCR_TPS_PathNode[] GetEnemyEntryPointList()
	{
		return m_enemyEntryPointList;
	}
	
	
	//! 敵の進入点エリアリスト
	public Area[] GetEnemyEntryPointAreaList()
	{
		return m_enemyEntryPointAreaList;
	}
	
	
	//! プレイヤーの追加アニメーションクリップ
	public List<AnimationClip> GetPlayerExtraAnimationList()
	{
		return m_playerExtraAnimationList;
	}
	
	
	//! スクリプトコマンド検索
	public BCR_TPS_ScriptCommand FindCommand(BCR_TPS_ScriptCommand.Parameter a_param)
	{
		BCR_TPS_Script script = GetScript(m_activeScriptIndex);
		return (script != null) ? script.FindCommand(a_param) : null;
	}
	
	
	//! カリングの有効化
	public void SetCullingEnable(bool a_enabled)
	{
		// Culling is optional; with no component assigned the call does nothing.
		if (m_culling != null) m_culling.SetEnable(a_enabled);
	}
	
	public float GetLerpDuration()
	{
		return m_cameraLerpDuration;
	}


	public float GetViewAngle()
	{
		return m_viewAngle;
	}
}
