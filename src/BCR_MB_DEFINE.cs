/*
 * Defines the phase and result codes of an MB session and a container, BCR_WebSocketDatabase, for
 * its WsMb records: room, users, enemies, events, chat and results. Its getters cast the raw
 * integers in m_system into those enums. ResetDatabase replaces or clears every field.
 */
using UnityEngine;
using OBMEREX.Network.WsTask;

using System.Collections.Generic;

using BCR.Network.WsTask;

public class BCR_MB_DEFINE
{
	// 情勢状態
	public enum STATE
	{
		/// <summary>
		/// -1 is the value ResetDatabase writes into mb_state, so a freshly reset database reports
		/// None from GetMbState.
		/// </summary>
		None					= -1,
		MatchingFriend			= 0,
		MatchingAll				= 1,
		BattleReady				= 2,
		Battle					= 3,
		Result					= 4,
		Finish					= 5,
	};

	// 情勢の結果
	public enum RESULT
	{
		None					= 0,
		Win						= 1,
		Lose					= 2,
	};

	public BCR_MB_DEFINE()
	{
	}
}

public class BCR_WebSocketDatabase
{

	public	int					m_room_code;
	public	int					m_room_state;
	public	WsMbSystem			m_system = new WsMbSystem();
	public	WsMbWave			m_wave				= null;
	public	List<WsMbMatchingUser>	m_matching_users	= new	List<WsMbMatchingUser>();
	public	List<WsMbUser>			m_users				= new	List<WsMbUser>();
	public	List<WsMbEnemy>		m_enemys			= new	List<WsMbEnemy>();
	public	List<WsMbBurstEvent>	m_burst				= new	List<WsMbBurstEvent>();
	public	WsMbHostEvent		m_host = new WsMbHostEvent();
	public	List<WsMbRescueEvent>	m_rescue			= new	List<WsMbRescueEvent>();
	public	List<WsMbChat>			m_chat				= new	List<WsMbChat>();
	/// <summary>
	/// The result and war fields start as null, unlike the lists above, so readers must check them
	/// before use.
	/// </summary>
	public WsMbServerResult m_result						= null;
	public List<WsMbResultUser> m_result_users				= null;
	public WsMbResultRes m_result_res						= null;
	public List<WsMbMatchingUser> m_war_ene_users			= null;
	public WsMbWarScene m_war_scene							= null;

	public BCR_MB_DEFINE.STATE GetMbState()
	{
		// This is a plain cast with no range check, so an mb_state outside -1 to 5 yields an
		// unnamed STATE value rather than an error.
		return (BCR_MB_DEFINE.STATE)m_system.mb_state;
	}

	public BCR_MB_DEFINE.RESULT GetMbResult()
	{
		return (BCR_MB_DEFINE.RESULT)m_system.mb_result;
	}

	// データベースリセット
	public void ResetDatabase()
	{
		m_system				 = new WsMbSystem();
		m_room_code      = 0;
		m_room_state     = 0;
		m_wave           = null;
		m_matching_users = new List<WsMbMatchingUser>();
		m_users          = new List<WsMbUser>();
		m_enemys         = new List<WsMbEnemy>();
		m_burst          = new List<WsMbBurstEvent>();
		m_host           = new WsMbHostEvent ();
		m_rescue         = new List<WsMbRescueEvent>();
		m_chat           = new List<WsMbChat>();
		m_result		 = null;
		m_result_users	 = null;
		m_result_res	 = null;
		m_war_ene_users  = null;
		m_war_scene      = null;
		// This is set after the new WsMbSystem is created, so GetMbState reports None instead of
		// whatever the new object holds by default.
		m_system.mb_state				= -1;
		// After a reset, m_host.spawn is an empty list, which the field initializer does not set
		// at construction.
		m_host.spawn					= new	List<WsMbSpawnEvent>();
	}
}
