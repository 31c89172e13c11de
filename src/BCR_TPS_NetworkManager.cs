/*
 * Keeps a per-player and per-enemy view of the match data held in the web socket database, and
 * forwards outgoing game messages to BCR_WebSocketManager. BCR_TPS_NetworkManager is a singleton
 * that Initialize creates and Exit clears. Its Update merges matching and live user records into
 * one list keyed by uid, and merges spawn events and enemy records into one table keyed by id.
 * Update must run once while a database exists before the Find and Get methods are used, because
 * it creates their collections lazily. BCR_TPS_NetworkUserInfoSender reads the local actor each
 * call and sends a user update only when a reported value has changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Joins a player's matching record with their live in-game record, which Update sets through the
/// write-only properties.
/// </summary>
public class BCR_TPS_NetworkUserInfo
{
	private BCR.Network.WsTask.WsMbMatchingUser m_matchingUser = null;
	private BCR.Network.WsTask.WsMbUser m_user = null;

	public BCR.Network.WsTask.WsMbMatchingUser matchingUser{ set{ m_matchingUser = value; } }
	public BCR.Network.WsTask.WsMbUser user{ set{ m_user = value; } }

	/// <summary>
	/// Apart from uid, reading a property whose source has not been set yet (matching user or live
	/// user) throws, since neither is null-checked.
	/// </summary>
	public int uid{			get{ return (m_matchingUser != null ? m_matchingUser.uid : m_user.uid);	} }
	/// <summary>
	/// Only name and place come from the matching record; every property from life down reads the
	/// live record.
	/// </summary>
	public string name{			get{ return m_matchingUser.name;					} }
	public int place{			get{ return m_matchingUser.place;				} }
	public int life{			get{ return m_user.hp;					} }
	public int state{			get{ return m_user.state;					} }
	public int target{			get{ return m_user.target;					} }
	public int weapon{			get{ return m_user.slot;					} }
	public int position{			get{ return m_user.pos;					} }
	public int score{			get{ return m_user.point;					} }
	public int room{			get{ return m_user.room;					} }
}

/// <summary>
/// Pairs an enemy's spawn event with its live enemy record, both stored under the same id in the
/// manager's table, so an entry may have only one of them set.
/// </summary>
public class BCR_TPS_NetworkEnemyInfo
{
	private BCR.Network.WsTask.WsMbSpawnEvent m_spawn = null;
	private BCR.Network.WsTask.WsMbEnemy m_enemy = null;

	public BCR.Network.WsTask.WsMbSpawnEvent spawn{ set{ m_spawn = value; } }
	public BCR.Network.WsTask.WsMbEnemy enemy{		set{ m_enemy = value; } }

	/// <summary>
	/// uid and spawnPoint read the spawn event with no null check, while spawnDowns returns null
	/// when no spawn event is set.
	/// </summary>
	public int uid{					get{ return m_spawn.id;					} }
	public int spawnPoint{			get{ return m_spawn.pos;				} }
	public List<BCR.Network.WsTask.WsMbEnemyDown> downs{		get{ return m_enemy.downs;					} }
	public List<BCR.Network.WsTask.WsMbSpawnEnemyDown> spawnDowns{	get{ return (m_spawn != null ? m_spawn.downs : null);	} }

	public BCR_TPS_Actor actor { get; set; }

	public int life{				get{ return m_enemy.hp;					} }
	public int endurance{			get{ return m_enemy.down_hp;			} }
	/// <summary>
	/// action and state both return the same m_enemy.state value.
	/// </summary>
	public int action{				get{ return m_enemy.state;				} }
	public int target{				get{ return m_enemy.target;				} }
	public int weapon{				get{ return m_enemy.slot;				} }
	public int position{			get{ return m_enemy.pos;				} }
	public int state{				get{ return m_enemy.state;				} }
	public int stateUpdatedCount{	get{ return m_enemy.timing;				} }

	public Vector3 position3d { get; set; }
}

/// <summary>
/// Remembers the last values it sent so that repeated Send calls only message the server on a
/// change.
/// </summary>
public class BCR_TPS_NetworkUserInfoSender
{
	private int m_movePoint = 0;
	private int m_weaponIndex = 0;
	private int m_targetId = 0;
	/// <summary>
	/// With these defaults, a first Send for a standing actor on node 0, with no enemy target and
	/// weapon 0, sends nothing.
	/// </summary>
	private BCR_TPS_NetworkActorState m_state = BCR_TPS_NetworkActorState.Stand;

	public void Send(BCR_TPS_Actor a_actor)
	{
		// Starts from the last sent node, so an actor with no path player or no node keeps its
		// previous move point instead of reporting 0.
		int movePoint = m_movePoint;
		BCR_TPS_PathPlayer pathPlayer = a_actor.GetPathPlayer();
		if (pathPlayer != null)
		{
			// While the actor is moving, the destination node is reported instead of the node it
			// is leaving.
			BCR_TPS_PathNode node = (pathPlayer.IsMoving() ? pathPlayer.GetGoalNode() : pathPlayer.GetCurrentNode());
			if (node != null)
			{
				movePoint = node.GetUniqueId();
			}
		}

		// Unlike movePoint, the target resets to 0 on every call, and a lock-on target without the
		// Enemy attribute counts as no target.
		int targetId = 0;
		BCR_TPS_Object target = a_actor.GetLockOnTarget();
		if (target != null)
		{
			if (target.ContainAttribute(BCR_TPS_Object.Attribute.Enemy))
			{
				targetId = target.GetUniqueId();
			}
		}

		int weaponIndex = a_actor.GetEquipWeaponIndex();

		// Priority order is moving (MoveAttack if also attacking), then weapon change, reload,
		// attack, cover, else Stand. For example, an actor that is reloading and attacking but not
		// moving reports Reload.
		BCR_TPS_NetworkActorState state = m_state;
		if (a_actor.IsMoving())
		{
			if (a_actor.IsAttacking())
			{
				state = BCR_TPS_NetworkActorState.MoveAttack;
			}
			else
			{
				state = BCR_TPS_NetworkActorState.Move;
			}
		}
		else if (a_actor.IsWeaponChanging())
		{
			state = BCR_TPS_NetworkActorState.WeaponChange;
		}
		else if (a_actor.IsReloading())
		{
			state = BCR_TPS_NetworkActorState.Reload;
		}
		else if (a_actor.IsAttacking())
		{
			state = BCR_TPS_NetworkActorState.Attack;
		}
		else if (a_actor.IsCovering())
		{
			state = BCR_TPS_NetworkActorState.Cover;
		}
		else
		{
			state = BCR_TPS_NetworkActorState.Stand;
		}

		// The new values are stored before the send, so the same values are not sent again on the
		// next call. For example, if only the weapon goes from 0 to 1, one update is sent with
		// slot 1 and the other fields unchanged.
		if (movePoint != m_movePoint ||
			targetId != m_targetId ||
			weaponIndex != m_weaponIndex ||
			state != m_state)
		{
			m_movePoint = movePoint;
			m_targetId = targetId;
			m_weaponIndex = weaponIndex;
			m_state = state;

			// Goes through the singleton, which is null before Initialize or after Exit.
			BCR_TPS_NetworkManager.Instance.SendGame_UserUpdate(
				a_actor.GetUniqueId(), m_movePoint, (int)m_state, m_targetId, m_weaponIndex);
		}
	}
}

public class BCR_TPS_NetworkManager
{
	private List<BCR_TPS_NetworkUserInfo> m_userInfoList = null;
	private Dictionary<int, BCR_TPS_NetworkEnemyInfo> m_enemyInfoTable = null;
	private Dictionary<int, bool> m_enemySpawnHistory = null;
	private Dictionary<int, BCR.Network.WsTask.WsMbChat> m_chatHistory = null;

	private static BCR_TPS_NetworkManager s_instance = null;

	/// <summary>
	/// A second Initialize keeps the existing instance and its cached data.
	/// </summary>
	public static void Initialize()
	{
		if (s_instance != null)
		{
			return;
		}
		s_instance = new BCR_TPS_NetworkManager();
	}

	/// <summary>
	/// After Exit, a later Initialize starts with null caches that the next Update rebuilds.
	/// </summary>
	public static void Exit()
	{
		if (s_instance == null)
		{
			return;
		}
		s_instance = null;
	}

	public static BCR_TPS_NetworkManager Instance
	{
		get
		{
			return s_instance;
		}
	}

	/// <summary>
	/// Without a database, Update returns early and any collections not yet created stay null.
	/// </summary>
	public virtual void Update()
	{
		BCR_WebSocketDatabase database = GetDatabase();
		if (database == null)
		{
			return;
		}

		if (m_userInfoList == null)
		{
			m_userInfoList = new List<BCR_TPS_NetworkUserInfo>(4);
		}
		if (m_enemyInfoTable == null)
		{
			m_enemyInfoTable = new Dictionary<int, BCR_TPS_NetworkEnemyInfo>(128);
		}
		if (m_enemySpawnHistory == null)
		{
			m_enemySpawnHistory = new Dictionary<int, bool>(128);
		}
		if (m_chatHistory == null)
		{
			m_chatHistory = new Dictionary<int, BCR.Network.WsTask.WsMbChat>(256);
		}

		// Entries are never removed. Each call only adds new entries or replaces the record
		// references held by existing ones.
		if (database.m_matching_users != null)
		{
			for (int i = 0; i < database.m_matching_users.Count; ++i)
			{
				BCR.Network.WsTask.WsMbMatchingUser user = database.m_matching_users[i];
				// tmp.uid prefers the matching record's uid and otherwise uses the live record's
				// uid, so both loops land on the same entry for a player.
				BCR_TPS_NetworkUserInfo info = m_userInfoList.Find(delegate(BCR_TPS_NetworkUserInfo tmp) { return tmp.uid == user.uid; });
				if (info == null)
				{
					info = new BCR_TPS_NetworkUserInfo();
					m_userInfoList.Add(info);
				}
				info.matchingUser = user;
			}
		}

		if (database.m_users != null)
		{
			for (int i = 0; i < database.m_users.Count; ++i)
			{
				BCR.Network.WsTask.WsMbUser user = database.m_users[i];
				BCR_TPS_NetworkUserInfo info = m_userInfoList.Find(delegate(BCR_TPS_NetworkUserInfo tmp) { return tmp.uid == user.uid; });
				if (info == null)
				{
					info = new BCR_TPS_NetworkUserInfo();
					m_userInfoList.Add(info);
				}
				info.user = user;
			}
		}

		// Requires database.m_host to be non-null; only its spawn list may be missing.
		if (database.m_host.spawn != null)
		{
			for (int i = 0; i < database.m_host.spawn.Count; ++i)
			{
				BCR.Network.WsTask.WsMbSpawnEvent spawn = database.m_host.spawn[i];
				BCR_TPS_NetworkEnemyInfo info;
				// Spawn events and enemy records share one table, so whichever arrives first
				// creates the entry and the other fills it in later.
				if (!m_enemyInfoTable.TryGetValue(spawn.id, out info))
				{
					info = new BCR_TPS_NetworkEnemyInfo();
					m_enemyInfoTable.Add(spawn.id, info);
				}
				info.spawn = spawn;
			}
		}

		if (database.m_enemys != null)
		{
			for (int i = 0; i < database.m_enemys.Count; ++i)
			{
				BCR.Network.WsTask.WsMbEnemy enemy = database.m_enemys[i];
				BCR_TPS_NetworkEnemyInfo info;
				if (!m_enemyInfoTable.TryGetValue(enemy.id, out info))
				{
					info = new BCR_TPS_NetworkEnemyInfo();
					m_enemyInfoTable.Add(enemy.id, info);
				}
				info.enemy = enemy;
			}
		}
	}

	public List<BCR_TPS_NetworkUserInfo> GetUserInfoList()
	{
		return m_userInfoList;
	}

	/// <summary>
	/// Linear search by uid that returns null when no player matches.
	/// </summary>
	public BCR_TPS_NetworkUserInfo FindUserInfo(int a_uniqueId)
	{
		return m_userInfoList.Find(delegate(BCR_TPS_NetworkUserInfo tmp) { return tmp.uid == a_uniqueId; });
	}

	public Dictionary<int, BCR_TPS_NetworkEnemyInfo> GetEnemyInfoTable()
	{
		return m_enemyInfoTable;
	}

	public BCR_TPS_NetworkEnemyInfo FindEnemyInfo(int a_uniqueId)
	{
		BCR_TPS_NetworkEnemyInfo info;
		if (m_enemyInfoTable.TryGetValue(a_uniqueId, out info))
		{
			return info;
		}
		return null;
	}

	/// <summary>
	/// Scans the enemy's spawn-event downs for one whose time, type and pos all match, and returns
	/// the first match's id. The result is 0 when the enemy, its spawn data or a match is missing.
	/// </summary>
	public int FindEnemyDownId(int a_uniqueId, int a_time, int a_type, int a_pos)
	{
		BCR_TPS_NetworkEnemyInfo info = FindEnemyInfo(a_uniqueId);
		if (info != null)
		{
			if (info.spawnDowns != null)
			{
				for (int i = 0; i < info.spawnDowns.Count; ++i)
				{
					BCR.Network.WsTask.WsMbSpawnEnemyDown down = info.spawnDowns[i];
					if (down.time == a_time &&
						down.type == a_type &&
						down.pos == a_pos)
					{
						return down.id;
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Unlike Update, this does not null-check the database.
	/// </summary>
	public List<BCR.Network.WsTask.WsMbRescueEvent> GetRescueList()
	{
		BCR_WebSocketDatabase database = GetDatabase();
		return database.m_rescue;
	}

	/// <summary>
	/// Returns the fourth entry of the system counter array as is, with no null or length check.
	/// </summary>
	public int GetBattleRemainTime()
	{
		BCR_WebSocketDatabase database = GetDatabase();
		int counter = database.m_system.counter[3];
		return counter;
	}

	/// <summary>
	/// Each Send method passes its arguments unchanged to BCR_WebSocketManager.Instance. Overloads
	/// with an extra leading uid pass it through as the first argument.
	/// </summary>
	public virtual void SendBattleReady(int a_progress)
	{
		BCR_WebSocketManager.Instance.SendBattleReady(a_progress);
	}

	public virtual void SendGame_MyDamage(int a_damage)
	{
		BCR_WebSocketManager.Instance.SendGame_MyDamage(a_damage);
	}

	public virtual void SendGame_UserDamage(int a_owner_uid, int a_uid, int a_damage)
	{
		BCR_WebSocketManager.Instance.SendGame_UserDamage(a_owner_uid, a_uid, a_damage);
	}
	
	public virtual void SendGame_UserDamage(int a_uid, int a_damage)
	{
		BCR_WebSocketManager.Instance.SendGame_UserDamage(a_uid, a_damage);
	}

	public virtual void SendGame_EnemyDamage(int a_owner_uid, int a_id, int a_lifeDamage, int a_enduranceDamage)
	{
		BCR_WebSocketManager.Instance.SendGame_EnemyDamage(a_owner_uid, a_id, a_lifeDamage, a_enduranceDamage);
	}

	public virtual void SendGame_EnemyDamage(int a_id, int a_lifeDamage, int a_enduranceDamage)
	{
		BCR_WebSocketManager.Instance.SendGame_EnemyDamage(a_id, a_lifeDamage, a_enduranceDamage);
	}

	public virtual void SendGame_EnemyDownDamage(int a_owner_uid, int a_enemy_id, int a_down_id, int a_damage)
	{
		BCR_WebSocketManager.Instance.SendGame_EnemyDownDamage(a_owner_uid, a_enemy_id, a_down_id, a_damage);
	}
	
	public virtual void SendGame_EnemyDownDamage(int a_enemy_id, int a_down_id, int a_damage)
	{
		BCR_WebSocketManager.Instance.SendGame_EnemyDownDamage(a_enemy_id, a_down_id, a_damage);
	}

	/// <summary>
	/// The target list is copied to an array before sending, so it must not be null.
	/// </summary>
	public virtual void SendGame_Burst(int a_burst_id, List<int> a_targetList)
	{
		BCR_WebSocketManager.Instance.SendGame_Burst(a_burst_id, a_targetList.ToArray());
	}

	public virtual void SendGame_Rescue(int a_target_uid)
	{
		BCR_WebSocketManager.Instance.SendGame_Rescue(a_target_uid);
	}
	
	public virtual void SendGame_Rescue(int a_uid, int a_target_uid)
	{
		BCR_WebSocketManager.Instance.SendGame_Rescue(a_uid, a_target_uid);
	}

	public virtual void SendGame_Room(int a_room)
	{
		BCR_WebSocketManager.Instance.SendGame_Room(a_room);
	}
	
	public virtual void SendGame_Room(int a_uid, int a_room)
	{
		BCR_WebSocketManager.Instance.SendGame_Room(a_uid, a_room);
	}

	public virtual void SendGame_Spawn(int a_enemy_id, int a_hp, int a_pos, int a_time, List<BCR.Network.WsTask.WsMbSpawnEnemyDown> a_downs)
	{
		BCR_WebSocketManager.Instance.SendGame_Spawn(a_enemy_id, a_hp, a_pos, a_time, a_downs);
	}

	public virtual void SendGame_Chat(int a_id)
	{
		BCR_WebSocketManager.Instance.SendGame_Chat(a_id);
	}

	public virtual void SendGame_UserMove(int a_pos)
	{
		BCR_WebSocketManager.Instance.SendGame_UserMove(a_pos);
	}

	public virtual void SendGame_UserMove(int a_uid, int a_pos)
	{
		BCR_WebSocketManager.Instance.SendGame_UserMove(a_uid, a_pos);
	}

	public virtual void SendGame_UserUpdate(int a_uid, int a_pos, int a_state, int a_target, int a_slot)
	{
		BCR_WebSocketManager.Instance.SendGame_UserUpdate(a_uid, a_pos, a_state, a_target, a_slot);
	}

	public virtual void SendGame_EnemyUpdate(int a_uid, int a_pos, int a_state, int a_target, int a_slot, int a_timing)
	{
		BCR_WebSocketManager.Instance.SendGame_EnemyUpdate(a_uid, a_pos, a_state, a_target, a_slot, a_timing);
	}

	/// <summary>
	/// Update only creates this table empty, and nothing in this class adds to it.
	/// </summary>
	public Dictionary<int, bool> GetEnemySpawnHistory()
	{
		return m_enemySpawnHistory;
	}

	public delegate bool ChatCallback(BCR.Network.WsTask.WsMbChat a_chat);
	/// <summary>
	/// Offers each chat whose no is not yet in the history to the callback. Returning false stops
	/// the loop and leaves that chat unrecorded, so it is offered again on the next call. For
	/// example, with chats 1, 2 and 3 where 1 is already recorded, accepting 2 and rejecting 3
	/// records only 2. Requires a prior Update, which creates the history.
	/// </summary>
	public void EnumerateNewChat(ChatCallback a_callback)
	{
		BCR_WebSocketDatabase database = GetDatabase();
		for (int i = 0; i < database.m_chat.Count; ++i)
		{
			BCR.Network.WsTask.WsMbChat chat = database.m_chat[i];
			if (m_chatHistory.ContainsKey(chat.no))
			{
				continue;
			}

			if (!a_callback(chat))
			{
				break;
			}

			m_chatHistory.Add(chat.no, chat);
		}
	}

	public virtual bool IsConnect()
	{
		return BCR_WebSocketManager.Instance.IsConnect();
	}

	/// <summary>
	/// Update and the other database readers all go through this virtual method, so a subclass can
	/// supply a different database.
	/// </summary>
	public virtual BCR_WebSocketDatabase GetDatabase()
	{
		return BCR_WebSocketManager.Instance.GetDatabase();
	}

	public virtual BCR_MB_DEFINE.STATE GetMbState()
	{
		return BCR_WebSocketManager.Instance.GetMbState();
	}

	public virtual bool IsHost()
	{
		return BCR_WebSocketManager.Instance.IsHost();
	}
}
